#!/bin/bash
# ./run.sh       builds and starts the site: mono-fastcgi-server4 behind nginx on 127.0.0.1:$PORT (default 8080)
# ./run.sh test  on a clean checkout: installs what is missing, builds, creates the database afresh,
#                starts the site and runs the tests
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
if [ "$1" = test ]; then
	if ! type -P mono nginx fastcgi-mono-server4 pg_ctlcluster curl > /dev/null; then
		apt-get update -qq
		DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel mono-fastcgi-server4 nginx-light postgresql curl
	fi
	pg_ctlcluster 15 main start 2> /dev/null || true
	su postgres -c "psql -q -c 'drop database if exists dept with (force)' -c 'drop role if exists dept' -c \"create role dept login password 'dept'\" -c 'create database dept owner dept'"
	PGPASSWORD=dept psql -q -h 127.0.0.1 -U dept -d dept -v ON_ERROR_STOP=1 -f db/schema.sql -f db/seed.sql
	dotnet build -v q tests
fi
dotnet build -v q Departments.csproj
pkill -f fastcgi-mono-server4 || true
nginx -s stop -c /tmp/dept-nginx.conf 2> /dev/null || true
cat > /tmp/dept-nginx.conf <<CONF
pid /tmp/dept-nginx.pid;
error_log /tmp/dept-nginx.log;
events {}
http {
	access_log off;
	include /etc/nginx/mime.types;
	server {
		listen 127.0.0.1:$PORT;
		root $PWD;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_pass 127.0.0.1:$((PORT + 1));
		}
	}
}
CONF
setsid fastcgi-mono-server4 --applications=/:"$PWD" --socket=tcp:127.0.0.1:$((PORT + 1)) > /tmp/dept-fastcgi.log 2>&1 < /dev/null &
nginx -c /tmp/dept-nginx.conf
curl -sf -o /dev/null --retry 60 --retry-delay 1 --retry-all-errors "http://127.0.0.1:$PORT/stubs/SignIn.aspx"
echo "Sign in: http://127.0.0.1:$PORT/stubs/SignIn.aspx?user=admin"
if [ "$1" = test ]; then
	mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Departments.Tests.dll
fi
