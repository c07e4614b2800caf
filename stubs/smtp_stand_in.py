#!/usr/bin/python3
# Stand-in for the mail provider that SendErrorForm mails its crash report through: a small SMTP
# server on this machine (Debian's python3-aiosmtpd). It offers STARTTLS with the certificate that
# start-smtp.sh makes, accepts AUTH whatever the credentials (it stands in for the provider's
# sign-in), and saves each message it receives, whole, as a .eml file in the mail folder.
# Usage: smtp_stand_in.py CERT KEY MAILDIR [PORT]
import itertools
import os
import ssl
import sys
import threading
import time

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult


class SaveMessages:
    def __init__(self, folder):
        self.folder = folder
        self.numbers = itertools.count(1)

    async def handle_DATA(self, server, session, envelope):
        name = "%d-%d.eml" % (int(time.time()), next(self.numbers))
        with open(os.path.join(self.folder, name), "wb") as saved:
            saved.write(envelope.original_content or envelope.content)
        return "250 OK message saved"


def accept_any(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=True)


def main():
    cert, key, folder = sys.argv[1:4]
    port = int(sys.argv[4]) if len(sys.argv) > 4 else 25
    os.makedirs(folder, exist_ok=True)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    # Mono's SmtpClient speaks an older TLS; without these the handshake fails.
    context.minimum_version = ssl.TLSVersion.TLSv1
    context.set_ciphers("ALL:@SECLEVEL=0")
    controller = Controller(SaveMessages(folder), hostname="127.0.0.1", port=port,
                            tls_context=context, require_starttls=True,
                            authenticator=accept_any, auth_require_tls=True)
    controller.start()
    print("SMTP stand-in on 127.0.0.1:%d, saving mail in %s" % (port, folder), flush=True)
    threading.Event().wait()


if __name__ == "__main__":
    main()
