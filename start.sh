#!/usr/bin/env bash
# Starts the game here: builds, starts the server stand-in (stubs/GameServer) in the background,
# waits until its ports listen, then runs the host, which reads commands from standard input
# (see host/Program.cs). The server stops when the host exits.
#   ./start.sh                  a returning player: logs into the account the server holds, to the main menu
#   ./start.sh --new-player     a first launch: empty settings, language choice, opening story, nickname
#                               (the server holds no account: GAME_NEW_PLAYER=1)
# Other arguments go to the host.
# Settings: GAME_LOGIN_SERVER (default 127.0.0.1:10100; the game server is on 10200),
# GAME_SETTINGS_DIR (the host's PlayerPrefs; default .settings/), GAME_ASSETS_DIR,
# GAME_BUILD_DIR (build into that folder instead of the projects' bin/ and obj/).
set -euo pipefail
cd "$(dirname "$0")"

export GAME_LOGIN_SERVER="${GAME_LOGIN_SERVER:-127.0.0.1:10100}"
export GAME_ASSETS_DIR="${GAME_ASSETS_DIR:-$PWD/assets}"
login_port="${GAME_LOGIN_SERVER##*:}"
for arg in "$@"; do
	if [ "$arg" = --new-player ]; then export GAME_NEW_PLAYER=1; fi
done
game_port=10200

build=()
if [ -n "${GAME_BUILD_DIR:-}" ]; then build=(--artifacts-path "$GAME_BUILD_DIR"); fi
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo "${build[@]}" >&2
dotnet build host/Host.csproj -v q -nologo "${build[@]}" >&2

dotnet run --no-build "${build[@]}" --project stubs/GameServer >&2 &
server=$!
trap 'kill "$server" 2>/dev/null; wait "$server" 2>/dev/null || true' EXIT

listening() { ss -ltnH "sport = :$1" 2>/dev/null | grep -q .; }
for _ in $(seq 1 300); do
	if listening "$login_port" && listening "$game_port"; then break; fi
	if ! kill -0 "$server" 2>/dev/null; then echo "start.sh: the server stand-in stopped" >&2; exit 1; fi
	sleep 0.1
done
if ! listening "$login_port" || ! listening "$game_port"; then
	echo "start.sh: the server stand-in does not listen on $login_port and $game_port" >&2
	exit 1
fi

dotnet run --no-build "${build[@]}" --project host -- "$@"
