#!/usr/bin/env python3
"""Stands in for the MX's REST API https://<mx>/newapi/ as MXreport's mfa.cs calls it: form POSTs of
command (login, adm_login_mfa, adm_otc_resend), data (JSON) and session. The login, the one-time code and
the address come from mx.conf; trusted devices are kept in memory. Usage: mx_rest.py <dir with cert.pem, key.pem>"""
import base64, hashlib, http.server, json, os, secrets, ssl, sys, urllib.parse

here = os.path.dirname(os.path.abspath(__file__))
conf = dict(l.strip().split("=", 1) for l in open(os.path.join(here, "mx.conf")) if "=" in l and not l.startswith("#"))
tokens = {}   # authSessionToken -> trustedDeviceId sent with the login ("" when none)
devices = {}  # trustedDeviceId -> trustedDeviceKey


def answer(command, data):
    if command == "login":
        if data.get("userLogin") != conf["user"] or data.get("password") != conf["password"]:
            return {"success": False, "loginResult": "loginFailed"}
        token = base64.b64encode(secrets.token_hex(16).encode()).decode()
        device = data.get("trustedDeviceId", "")
        tokens[token] = device
        detailed = "loginTrustedDeviceAuthRequired" if device in devices else "loginOTCAuthRequired"
        print("login:", detailed, "- one-time code", conf["otc"], "sent", flush=True)
        return {"success": True, "loginResult": "loginOk", "session": secrets.token_hex(8),
                "mfa": {"detailed": detailed, "authSessionToken": token, "trustedDeviceMode": True,
                        "otcLength": len(conf["otc"]), "otcResendDelay": 30, "trustedDeviceLifeTime": 2592000}}
    token = data.get("authSessionToken")
    if token not in tokens:
        return {"error": ["Authentication session expired"]}
    if command == "adm_otc_resend":
        print("one-time code", conf["otc"], "sent again", flush=True)
        return {"success": True}
    if command == "adm_login_mfa" and "trustedDeviceCode" in data:
        key = base64.b64decode(devices.get(tokens[token], "")).decode()
        code = hashlib.pbkdf2_hmac("sha512", key.encode(), base64.b64decode(token), 1000, len(key)).hex()
        if not key or data["trustedDeviceCode"] != code:
            return {"error": ["Trusted device not accepted"]}
        del tokens[token]
        return {"success": True, "mfaAuthResult": "ok"}
    if command == "adm_login_mfa":
        if data.get("otc") != conf["otc"]:
            return {"error": ["Wrong one-time code"]}
        del tokens[token]
        reply = {"success": True, "mfaAuthResult": "ok"}
        if data.get("trustThisDevice"):
            device = secrets.token_hex(8)
            devices[device] = base64.b64encode(secrets.token_hex(16).encode()).decode()
            reply.update(trustedDeviceId=device, trustedDeviceKey=devices[device])
        return reply
    return {"error": ["Unknown command " + str(command)]}


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        form = urllib.parse.parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode())
        reply = answer(form.get("command", [""])[0], json.loads(form.get("data", ["{}"])[0]))
        body = json.dumps(reply).encode()
        self.send_response(200 if self.path.startswith("/newapi") else 404)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = http.server.ThreadingHTTPServer((conf["address"], 443), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(os.path.join(sys.argv[1], "cert.pem"), os.path.join(sys.argv[1], "key.pem"))
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
