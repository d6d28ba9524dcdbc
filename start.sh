#!/usr/bin/env bash
# Starts the backend stand-in on 127.0.0.1 and the host example against it; the backend stops with the host.
set -euo pipefail
cd "$(dirname "$0")"
port="${PORT:-5080}"
dotnet build host/Host.csproj -v q -nologo >/dev/null
dotnet build stubs/Backend/Backend.csproj -v q -nologo >/dev/null
data="${DATA:-host/data}"
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls "http://127.0.0.1:$port" --trips stubs/Backend/trips.json --store "$data/backend.json" >backend.log 2>&1 &
backend=$!
trap 'kill $backend 2>/dev/null' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$port/"; do sleep 0.5; done
dotnet host/bin/Debug/net10.0/TELLALIX.Host.dll --backend "http://127.0.0.1:$port" --data "$data" "$@"
