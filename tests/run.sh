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
mono stubs/LoyaltyServerStandIn/bin/Release/net48/LoyaltyServerStandIn.exe http://localhost:8780/ > "$work/loyalty.log" 2>&1 &
pids+=($!)
for port in 14330 8780; do
	for i in $(seq 120); do
		(exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
		[ "$i" = 120 ] && { echo "stand-in on port $port did not start" >&2; cat "$work"/*.log >&2; exit 1; }
		sleep 0.5
	done
done
export LOYALTY_STANDIN_LOG="$work/loyalty.log"
MONO_IOMAP=all dotnet test tests/JalneLioPos.Tests -c Release --no-build
