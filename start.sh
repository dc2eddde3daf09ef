#!/usr/bin/env bash
# Starts the CRM server stand-in on 127.0.0.1 (the port given, else a free one) and the program in the
# stand-in browser at a web resource page of that server; the server stops when the browser ends.
set -e
cd "$(dirname "$0")"
port=${1:-$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')}
dotnet build BingMapBrowser.slnx -v q -nologo >&2
dotnet stubs/CrmServer/bin/Debug/net10.0/CrmServer.dll --urls "http://127.0.0.1:$port/" &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.1; done
dotnet stubs/Browser/bin/Debug/net10.0/Browser.dll "http://127.0.0.1:$port/org/WebResources/new_BingMapBrowser.html?data=new_BingMapConfig.xml"
