#!/bin/bash
# Starts PostgreSQL with the guestbook database and the SQL Server stand-in (stubs/SqlServer)
# on 127.0.0.1:14330. Re-runnable. --reset drops and recreates the database first.
# Environment: NGBOOK_TDS_PORT (default 14330), NGBOOK_PG (the stand-in's PostgreSQL connection string).
set -euo pipefail
root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
run="$root/.run"
port="${NGBOOK_TDS_PORT:-14330}"
mkdir -p "$run"

psql_admin() { (cd / && su postgres -c "psql -qAtX -v ON_ERROR_STOP=1 $*"); }

if ! pg_lsclusters -h | awk '$1=="15" && $2=="main"' | grep -q online; then
    pg_ctlcluster 15 main start
fi
for _ in $(seq 60); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 0.5; done
pg_isready -q -h 127.0.0.1 -p 5432 || { echo "PostgreSQL did not start" >&2; exit 1; }

if [ "$(psql_admin "-c \"SELECT 1 FROM pg_roles WHERE rolname = 'ngbook'\"")" != 1 ]; then
    psql_admin "-c \"CREATE ROLE ngbook LOGIN PASSWORD 'ngbook'\""
fi
if [ "${1:-}" = "--reset" ]; then
    psql_admin "-c 'DROP DATABASE IF EXISTS ngbook WITH (FORCE)'"
fi
if [ "$(psql_admin "-c \"SELECT 1 FROM pg_database WHERE datname = 'ngbook'\"")" != 1 ]; then
    psql_admin "-c 'CREATE DATABASE ngbook OWNER ngbook'"
fi
PGPASSWORD=ngbook PGOPTIONS='-c client_min_messages=warning' \
    psql -qX -v ON_ERROR_STOP=1 -h 127.0.0.1 -U ngbook -d ngbook -f "$root/db/NgBook.sql"

dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -c Release -nologo -v q >"$run/sqlserver-build.log" 2>&1 \
    || { cat "$run/sqlserver-build.log" >&2; exit 1; }

if [ -f "$run/sqlserver.pid" ]; then
    old="$(cat "$run/sqlserver.pid")"
    if kill -0 "$old" 2>/dev/null; then
        kill "$old"
        for _ in $(seq 50); do kill -0 "$old" 2>/dev/null || break; sleep 0.1; done
    fi
    rm -f "$run/sqlserver.pid"
fi
nohup dotnet "$root/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" "$port" >"$run/sqlserver.log" 2>&1 &
pid=$!
echo "$pid" >"$run/sqlserver.pid"

for _ in $(seq 100); do
    kill -0 "$pid" 2>/dev/null || break
    if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
        echo "PostgreSQL and the SQL Server stand-in are up (127.0.0.1:$port)"
        exit 0
    fi
    sleep 0.2
done
echo "The SQL Server stand-in did not start; its log:" >&2
cat "$run/sqlserver.log" >&2
exit 1
