#!/usr/bin/env bash
# Starts the SMTP stand-in (smtp_stand_in.py) in the background on 127.0.0.1 port 25, unless it is
# already running. The first time it makes a certificate for localhost and trusts it, so that
# Mono's SmtpClient accepts it. Mail lands in stubs/mail/; stop it with: kill "$(cat stubs/mail/server.pid)"
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mail="$here/mail"
mkdir -p "$mail"
if [ -f "$mail/server.pid" ] && kill -0 "$(cat "$mail/server.pid")" 2>/dev/null; then
    exit 0
fi
if [ ! -f "$mail/localhost.crt" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=localhost" \
        -addext "subjectAltName=DNS:localhost" \
        -keyout "$mail/localhost.key" -out "$mail/localhost.crt" 2>/dev/null
    cp "$mail/localhost.crt" /usr/local/share/ca-certificates/protocol-builder-smtp-stand-in.crt
    update-ca-certificates >/dev/null 2>&1
fi
/usr/bin/python3 "$here/smtp_stand_in.py" "$mail/localhost.crt" "$mail/localhost.key" "$mail" \
    > "$mail/server.log" 2>&1 &
echo $! > "$mail/server.pid"
for _ in $(seq 50); do
    grep -q "SMTP stand-in on" "$mail/server.log" && exit 0
    sleep 0.2
done
cat "$mail/server.log" >&2
exit 1
