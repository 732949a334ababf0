#!/usr/bin/env bash
# Starts the game-server stand-in on 127.0.0.1:${PORT:-8089}, points GAME_SERVER at it and runs the example.
# Lines the server prints (what the game sent) start with "[server]".
set -euo pipefail
cd "$(dirname "$0")/.."
port="${PORT:-8089}"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
dotnet build example/Example.csproj -nologo -v q >/dev/null
exec 3< <(dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port")
server=$!
trap 'kill "$server" 2>/dev/null' EXIT
read -r line <&3 && echo "[server] $line"
sed -u 's/^/[server] /' <&3 &
GAME_SERVER="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
