#!/bin/bash
# 构建并启动站点于 http://127.0.0.1:8080/
cd "$(dirname "$0")"
dotnet build src/Controller/Controller -nologo -v q || exit 1
fastcgi-mono-server4 /applications=/:src/Controller/Controller /socket=tcp:127.0.0.1:9000 & mono=$!
trap 'kill $mono' EXIT
nginx -p "$PWD" -e stderr -g 'daemon off; pid /tmp/accessgate-nginx.pid;' -c nginx.conf
