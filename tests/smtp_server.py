# The SMTP server of the mail tests: Debian's aiosmtpd on loopback, keeping each message it takes
# in a maildir and accepting AUTH only from "user" with "secret".
# Usage: python3 smtp_server.py <maildir> <port>
import sys
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult


def check(server, session, envelope, mechanism, data):
    return AuthResult(success=(data.login, data.password) == (b"user", b"secret"), handled=False)


Controller(Mailbox(sys.argv[1]), hostname="127.0.0.1", port=int(sys.argv[2]), authenticator=check, auth_require_tls=False).start()
sys.stdin.read()
