#!/usr/bin/env bash
# Builds everything and runs the tests under Mono (window tests under Xvfb).
# Extra arguments go to the xunit runner (for example: -class DeleakerTests.ConsoleTests).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Deleaker.sln -nologo -v q
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
home=$(mktemp -d)
set +e
HOME="$home" MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Debug/net48/DeleakerTests.dll -noshadow "$@" 2>&1 | tee "$out"
status=${PIPESTATUS[0]}
set -e
total=$(grep -E "^=== TEST EXECUTION SUMMARY ===" -A 20 "$out" | grep -oE "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" | tail -1)
t=$(echo "$total" | sed -E 's/Total: ([0-9]+).*/\1/'); e=$(echo "$total" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
f=$(echo "$total" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$total" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((t - f - s)) passed, $((f + e)) failed"
exit $status
