#!/bin/bash
# Builds everything and runs all tests (README: "Build and test").
set -e
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
OUT=tests/bin/Debug/net48
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.* "$OUT"/
export HOME="$(mktemp -d)"
# no sound card here: ALSA plays into nothing, so Mono's SoundPlayer returns
echo 'pcm.!default { type null }' > "$HOME/.asoundrc"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$HOME/registry" PEN_VIRTUAL_PENS="$(mktemp -d)/pens.json"
cd "$OUT"
rm -f results.xml
status=0
xvfb-run -a -s "-screen 0 1400x1000x24" mono xunit.console.exe Tests.dll -noshadow -parallel none -xml results.xml || status=$?
python3 -c "import xml.etree.ElementTree as E; a=E.parse('results.xml').getroot().find('assembly'); print(a.get('passed'), 'passed,', int(a.get('failed'))+int(a.get('errors')), 'failed')"
exit $status
