#!/usr/bin/env bash
# 在 nginx + fastcgi-mono-server4 中运行示例站点，直到被结束。
#   bash host.sh [HTTP端口，默认8080] [FastCGI端口，默认HTTP端口+1]
set -eu
root=$(cd "$(dirname "$0")" && pwd)
port=${1:-8080}
fport=${2:-$((port + 1))}
run="/tmp/wfui-host-$port"
# 每个宿主运行自己的站点副本与设置，多个宿主互不覆盖
site="$run/site"
rm -rf "$site"
mkdir -p "$run"
cp -r "$root/example" "$site"
mkdir -p "$site/App_Data/uploads"

# 按实际端口和路径覆盖 web.config 中的设置
cat > "$site/App_Data/host.config" <<CFG
<appSettings>
  <add key="WFDataFile" value="$root/stubs/wfdata.xml" />
  <add key="K2WorkStation" value="http://127.0.0.1:$port" />
  <add key="__UploadPath__" value="$site/App_Data/uploads/" />
</appSettings>
CFG

cat > "$run/nginx.conf" <<CFG
daemon off;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  charset utf-8;
  charset_types text/xml text/plain text/css application/javascript text/javascript;
  client_max_body_size 20m;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$fport;
    }
  }
}
CFG

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT INT TERM
cd "$site"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fport > "$run/mono.log" 2>&1 &
nginx -c "$run/nginx.conf" &
echo "http://127.0.0.1:$port/"
wait
