#!/bin/sh
# Installs, from Debian's packages, what a fresh machine lacks to build, test and run the back end:
# Mono (runtime and framework libraries), fastcgi-mono-server4, nginx, SQLite, the LDAP server (slapd, answered no
# initial directory by debconf), the SMTP server (aiosmtpd) and gcc (for stubs/kernel32). Idempotent, needs no input.
set -e
PACKAGES="mono-complete mono-fastcgi-server4 nginx-light sqlite3 libsqlite3-0 slapd ldap-utils python3-aiosmtpd gcc"
MISSING=""
for p in $PACKAGES; do
    dpkg -s "$p" >/dev/null 2>&1 || MISSING="$MISSING $p"
done
if [ -n "$MISSING" ]; then
    export DEBIAN_FRONTEND=noninteractive
    echo "slapd slapd/no_configuration boolean true" | debconf-set-selections
    apt-get update -q
    apt-get install -y -q $MISSING
fi
command -v dotnet >/dev/null || { echo "dotnet SDK not found" >&2; exit 1; }
