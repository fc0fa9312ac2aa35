#!/bin/sh
# Stops what scripts/start.sh started.
RUN=$(cd "$(dirname "$0")/.." && pwd)/run
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
for pid in "$RUN"/*.pid; do
    [ "$pid" != "$RUN/nginx.pid" ] && [ -f "$pid" ] && kill $(cat "$pid") 2>/dev/null && rm -f "$pid"
done
exit 0
