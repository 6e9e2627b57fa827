#!/usr/bin/env bash
# Builds CRoadX.exe, CXReg.exe and the tests into bin/, then runs the tests under Mono.
# Needs a display (DISPLAY, e.g. Xvfb). Prints "N passed, N failed"; exits non-zero on a failure.
set -eu
cd "$(dirname "$0")"
dotnet build tests/Valrozo.Tests/Valrozo.Tests.csproj -nologo -v q
# Mono's WebBrowser loads the browser engine stand-in (bin/mono-webkit.dll) with this setting.
export MONO_BROWSER_ENGINE=webkit
# The runner stands beside the program in bin/tests, so that Application.StartupPath is the
# program's folder (schemas, templates, CXReg.exe). Each test class runs in a process of its own
# (the program keeps one application per process), with a fresh HOME for the user's registry and
# settings.
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.* bin/tests/
passed=0; failed=0; bad=0
for f in tests/Valrozo.Tests/*Tests.cs; do
  cls=Valrozo.Tests.$(basename "$f" .cs)
  out=bin/tests/result-$(basename "$f" .cs).txt
  set +e
  HOME=$(mktemp -d) timeout 300 mono bin/tests/xunit.console.exe bin/tests/Valrozo.Tests.dll \
    -noshadow -parallel none -verbose -class "$cls" > "$out" 2>&1
  rc=$?
  set -e
  grep -E "\[FAIL\]|\[FINISHED\]|Total:|Finished:" "$out" || true
  line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" "$out" | tail -1 || true)
  if [ -n "$line" ]; then
    t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
    e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
    fl=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
    s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
    passed=$((passed + t - fl - s)); failed=$((failed + fl + e))
    [ "$rc" -eq 0 ] || bad=1
  elif grep -q "Finished:    Valrozo.Tests" "$out"; then
    # Every test ran, but Mono timed out unloading the test domain with the program's windows
    # still in it, so the runner printed no summary: count the tests it reported.
    t=$(grep -c "\[FINISHED\]" "$out" || true)
    fl=$(grep -c "\[FAIL\]" "$out" || true)
    passed=$((passed + t - fl)); failed=$((failed + fl))
  else
    echo "$cls: did not finish (exit $rc)"; tail -40 "$out"; failed=$((failed + 1)); bad=1
  fi
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$bad" -eq 0 ]
