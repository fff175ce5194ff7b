#!/usr/bin/env bash
# Stand-in for the phone: prepares the device folder and starts a part under Mono.
#   stubs/run.sh DaldaVex | TaskFacade | VVM | MMSExample FILE [SUBJECT] [BODY]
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

# seed_vvm: the phone state that VVM reads: owner information (OwnerNotes points VVM at the
# stand-in gateway), phone and Bluetooth state, contacts, the SMS inbox, the volume and the browser.
seed_vvm() {
    seed state.txt <<'TXT'
OwnerName=Alex Owner
OwnerEmail=alex@example.com
OwnerPhoneNumber=(555) 010-0100
OwnerNotes=endpoint=http://localhost:8790/vvmapp/vvm.aspx
PhoneRadioOff=0
PhoneCallTalking=0
PhoneIncomingCall=0
BluetoothStateHandsFreeControl=0
BluetoothStateHandsFreeAudio=0
TXT
    seed contacts.txt <<'TXT'
ItemId=1; FirstName=Ann; LastName=Lee; MobileTelephoneNumber=(555) 010-0111
ItemId=2; FirstName=Bob; LastName=Stone; HomeTelephoneNumber=(555) 010-0122; MobileTelephoneNumber=(555) 010-0123
TXT
    mkdir -p "$DEVICE_DIR/sms/inbox"
    # HKCU\ControlPanel\Volume: 0xFFFFFFFF is full volume on both channels (VVM refuses to play at 0).
    seed home/.mono/registry/CurrentUser/controlpanel/volume/values.xml <<'XML'
<values>
<value name="Volume" type="int">-1</value>
</values>
XML
    # The phone's browser (\Windows\iexplore.exe): records each address it is asked to open.
    seed Windows/iexplore.exe <<'SH'
#!/bin/sh
echo "$1" >> "$DEVICE_DIR/browser.txt"
SH
    chmod +x "$DEVICE_DIR/Windows/iexplore.exe"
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
VVM)
    seed_vvm
    # The carrier's side: the stand-in gateway on the port of the endpoint switch (started unless
    # something answers there), its mailboxes in $GATEWAY_DIR. The owner's number gets a mailbox
    # with PIN 1234 and two messages the first time.
    GATEWAY_DIR=${GATEWAY_DIR:-$DEVICE_DIR/gateway}
    PORT=$(sed -n 's|^OwnerNotes=.*endpoint=http://localhost:\([0-9]*\)/.*|\1|p' "$DEVICE_DIR/state.txt")
    MDN=$(sed -n 's/^OwnerPhoneNumber=//p' "$DEVICE_DIR/state.txt" | tr -cd 0-9)
    [ -n "$PORT" ] || { echo "state.txt: OwnerNotes needs endpoint=http://localhost:PORT/vvmapp/vvm.aspx" >&2; exit 2; }
    GW=$ROOT/stubs/VoiceMailGateway/bin/$BIN/VoiceMailGateway.exe
    [ -e "$GW" ] || dotnet build "$ROOT/stubs/VoiceMailGateway/VoiceMailGateway.csproj" > /dev/null
    if [ -n "$MDN" ] && [ ! -e "$GATEWAY_DIR/$MDN/mailbox.txt" ]; then
        mono "$GW" add-mailbox "$GATEWAY_DIR" "$MDN" 1234
        mono "$GW" add-message "$GATEWAY_DIR" "$MDN" 12 5550100111
        mono "$GW" add-message "$GATEWAY_DIR" "$MDN" 25 5550100199 urgent
    fi
    "$ROOT/stubs/VoiceMailGateway/start.sh" "$PORT" "$GATEWAY_DIR" "$DEVICE_DIR/sms/inbox" --phone "$MDN"
    # The phone shows every window full screen (VVM lays out its info pane on that resize): a
    # phone window manager does so here when the display has no window manager.
    if command -v matchbox-window-manager > /dev/null && ! xprop -root _NET_SUPPORTING_WM_CHECK 2> /dev/null | grep -q "window id"; then
        matchbox-window-manager -use_titlebar no > /dev/null 2>&1 &
    fi
    run 004_VVM VVM.exe "$@" ;;
MMSExample)
    run 002_MitevioMobileMMS/example MMSExample.exe "$@" ;;
TaskFacade)
    # Lists the windows of the programs on this display; settings.xml, log.txt and Themes/ live
    # in the program's folder, show-on-wake-up registrations go to events.txt. Mono holds back
    # drawing until its message loop runs; the zoom draws all its frames in one menu click, so
    # Mono's X connection is made synchronous to show each frame.
    export MONO_XSYNC=1
    run 003_TaskFacade TaskFacade.exe "$@" ;;
*)
    echo "usage: stubs/run.sh DaldaVex | TaskFacade | VVM | MMSExample FILE [SUBJECT] [BODY]" >&2; exit 2 ;;
esac
