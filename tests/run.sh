#!/usr/bin/env bash
# Builds the site, serves it on the test data (tests/data/test_data.sql), runs the tests against it, stops it all.
set -uo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$ROOT/build/Site.slnx" -nologo -v q || exit 1
if curl -s -o /dev/null http://127.0.0.1:8080/; then echo "127.0.0.1:8080 is taken: stop the running site first"; exit 1; fi
rm -rf "$ROOT/run/test" && mkdir -p "$ROOT/run"
export SITE_DB="$ROOT/run/test/survey.db"
SITE_DATA="$ROOT/tests/data/test_data.sql" SITE_RUN="$ROOT/run/test" "$ROOT/start.sh" > "$ROOT/run/test-site.log" 2>&1 &
SITE=$!
for i in $(seq 1 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/LoginMessage.aspx && break
    sleep 1
done
dotnet test "$ROOT/tests/SiteTests" -nologo --logger "console;verbosity=normal" | tee "$ROOT/run/test-output.log"
STATUS=${PIPESTATUS[0]}
echo "$(grep -c '^ *Passed ' "$ROOT/run/test-output.log") passed, $(grep -c '^ *Failed ' "$ROOT/run/test-output.log") failed"
kill "$SITE"
wait "$SITE"
exit $STATUS
