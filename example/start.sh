#!/bin/bash
# Builds the library into example/bin and serves the example on http://127.0.0.1:8080/ until stopped.
set -e
cd "$(dirname "$0")"
dotnet build ../src/DrameTec.Window.csproj -c Release -o bin
mkdir -p tmp
fastcgi-mono-server4 --applications=/:. --socket=tcp:127.0.0.1:9000 &
trap 'kill $!' EXIT
echo "Serving http://127.0.0.1:8080/ (Ctrl+C stops)"
nginx -p . -c nginx.conf -e stderr -g 'daemon off;'
