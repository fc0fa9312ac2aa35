#!/bin/sh
# Builds every part and runs the tests (xunit on net48, run through Mono by dotnet test).
set -e
cd "$(dirname "$0")/.."
dotnet build Backend.sln -nologo -v q
dotnet test Backend.sln --no-build -nologo
