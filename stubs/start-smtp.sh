#!/usr/bin/env bash
# Starts the SMTP stand-in (smtp_stand_in.py) in the background on 127.0.0.1 port 25, unless it is
# already running. The first time on a machine it makes a certificate for localhost and trusts it,
# so that Mono's SmtpClient accepts it; every checkout on that machine then uses the same one. Mail
# lands in stubs/mail/; stop it with: kill "$(cat stubs/mail/server.pid)"
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mail="$here/mail"
crt=/usr/local/share/ca-certificates/protocol-builder-smtp-stand-in.crt
key=/etc/ssl/private/protocol-builder-smtp-stand-in.key
mkdir -p "$mail"
if [ -f "$mail/server.pid" ] && kill -0 "$(cat "$mail/server.pid")" 2>/dev/null; then
    exit 0
fi
if [ ! -f "$crt" ] || [ ! -f "$key" ]; then
    # Mono finds a trusted certificate by its subject, so this one gets a subject of its own.
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 \
        -subj "/CN=localhost/O=SMTP stand-in $(date +%s)-$RANDOM" \
        -addext "subjectAltName=DNS:localhost" -keyout "$key" -out "$crt" 2>/dev/null
    update-ca-certificates >/dev/null 2>&1
fi
/usr/bin/python3 "$here/smtp_stand_in.py" "$crt" "$key" "$mail" \
    > "$mail/server.log" 2>&1 &
echo $! > "$mail/server.pid"
for _ in $(seq 50); do
    grep -q "SMTP stand-in on" "$mail/server.log" && exit 0
    sleep 0.2
done
cat "$mail/server.log" >&2
exit 1
