#!/usr/bin/env bash
# Builds every project of the solution and runs all the tests on Mono, under a virtual X display
# (Xvfb) for the tests that show the window, with the serial stand-in preloaded for the serial link.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build PrireMex.slnx -c Release
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
for tests in tests/*/bin/Release/net48/*.Tests.dll; do
    xvfb-run -a env LD_PRELOAD="$PWD/$(dirname "$tests")/libserialstub.so" mono "$runner" "$tests" -noshadow "$@"
done
