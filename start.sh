#!/usr/bin/env bash
# Starts the survey service stand-in on 127.0.0.1 (port SURVEY_PORT, default 5080), then the game
# pointed at it; type the game's commands, one a line. The service stops when the game ends.
set -euo pipefail
cd "$(dirname "$0")"
port=${SURVEY_PORT:-5080}
dotnet build stubs/SurveyService/SurveyService.csproj -v q -nologo >/dev/null
dotnet build example/Example.csproj -v q -nologo >/dev/null
dotnet stubs/SurveyService/bin/Debug/net10.0/SurveyService.dll "$port" &
service=$!
trap 'kill $service 2>/dev/null' EXIT
for _ in $(seq 50); do (echo >/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.1; done
UNITY_WEB_HOST=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/Example.dll
