#!/bin/sh
# Starts the program: MariaDB (if it is not running), the build, and the host on http://127.0.0.1:${1:-8080}/
set -e
cd "$(dirname "$0")"
.ci/mariadb
dotnet build GalvaRio.ContentManager.sln -v q -nologo
mono site/bin/LicenceServer.exe http://127.0.0.1:8079/ &
exec mono site/bin/DnnHost.exe "${1:-8080}"
