#!/bin/bash
# Builds and starts Pen Manager under Xvfb with its stand-ins (README: "Start").
set -e
cd "$(dirname "$0")"
dotnet build src/Agent/Agent.csproj -nologo -v q
dotnet build stubs/InkServer/InkServer.csproj -nologo -v q
mono stubs/InkServer/bin/Debug/net48/InkServer.exe 8898 "$HOME/.inkserver" &
INKSERVER=$!
trap 'kill $INKSERVER' EXIT
export MONO_IOMAP=all PEN_VIRTUAL_PENS="$PWD/stubs/Melrirel.Net/virtual-pens.json"
xvfb-run -a -s "-screen 0 1400x1000x24" mono src/Agent/bin/Debug/net48/Agent.exe
