#!/bin/sh
# Starts the program on 127.0.0.1: the stand-ins from stubs/, then the sites, each one fastcgi-mono-server4
# application behind nginx. Ports: main site 8080, site licence server 8081, sample site 8082.
# Everything it writes (staged sites, logs, pids, nginx.conf) goes to run/. scripts/stop.sh stops it.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/run
dotnet build "$ROOT/Backend.sln" -nologo -v q
mkdir -p "$RUN/tmp"

# stage NAME BIN SRC...: markup and Web.config of the SRC folders into run/NAME, the built assemblies into its bin/
stage() {
    name=$1; bin=$2; shift 2
    rm -rf "$RUN/$name"; mkdir -p "$RUN/$name/bin"
    for src in "$@"; do
        find "$src" -path '*/bin*' -prune -o -path '*/obj*' -prune -o \( -name '*.aspx' -o -name '*.svc' -o -name '*.asmx' \
            -o -name '*.ascx' -o -name '*.asax' -o -name 'Web.config' \) -exec cp {} "$RUN/$name/" \;
    done
    cp "$bin"/*.dll "$RUN/$name/bin/"
}

# site NAME PORT: one fastcgi-mono-server4 on PORT+1000, nginx serves PORT
site() {
    fastcgi-mono-server4 /applications=/:"$RUN/$1" /socket=tcp:127.0.0.1:$(($2 + 1000)) \
        /logfile="$RUN/$1.fastcgi.log" > "$RUN/$1.out" 2>&1 &
    echo $! > "$RUN/$1.pid"
    cat >> "$RUN/nginx.conf" <<CONF
    server {
        listen 127.0.0.1:$2;
        root $RUN/$1;
        location / {
            index Default.aspx Index.aspx;
            fastcgi_index Default.aspx;
            fastcgi_pass 127.0.0.1:$(($2 + 1000));
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
CONF
}

cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx.error.log;
events { worker_connections 256; }
http {
    access_log $RUN/nginx.access.log;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    client_max_body_size 64m;
    fastcgi_read_timeout 300;
CONF
stage sample "$ROOT/003_part/bin/Debug" "$ROOT/003_part/src"
site sample 8082
echo "}" >> "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"
echo "started: sample site http://127.0.0.1:8082/"
