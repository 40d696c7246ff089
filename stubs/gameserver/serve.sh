#!/bin/sh
# Stand-in game server, not a real one: it builds the stand-in games (game.cs) with Mono's mcs and
# serves the folder www/ (games.json, each game's files.xml and files) over HTTP on 127.0.0.1:8765
# with Python's http.server. Point GamesUrl= in conf.ini at http://127.0.0.1:8765/games.json.
set -e
cd "$(dirname "$0")"
mcs -nologo -target:winexe -r:System.Windows.Forms.dll -out:www/shard/ShardOnline.exe game.cs
mcs -nologo -target:winexe -r:System.Windows.Forms.dll -out:www/arena/Arena.exe game.cs
exec python3 -m http.server 8765 --bind 127.0.0.1 --directory www
