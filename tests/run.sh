#!/usr/bin/env bash
# Builds the add-in and its tests, runs them under Mono with xunit's console runner and prints
# "N passed, N failed". Exits non-zero when the build or a test fails.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/GoujianwuRevitPlugin.Tests.csproj
packages=${NUGET_PACKAGES:-$HOME/.nuget/packages}
export MONO_IOMAP=all
set +e
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/GoujianwuRevitPlugin.Tests.dll -noshadow | tee /tmp/goujianwu-tests.log
status=${PIPESTATUS[0]}
set -e
awk '/Total: [0-9]+, Errors/ { gsub(",", ""); total = $3; errors = $5; failed = $7; skipped = $9
  print total - errors - failed - skipped " passed, " failed + errors " failed, " skipped " skipped" }' /tmp/goujianwu-tests.log
exit "$status"
