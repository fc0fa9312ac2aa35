#!/bin/sh
# Stops what scripts/start.sh started. The sites are first told to shut down (a changed Web.config makes ASP.NET end
# each application, which runs Global's Application_End), then the servers are stopped.
RUN=$(cd "$(dirname "$0")/.." && pwd)/run
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
for pid in "$RUN"/*.pid; do
    [ -f "$RUN/$(basename "$pid" .pid)/Web.config" ] && touch "$RUN/$(basename "$pid" .pid)/Web.config" && ending=yes
done
[ -n "$ending" ] && sleep 3
for pid in "$RUN"/*.pid; do
    [ "$pid" != "$RUN/nginx.pid" ] && [ -f "$pid" ] && kill $(cat "$pid") 2>/dev/null && rm -f "$pid"
done
exit 0
