#!/usr/bin/env bash
# Builds CRoadX.exe, CXReg.exe and the tests into bin/, then runs the tests under Mono.
# Needs a display (DISPLAY, e.g. Xvfb). Prints "N passed, N failed"; exits non-zero on a failure.
set -eu
cd "$(dirname "$0")"
dotnet build tests/Valrozo.Tests/Valrozo.Tests.csproj -nologo -v q
export MONO_IOMAP=all
# The runner stands beside the program in bin/tests, so that Application.StartupPath is the
# program's folder (schemas, templates, CXReg.exe); HOME is a fresh folder for the user's
# registry and settings.
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.* bin/tests/
set +e
HOME=$(mktemp -d) mono bin/tests/xunit.console.exe bin/tests/Valrozo.Tests.dll -noshadow -parallel none | tee bin/tests/result.txt
rc=${PIPESTATUS[0]}
set -e
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" bin/tests/result.txt | tail -1)
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ -n "$line" ] && [ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
