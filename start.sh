#!/usr/bin/env bash
# The start command: builds, starts the SQL Server and loyalty server stand-ins (stubs/) on local
# ports, then runs the service the way a service runs on Mono, in the foreground (SIGTERM or Ctrl+C
# stops it). Usage: ./start.sh [data folder, default ./.data]
set -euo pipefail
cd "$(dirname "$0")"
data=$(realpath -m "${1:-.data}")
mkdir -p "$data"
dotnet build JalneLioPos.slnx -c Release
dotnet build stubs/SqlServerStandIn -c Release
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll 14330 "$data/sql" > "$data/sqlserver-standin.log" 2>&1 &
pids+=($!)
mono stubs/LoyaltyServerStandIn/bin/Release/net48/LoyaltyServerStandIn.exe http://localhost:8780/ > "$data/loyalty-standin.log" 2>&1 &
pids+=($!)
cd jalneLio.Pos.WinService/bin/Release/net48
MONO_IOMAP=all mono-service --debug -l:"$data/service.lock" JalneLioPosService.exe &
pids+=($!)
wait "${pids[2]}"
