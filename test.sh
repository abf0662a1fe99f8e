#!/bin/bash
# 构建站点，经同一宿主提供其临时副本，用 curl 检查请求的结果
cd "$(dirname "$0")"
dotnet build src/Controller/Controller -nologo -v q || exit 1
tmp=$(mktemp -d) pass=0 fail=0 mono=
u='http://127.0.0.1:18080/EntryHttpHandler.ashx?' h='Host: intranet.localhost'
sed 's/8080/18080/; s/9000/19000/' nginx.conf > $tmp/nginx.conf
nginx -p "$PWD" -e $tmp/nginx.log -g "daemon off; pid $tmp/nginx.pid;" -c $tmp/nginx.conf & ngx=$!
trap 'kill $mono $ngx; rm -rf $tmp' EXIT

serve() { # 副本名 [设置 值]；企业标识 acme 写作 Acme
  [ -n "$mono" ] && kill $mono && wait $mono
  cp -r src/Controller/Controller $tmp/$1
  sed -i -e "s/\"$2\" value=\"[^\"]*\"/\"$2\" value=\"$3\"/" -e 's/"acme"/"Acme"/' $tmp/$1/Web.config $tmp/$1/App_Data/AccessGate.xml
  fastcgi-mono-server4 /applications=/:$tmp/$1 /socket=tcp:127.0.0.1:19000 >$tmp/mono.log 2>&1 & mono=$!
  curl -s --retry 60 --retry-delay 1 --retry-connrefused http://127.0.0.1:18080/ >/dev/null
}

check() { # 应含的文本 curl 参数…
  if curl -s -i "${@:2}" | grep -qF "$1"; then ((pass++))
  else ((fail++)); echo "FAIL: $*"; fi
}

serve site
check "mail.localhost/" "${u}mail"
check "crm.localhost/Customer.aspx?id=42&tab=Orders" "${u}Crm/42/Orders"
check "mail.intranet.localhost/Read.aspx?folder=inbox" -H "$h" "${u}mail/inbox"
check "参数个数不足" "${u}crm/42"
check "缺少关键参数" "$u"
check "服务:“oa”不存在" "${u}oa"
check "不支持当前网络类型:1" -H "$h" "${u}crm/1/2"
sed -i 's#mail.localhost/#new.localhost/#' $tmp/site/App_Data/AccessGate.xml
check "mail.localhost/" "${u}mail"

serve saas IsSaasSys true
check "mail.acme.localhost/" "${u}acme/mail"
check "不能缺略关键参数标识“企业标识”" "${u}mail"
check "PlatCode:demo不存在" "${u}demo/mail"

serve acme ApplicationPlatCode acme
check "本站点服务模式为非SaaS模式" "${u}mail"

echo "$pass passed, $fail failed"
[ $fail = 0 ]
