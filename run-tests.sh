#!/usr/bin/env bash
# Builds every project of the solution and runs all the tests on Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build PrireMex.slnx -c Release
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
for tests in tests/*/bin/Release/net48/*.Tests.dll; do
    mono "$runner" "$tests" "$@"
done
