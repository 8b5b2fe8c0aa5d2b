#!/bin/bash
# Builds everything and runs all tests (README: "Build and test").
set -e
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
MONO_IOMAP=all xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/Tests.dll -noshadow -parallel none
