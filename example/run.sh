#!/usr/bin/env bash
# Starts the game-server stand-in on 127.0.0.1:${PORT:-8089}, points GAME_SERVER at it and runs the example.
# Lines the server prints (what the game sent) start with "[server]".
set -euo pipefail
cd "$(dirname "$0")/.."
port="${PORT:-8089}"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
dotnet build example/Example.csproj -nologo -v q >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" > >(sed -u 's/^/[server] /') &
server=$!
trap 'kill "$server" 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
GAME_SERVER="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
