#!/usr/bin/env bash
# Starts stubs/TwilioApi, the stand-in for Twilio's REST API, runs COMMAND with the Twilio SDK pointed at it
# (HTTPS_PROXY, SSL_CERT_FILE), then stops it. Account SID ACtest, auth token secret.
set -e
stub=$(dirname "$0")/TwilioApi
dotnet build -v q "$stub" > /dev/null
port=$((20000 + RANDOM % 20000))
cert=$(mktemp)
"$stub/bin/Debug/net10.0/TwilioApi" $port ACtest secret "$cert" &
pid=$!
trap 'kill $pid; rm "$cert"; wait $pid || :' EXIT
until [ -s "$cert" ]; do kill -0 $pid; sleep 0.2; done
HTTPS_PROXY=http://127.0.0.1:$port SSL_CERT_FILE=$cert "$@"
