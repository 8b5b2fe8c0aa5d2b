#!/bin/bash
# Builds and starts Pen Manager under Xvfb with its stand-ins (README: "Start").
set -e
cd "$(dirname "$0")"
dotnet build src/Agent/Agent.csproj -nologo -v q
dotnet build stubs/InkServer/InkServer.csproj -nologo -v q
mono stubs/InkServer/bin/Debug/net48/InkServer.exe 8898 "$HOME/.inkserver" &
INKSERVER=$!
trap 'kill $INKSERVER' EXIT
# the user's own copy of the example pens: the pen stand-in writes password and profile changes to it
HOMEDIR="$HOME/.penmanager"
mkdir -p "$HOMEDIR"
[ -f "$HOMEDIR/virtual-pens.json" ] || cp stubs/Melrirel.Net/virtual-pens.json "$HOMEDIR/virtual-pens.json"
# no sound card: ALSA plays into nothing, else Mono's SoundPlayer.PlaySync never returns
if [ ! -d /dev/snd ]; then
  export ALSA_CONFIG_PATH="$(mktemp)"
  printf '</usr/share/alsa/alsa.conf>\npcm.!default { type null }\n' > "$ALSA_CONFIG_PATH"
fi
# the browser the program looks for (Util.GetChromePath): the system's opener, unless one is registered
export MONO_REGISTRY_PATH="$HOMEDIR/registry"
COMMAND="$MONO_REGISTRY_PATH/ClassesRoot/chromehtml/shell/open/command"
if [ ! -f "$COMMAND/values.xml" ]; then
  mkdir -p "$COMMAND"
  printf '<values>\n<value name=""\ntype="string">&quot;/usr/bin/xdg-open&quot; -- &quot;%%1&quot;</value>\n</values>\n' > "$COMMAND/values.xml"
fi
export MONO_IOMAP=all PEN_VIRTUAL_PENS="$HOMEDIR/virtual-pens.json"
xvfb-run -a -s "-screen 0 1400x1000x24" mono src/Agent/bin/Debug/net48/Agent.exe
