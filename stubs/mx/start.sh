#!/usr/bin/env bash
# Stand-in for the MX's REST API: makes a self-signed certificate for the address in mx.conf that this
# machine and Mono trust, then starts mx_rest.py on https://<address>/newapi/.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dir=${MXREPORT_MX_DIR:-/tmp/mxreport-mx}
addr=$(sed -n 's/^address=//p' "$here/mx.conf")
mkdir -p "$dir"
if [ ! -f "$dir/cert.pem" ]; then
  # Mono checks an address in the URL against the DNS names only, so the address is a DNS name too.
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=MXreport MX stand-in" \
    -addext "subjectAltName=IP:$addr,DNS:$addr,DNS:localhost" -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
  cp "$dir/cert.pem" /usr/local/share/ca-certificates/mxreport-mx.crt
  update-ca-certificates >/dev/null 2>&1
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
fi
up() { (exec 3<>/dev/tcp/$addr/443) 2>/dev/null; }
if ! up; then
  nohup python3 "$here/mx_rest.py" "$dir" >>"$dir/rest.log" 2>&1 &
  for _ in $(seq 1 20); do up && break; sleep 0.5; done
fi
echo "MX stand-in ready on https://$addr/newapi/ (log $dir/rest.log)"
