#!/usr/bin/python3
"""Stand-in for the Safe Site cloud web service (ss.asmx), for the tests and the example only.
It takes the form posts networkControl sends and keeps what it is given in memory.
Usage: cloud.py PORT  (then set networkControl.serviceAddress to http://127.0.0.1:PORT/ss.asmx/)"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

surveys, certs = {}, {}


class Service(BaseHTTPRequestHandler):
    def do_POST(self):
        form = parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode("ascii"))
        field = lambda name: form.get(name, [""])[0]
        cert_id, method = field("CertID"), self.path.rsplit("/", 1)[-1]
        if method == "SavePTag":
            surveys[cert_id] = field("json")
            answer = "OK"
        elif method == "GetPTag":
            answer = surveys.get(cert_id, "")
        elif method == "SaveCertInfo":
            cert = certs.setdefault(cert_id, {"siteid": str(len(certs) + 1)})
            cert.update(serial=field("serial"), owner=field("owner"))
            answer = json.dumps({"siteid": cert["siteid"]})
        else:
            return self.send_error(404)
        body = answer.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Service).serve_forever()
