#!/usr/bin/env bash
# Builds everything, starts the site on an empty database (scripts/start.sh --reset) and runs the
# tests under Mono; ends with the line "N passed, N failed".
set -uo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
bash scripts/start.sh --reset || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
mono "$runner" tests/NgBook.Tests/bin/Debug/net48/NgBook.Tests.dll -noshadow | tee .run/tests.log
summary=$(grep -E 'Total: [0-9]+' .run/tests.log | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<< "$summary")
failed=$(sed -E 's/.*Errors: ([0-9]+), Failed: ([0-9]+).*/\1 + \2/' <<< "$summary")
failed=$((${failed:-1}))
echo "$((${total:-0} - failed)) passed, $failed failed"
[ -n "$summary" ] && [ "$failed" -eq 0 ]
