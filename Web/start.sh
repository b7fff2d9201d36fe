#!/usr/bin/env bash
# Starts the site on 127.0.0.1:PORT (8080 by default): builds Web/ if needed, then fastcgi-mono-server4
# behind nginx, and the mail stand-in (stubs/Smtp); Ctrl-C stops them. Try: curl 'http://127.0.0.1:8080/EShop.ashx?controller=...&method=...'
set -euo pipefail
cd "$(dirname "$0")"
port=${1:-8080}
fcgi=$((port + 1))
[ -f bin/Tiger.EShop.Web.dll ] || dotnet build Tiger.EShop.Web.csproj -v q -clp:ErrorsOnly
smtp=../stubs/Smtp/bin/Debug/net48/SmtpStandIn.exe
[ -f $smtp ] || dotnet build ../stubs/Smtp/SmtpStandIn.csproj -v q -clp:ErrorsOnly
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    server {
        listen 127.0.0.1:$port;
        root $PWD;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi;
        }
    }
}
CONF
mono $smtp 2525 "$run" &   # the mail server's stand-in (Web.config: 127.0.0.1:2525); mails land in $run
smtp_pid=$!
fastcgi-mono-server4 --applications=/:"$PWD" --socket=tcp:127.0.0.1:$fcgi > "$run/fastcgi.log" 2>&1 &
mono_pid=$!
nginx -c "$run/nginx.conf"
trap 'nginx -c "$run/nginx.conf" -s stop; kill $mono_pid $smtp_pid 2>/dev/null || true; exit 0' INT TERM
echo "EShop on http://127.0.0.1:$port/EShop.ashx (Ctrl-C stops it; logs in $run)"
wait $mono_pid
