#!/usr/bin/env bash
# Serves the site on http://127.0.0.1:8080/ : builds it when bin/ is missing (or with --build), then starts the
# SQL Server stand-in (its database run/survey.db is filled with the schema, procedures and start data on the first
# start; SITE_DATA names other data), fastcgi-mono-server4 and nginx. Ctrl-C stops them all.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=${SITE_RUN:-$ROOT/run}
DATA=${SITE_DATA:-$ROOT/db/data.sql}
if [ "${1:-}" = "--build" ] || [ ! -f "$ROOT/bin/SurveyPortal.dll" ]; then
    dotnet build "$ROOT/build/Site.slnx" -nologo -v q
fi
mkdir -p "$RUN/tmp"
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
python3 "$ROOT/stubs/sqlserver/tds_server.py" 14330 "$RUN/survey.db" "$ROOT/db/schema.sql" "$ROOT/db/procedures.sql" "$DATA" > "$RUN/sql.log" 2>&1 &
fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:9000 > "$RUN/mono.log" 2>&1 &
sed -e "s#@ROOT@#$ROOT#g" -e "s#@RUN@#$RUN#g" "$ROOT/deploy/nginx.conf" > "$RUN/nginx.conf"
/usr/sbin/nginx -e "$RUN/nginx-error.log" -c "$RUN/nginx.conf" -g 'daemon off;' &
echo "Serving http://127.0.0.1:8080/login.aspx (Ctrl-C stops)"
wait
