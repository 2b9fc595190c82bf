#!/usr/bin/env bash
# Starts the backend stand-in on localhost:5080, runs the example against it, then stops the backend.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj -v q -nologo
dotnet build stubs/Backend/Backend.csproj -v q -nologo
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls http://localhost:5080 &
backend=$!
trap 'kill $backend' EXIT
until (exec 3<>/dev/tcp/localhost/5080) 2>/dev/null; do sleep 0.2; done
dotnet example/bin/Debug/net10.0/Example.dll
