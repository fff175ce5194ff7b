#!/usr/bin/env bash
# Starts the voicemail web service stand-in in the background unless something already answers
# on its port, and waits until it does. Its output is appended to DATA_DIR/gateway.log.
#   stubs/VoiceMailGateway/start.sh PORT DATA_DIR [INBOX_DIR [more VoiceMailGateway options]]
set -e
ROOT=$(cd "$(dirname "$0")/../.." && pwd)
PORT=$1 DATA=$2 INBOX=$3
shift 3 || shift $#
up() { (exec 3<> "/dev/tcp/localhost/$PORT") 2> /dev/null; }
up && exit 0
EXE=$ROOT/stubs/VoiceMailGateway/bin/Debug/net48/VoiceMailGateway.exe
[ -e "$EXE" ] || dotnet build "$ROOT/stubs/VoiceMailGateway/VoiceMailGateway.csproj" > /dev/null
mkdir -p "$DATA"
nohup mono "$EXE" --port "$PORT" --data "$DATA" ${INBOX:+--inbox "$INBOX"} "$@" >> "$DATA/gateway.log" 2>&1 &
for i in $(seq 50); do up && exit 0; sleep 0.2; done
echo "VoiceMailGateway did not start; see $DATA/gateway.log" >&2
exit 1
