#!/usr/bin/env bash
# Stand-in for the phone: prepares the device folder and starts a part under Mono.
#   stubs/run.sh DaldaVex | MMSExample FILE [SUBJECT] [BODY]
# The device folder is $DEVICE_DIR (default ~/device). Files that already exist there are kept,
# so edits survive; delete the folder to start again from the seeded state.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
PART=$1; shift || true
export DEVICE_DIR=${DEVICE_DIR:-$HOME/device}
export MONO_IOMAP=all
export MONO_REGISTRY_PATH=$DEVICE_DIR/registry
export HOME=$DEVICE_DIR/home                    # Mono keeps HKCU under $HOME/.mono/registry
BIN=Debug/net48

# seed FILE: writes standard input to FILE (inside the device folder) unless it exists already.
seed() {
    mkdir -p "$(dirname "$DEVICE_DIR/$1")"
    if [ -e "$DEVICE_DIR/$1" ]; then cat > /dev/null; else cat > "$DEVICE_DIR/$1"; fi
}
# blank_png NAME COLOUR: a blank placeholder image.
blank_png() {
    [ -e "$DEVICE_DIR/$1" ] || convert -size 24x24 "xc:$2" -strip "png:$DEVICE_DIR/$1"
}

mkdir -p "$DEVICE_DIR/Windows" "$HOME"
# \Windows\x resolves to /Windows/x under MONO_IOMAP and in Process.Start.
[ "$(readlink /Windows 2>/dev/null)" = "$DEVICE_DIR/Windows" ] || ln -sfn "$DEVICE_DIR/Windows" /Windows

if [ -z "$DISPLAY" ]; then
    export DISPLAY=:99
    xdpyinfo > /dev/null 2>&1 || { Xvfb :99 -screen 0 1024x800x24 > /dev/null 2>&1 & sleep 1; }
fi

run() {  # run PROJECT_DIR EXE ARGS...
    local exe=$ROOT/$1/bin/$BIN/$2; shift 2
    [ -e "$exe" ] || dotnet build "$ROOT/ClientApps.sln" > /dev/null
    cd "$DEVICE_DIR"
    exec mono "$exe" "$@"
}

case "$PART" in
DaldaVex)
    seed registry/LocalMachine/software/galtalio/prov/values.xml <<'XML'
<values>
<value name="FirstRun" type="int">2</value>
<value name="headertext" type="string">Choose your carrier</value>
<value name="carriercount" type="int">3</value>
<value name="carrier1" type="string">Carrier One</value>
<value name="carrier2" type="string">Carrier Two</value>
<value name="carrier3" type="string">Carrier Three</value>
</values>
XML
    for n in 1 2 3 4 5 6; do
        # The package and the phone's installer in one: records what it installed.
        seed Windows/carrier$n.cab <<SH
#!/bin/sh
echo "installed carrier$n.cab" >> "\$DEVICE_DIR/installed.txt"
SH
        chmod +x "$DEVICE_DIR/Windows/carrier$n.cab"
    done
    mkdir -p "$DEVICE_DIR/Windows/Startup"
    [ -e "$DEVICE_DIR/installed.txt" ] || touch "$DEVICE_DIR/Windows/Startup/Provisioning.lnk"
    # new Bitmap(@"\Windows\x.png") opens a file of that literal name in the working folder.
    blank_png '\Windows\checked.png' green
    blank_png '\Windows\unchecked.png' white
    run 001_DaldaVex DaldaVex.exe "$@" ;;
MMSExample)
    run 002_MitevioMobileMMS/example MMSExample.exe "$@" ;;
*)
    echo "usage: stubs/run.sh DaldaVex | MMSExample FILE [SUBJECT] [BODY]" >&2; exit 2 ;;
esac
