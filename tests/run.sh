#!/usr/bin/env bash
# The README's test command: builds everything, starts the SQL Server and loyalty server stand-ins
# on local ports with a fresh data folder, runs the tests under Mono, then stops the stand-ins.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build JalneLioPos.slnx -c Release
dotnet build stubs/SqlServerStandIn -c Release
work=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true' EXIT
dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll 14330 "$work/sql" > "$work/sql.log" 2>&1 &
pids+=($!)
MONO_IOMAP=all dotnet test tests/JalneLioPos.Tests -c Release --no-build
