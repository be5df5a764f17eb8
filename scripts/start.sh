#!/usr/bin/env bash
# Builds the project and starts the whole site: PostgreSQL with the schema, the SQL Server
# stand-in, fastcgi-mono-server4 with NgBook.Web at /, and nginx on 127.0.0.1:8080.
# Pass --reset to start from an empty database.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
mkdir -p .run
dotnet build NgBook.slnx -nologo -v q
bash scripts/start-db.sh "$@"

for name in fastcgi nginx; do
  if [ -f ".run/$name.pid" ]; then
    pid=$(cat ".run/$name.pid")
    kill "$pid" 2>/dev/null || true
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
  fi
done
nohup fastcgi-mono-server4 /applications=/:"$root/NgBook.Web" /socket=tcp:127.0.0.1:9000 \
  > .run/fastcgi.log 2>&1 &
echo $! > .run/fastcgi.pid
nginx -p "$root/" -c conf/nginx.conf

for i in $(seq 1 60); do
  if curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/Index.aspx | grep -q 200; then
    echo "The site answers at http://127.0.0.1:8080/Index.aspx"
    exit 0
  fi
  sleep 2
done
echo "The site did not answer; .run/fastcgi.log says:"
tail -n 30 .run/fastcgi.log
exit 1
