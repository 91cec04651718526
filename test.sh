#!/usr/bin/env bash
# Builds every project and runs the tests under Mono (see README); the program's windows open on a virtual display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build CommissionCalculator.slnx
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
export MONO_IOMAP=all
export PATH="$PWD/stubs/explorer:$PATH"
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow
