#!/usr/bin/env python3
"""Stand-in for Pushover's message API (POST /1/messages.json), with python3's standard library.

It takes the form POST (token, user, title, message): without token or user it answers 400 with
"status":0 and an error; else 200 with "status":1 and a request id, and it records the accepted
message as one JSON line in the file named on its command line.

    python3 stubs/pushover.py PORT MESSAGES_FILE
"""
import json
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs


class MessagesHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        form = {key: values[0] for key, values in parse_qs(self.rfile.read(length).decode("utf-8")).items()}
        request = str(uuid.uuid4())
        missing = [key for key in ("token", "user") if not form.get(key)]
        if missing:
            self.answer(400, {"status": 0, "request": request, "errors": ["%s is invalid" % key for key in missing]})
            return
        with open(self.server.messages_file, "a", encoding="utf-8") as messages:
            messages.write(json.dumps({key: form.get(key) for key in ("token", "user", "title", "message")}) + "\n")
        self.answer(200, {"status": 1, "request": request})

    def answer(self, code, body):
        data = json.dumps(body).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    port, messages_file = int(sys.argv[1]), sys.argv[2]
    server = ThreadingHTTPServer(("127.0.0.1", port), MessagesHandler)
    server.messages_file = messages_file
    print("Pushover stand-in listening on http://127.0.0.1:%d/1/messages.json" % port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
