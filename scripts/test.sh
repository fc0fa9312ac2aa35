#!/bin/sh
# Builds every part, starts the program (scripts/start.sh), runs the tests (xunit on net48, run through Mono by
# dotnet test) and stops the program again.
set -e
cd "$(dirname "$0")/.."
bash scripts/start.sh
trap 'sh scripts/stop.sh' EXIT
dotnet test Backend.sln --no-build -nologo
