#!/bin/bash
# Starts the program on 127.0.0.1: the stand-ins from stubs/, then the sites, each one fastcgi-mono-server4
# application behind nginx. Ports: main site 8080, site licence server 8081, sample site 8082, SQL Server stand-in 14330,
# central licence service stand-in 8083, SNMP proxy stand-in 2243 (northbound trap interface 2244), SMTP server 2525,
# LDAP server 3890, dashboard server stand-in 8084.
# Everything it writes (staged sites, logs, pids, nginx.conf) goes to run/. scripts/stop.sh stops it.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/run
dotnet build "$ROOT/Backend.sln" -nologo -v q
mkdir -p "$RUN/tmp"

# stage NAME BIN SRC...: markup and Web.config of the SRC folders into run/NAME, the built assemblies into its bin/;
# what the site wrote there and keeps, as an installed site does (its Configuration.xml and Backup/), stays
stage() {
    name=$1; bin=$2; shift 2
    mkdir -p "$RUN/$name/bin"
    find "$RUN/$name" -mindepth 1 ! -path "$RUN/$name/bin" ! -path "$RUN/$name/Backup*" ! -path "$RUN/$name/Configuration.xml" -delete
    for src in "$@"; do
        find "$src" -path '*/bin*' -prune -o -path '*/obj*' -prune -o \( -name '*.aspx' -o -name '*.svc' -o -name '*.asmx' \
            -o -name '*.ascx' -o -name '*.asax' -o -name 'Web.config' \) -exec cp {} "$RUN/$name/" \;
    done
    cp "$bin"/*.dll "$RUN/$name/bin/"
}

# wait PORT: until something listens on 127.0.0.1:PORT
wait_port() {
    for i in $(seq 1 100); do
        (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
        sleep 0.2
    done
    echo "nothing listens on $1" >&2; return 1
}

# site NAME PORT: one fastcgi-mono-server4 on PORT+1000 (native libraries from the site's bin/), nginx serves PORT
site() {
    LD_LIBRARY_PATH="$RUN/$1/bin" MONO_TRACE_LISTENER=Console.Out fastcgi-mono-server4 /applications=/:"$RUN/$1" /socket=tcp:127.0.0.1:$(($2 + 1000)) \
        /logfile="$RUN/$1.fastcgi.log" > "$RUN/$1.out" 2>&1 &
    echo $! > "$RUN/$1.pid"
    wait_port $(($2 + 1000))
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

# The SQL Server stand-in; the product database is made from its schema on the first start.
mkdir -p "$RUN/data"
[ -f "$RUN/data/ObnoLix.db" ] || sqlite3 "$RUN/data/ObnoLix.db" < "$ROOT/005_ObnoLix/Database/schema.sql"
mono "$ROOT/stubs/SqlServer/bin/Debug/SqlServer.exe" -port 14330 -data "$RUN/data" -procs "$ROOT/005_ObnoLix/Database" \
    -schema "$ROOT/005_ObnoLix/Database/schema.sql" > "$RUN/sqlserver.log" 2>&1 &
echo $! > "$RUN/sqlserver.pid"
wait_port 14330

# The SNMP proxy and northbound interface stand-in (Configuration.xml: SnmpProxyPort, NorthboundPort), over its network.xml.
mono "$ROOT/stubs/SnmpProxy/bin/Debug/SnmpProxy.exe" -port 2243 -trapport 2244 > "$RUN/snmpproxy.log" 2>&1 &
echo $! > "$RUN/snmpproxy.pid"
wait_port 2244

# The central licence service's stand-in (it refuses every request), at its App.config's Url (127.0.0.1:8083).
mono "$ROOT/stubs/CentralLicenseService/bin/Debug/CentralLicenseService.exe" > "$RUN/central.log" 2>&1 &
echo $! > "$RUN/central.pid"
wait_port 8083

# The SMTP server that receives the program's mail (Debian's aiosmtpd), one file per message in run/mail/new,
# emptied at each start.
rm -rf "$RUN/mail"
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$RUN/mail" > "$RUN/smtp.log" 2>&1 &
echo $! > "$RUN/smtp.pid"
wait_port 2525

# The Active Directory (Debian's slapd; Configuration.xml's ADDomain localhost:3890), loaded anew from
# scripts/directory.ldif. sAMAccountName gets the equality match that AD gives it, so that a login can be searched.
rm -rf "$RUN/ldap" && mkdir -p "$RUN/ldap/data"
sed "/NAME 'sAMAccountName'/a\\	EQUALITY caseIgnoreMatch" /etc/ldap/schema/msuser.schema > "$RUN/ldap/msuser.schema"
cat > "$RUN/ldap/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include /etc/ldap/schema/nis.schema
include $RUN/ldap/msuser.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $RUN/slapd.pid
defaultsearchbase dc=obnolix,dc=local
database mdb
suffix dc=obnolix,dc=local
directory $RUN/ldap/data
CONF
/usr/sbin/slapadd -q -f "$RUN/ldap/slapd.conf" -l "$ROOT/scripts/directory.ldif"
/usr/sbin/slapd -f "$RUN/ldap/slapd.conf" -h ldap://127.0.0.1:3890/
wait_port 3890

# The dashboard server's stand-in, at its App.config's Url (127.0.0.1:8084), keeping what it receives in run/dashboard.
mono "$ROOT/stubs/DashboardService/bin/Debug/DashboardService.exe" "$RUN/dashboard" > "$RUN/dashboard.log" 2>&1 &
echo $! > "$RUN/dashboard.pid"
wait_port 8084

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
stage main "$ROOT/005_ObnoLix/bin/Debug" "$ROOT/005_ObnoLix/src"
[ -f "$RUN/main/Configuration.xml" ] || cp "$ROOT/005_ObnoLix/src/Configuration.xml" "$RUN/main/"
# kernel32's stand-in, for ScannerService.GetServerZone
gcc -shared -fPIC -o "$RUN/main/bin/libkernel32.so" "$ROOT/stubs/kernel32/kernel32.c"
mkdir -p "$RUN/main/Reports" && cp "$ROOT"/005_ObnoLix/src/Reports/*.rpt "$RUN/main/Reports/"
mkdir -p "$RUN/main/Backup"
site main 8080
stage licence "$ROOT/004_c/bin/Debug" "$ROOT/004_c/src"
site licence 8081
stage sample "$ROOT/003_part/bin/Debug" "$ROOT/003_part/src"
site sample 8082
echo "}" >> "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"
echo "started: main site http://127.0.0.1:8080/, site licence server http://127.0.0.1:8081/, sample site http://127.0.0.1:8082/"
