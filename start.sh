#!/usr/bin/env bash
# Starts tsbReports: installs what is missing, starts MariaDB, creates the database and loads
# src/App_Data/schema.sql (first time only), builds, and serves src/ with Mono's FastCGI server
# behind nginx on http://127.0.0.1:8080/.  "./start.sh stop" stops the site and MariaDB.
set -e
cd "$(dirname "$0")"
repo=$(pwd)
mkdir -p .run

# Stops the FastCGI server that an earlier start left, waiting until it has gone.
stop_fastcgi() {
    local pid
    pid=$(cat .run/fastcgi.pid 2>/dev/null) || return 0
    kill "$pid" 2>/dev/null || true
    for i in $(seq 1 40); do
        ps -o stat= -p "$pid" | grep -qv Z || break
        sleep 0.5
    done
    kill -9 "$pid" 2>/dev/null || true
    rm -f .run/fastcgi.pid
}

if [ "$1" = stop ]; then
    [ -f .run/nginx.pid ] && nginx -p "$repo/" -c nginx.conf -s stop 2>/dev/null || true
    stop_fastcgi
    service mariadb stop </dev/null >/dev/null 2>&1 || true
    exit 0
fi

if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v mariadb >/dev/null \
    || ! command -v mcs >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light mariadb-server >/dev/null
fi

service mariadb start </dev/null >/dev/null 2>&1
if [ -z "$(mariadb -N -e "SHOW DATABASES LIKE 'tsbReports'")" ]; then
    mariadb -e "CREATE DATABASE tsbReports CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
        CREATE USER IF NOT EXISTS 'tsbReports'@'127.0.0.1' IDENTIFIED BY 'tsbReports';
        CREATE USER IF NOT EXISTS 'tsbReports'@'localhost' IDENTIFIED BY 'tsbReports';
        GRANT ALL ON tsbReports.* TO 'tsbReports'@'127.0.0.1';
        GRANT ALL ON tsbReports.* TO 'tsbReports'@'localhost';"
    mariadb --default-character-set=utf8mb4 tsbReports < src/App_Data/schema.sql
fi

dotnet build src/UI.tsbReports.Web.csproj -nologo -v q
mkdir -p src/OutputRpt

stop_fastcgi
(cd src; nohup fastcgi-mono-server4 /applications=/:"$repo/src" /socket=tcp:127.0.0.1:9000 \
    < /dev/null > "$repo/.run/fastcgi.log" 2>&1 & echo $! > "$repo/.run/fastcgi.pid")
if [ -f .run/nginx.pid ] && kill -0 "$(cat .run/nginx.pid)" 2>/dev/null; then
    nginx -p "$repo/" -c nginx.conf -s reload 2>/dev/null
else
    nginx -p "$repo/" -c nginx.conf </dev/null >/dev/null 2>&1
fi

for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/Account/Login.aspx || true)
    [ "$code" = 200 ] && break
    sleep 1
done
echo "tsbReports is at http://127.0.0.1:8080/FrmtsbReport03/Default.aspx (sign in at http://127.0.0.1:8080/Account/Login.aspx)"
