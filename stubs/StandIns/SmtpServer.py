# SMTP server of the stand-ins: Debian's aiosmtpd (python3-aiosmtpd), keeping each message it takes
# in a maildir (one file a message under <maildir>/new). Not part of the product. The portal's SmtpEmailService always
# logs in, and aiosmtpd's command line has no login option, so this starts it with AUTH (PLAIN, LOGIN) offered without
# TLS, for the one user it is given.
# Arguments: host port username password maildir. Prints "ready" once it listens; stops when its standard input closes.
import sys
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

host, port, username, password, maildir = sys.argv[1:6]


def authenticate(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=auth_data.login.decode() == username and auth_data.password.decode() == password)


controller = Controller(Mailbox(maildir), hostname=host, port=int(port), authenticator=authenticate,
                        auth_require_tls=False)
controller.start()
print("ready", flush=True)
sys.stdin.read()
controller.stop()
