#!/usr/bin/env bash
# Starts the stand-in servers, then the app on the stand-in phone; type its lines (screen, tap TEXT,
# doubletap TEXT, type FIELD TEXT, back, quit) or pipe them in. Arguments go to the servers,
# e.g. ./start.sh --GOOGLE_ACCOUNT=ben.ode@example.com
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GooDocsOrganizer.sln -v q -nologo > /dev/null
export PELNOZA_CERT_FILE="${PELNOZA_CERT_FILE:-/tmp/goodocs-servers/pelnoza-cert.pem}"
rm -f "$PELNOZA_CERT_FILE"
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll "$@" > /tmp/goodocs-servers.log 2>&1 &
servers=$!
trap 'kill $servers 2> /dev/null' EXIT
until [ -f "$PELNOZA_CERT_FILE" ] && (echo > /dev/tcp/127.0.0.1/5080) 2> /dev/null; do
    kill -0 $servers 2> /dev/null || { cat /tmp/goodocs-servers.log; exit 1; }
    sleep 0.2
done
GOODOCS_SERVICES=http://127.0.0.1:5080 SSL_CERT_FILE="$PELNOZA_CERT_FILE" dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
