#!/usr/bin/python3
"""Stand-in for an SMTP server, for the tests and the example only, on Debian's python3-aiosmtpd:
on 127.0.0.1, AUTH without TLS for the one user and password given, each message it takes written to a Maildir folder.
Usage: smtp.py PORT MAILDIR USER PASSWORD"""
import sys
import time
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

port, folder, user, password = sys.argv[1:5]


def authenticate(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=(auth_data.login, auth_data.password) == (user.encode(), password.encode()))


Controller(Mailbox(folder), hostname="127.0.0.1", port=int(port),
           authenticator=authenticate, auth_require_tls=False).start()
while True:
    time.sleep(3600)
