#!/usr/bin/env bash
# Starts the content server stand-in (CarApi) on a loopback port, then the app on the phone stand-in
# (PhoneHost), pointed at it through the proxy variable. Touches are read from standard input.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${CARAPI_PORT:-5080}"
for p in stubs/CarApi/CarApi.csproj stubs/PhoneHost/PhoneHost.csproj; do dotnet build -v q -nologo "$p" >/dev/null || { echo "build failed: $p"; exit 1; }; done
dotnet stubs/CarApi/bin/Debug/net10.0/CarApi.dll --urls "http://127.0.0.1:$PORT" >/dev/null 2>&1 &
CARAPI=$!
trap 'kill $CARAPI 2>/dev/null' EXIT
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break; sleep 0.2; done
http_proxy="http://127.0.0.1:$PORT" HTTP_PROXY="http://127.0.0.1:$PORT" dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll
