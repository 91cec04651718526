#!/usr/bin/env bash
# Starts the program under Mono (see README); run "bash test.sh" or "dotnet build CommissionCalculator.slnx" first.
# Where there is no display, run it as: xvfb-run -a bash start.sh
set -euo pipefail
cd "$(dirname "$0")"
export PATH="$PWD/stubs/explorer:$PATH"
export MONO_IOMAP=all
exec mono Commission_Calculator/bin/Debug/net48/Commission_Calculator.exe
