#!/usr/bin/env python3
"""Stand-in for SQL Server: a TDS front on SQLite, with python3's standard library only.

It speaks as much TDS 7.4 as System.Data.SqlClient uses to run a query: PRELOGIN (encryption
"not supported", so no TLS), LOGIN7 with a SQL login (any user and password are let in) and SQL
batches. Each batch is one statement, run on the SQLite file <data folder>/<database>.db of the
database that the login names; "dbo." names work, as the same file is attached as dbo. A result
comes back with its column names and types (integers as bigint, reals as float, text as nvarchar,
NULL as NULL); a failing statement comes back as a TDS error.

    python3 stubs/sqlserver.py PORT DATA_FOLDER
"""
import os
import socketserver
import sqlite3
import struct
import sys

PRELOGIN, LOGIN7, SQL_BATCH, ATTENTION, REPLY = 0x12, 0x10, 0x01, 0x06, 0x04
PACKET_SIZE = 4096
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x02, 0x10, 0x20


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode("utf-16-le")
    return struct.pack("<H", len(data) // 2) + data


def done(status=0, count=0, command=0xC1):
    return struct.pack("<BHHQ", 0xFD, status, command, count)


def env_change(kind, new, old=b"\x00"):
    body = bytes([kind]) + new + old
    return struct.pack("<BH", 0xE3, len(body)) + body


def error(number, message):
    body = struct.pack("<iBB", number, 1, 16) + us_varchar(message) + b_varchar("Gidget") + b_varchar("") + struct.pack("<i", 1)
    return struct.pack("<BH", 0xAA, len(body)) + body


def prelogin_reply():
    options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])),  # VERSION 15.0.2000
               (0x01, b"\x02"),                           # ENCRYPTION: not supported
               (0x02, b"\x00"),                           # INSTOPT
               (0x04, b"\x00")]                           # MARS off
    offset = len(options) * 5 + 1
    head, data = b"", b""
    for token, value in options:
        head += struct.pack(">BHH", token, offset + len(data), len(value))
        data += value
    return head + b"\xff" + data


def login_database(payload):
    offset, length = struct.unpack_from("<HH", payload, 68)
    name = payload[offset:offset + length * 2].decode("utf-16-le")
    return name or "master"


def login_reply(database):
    ack = struct.pack("<B", 1) + bytes([0x74, 0, 0, 0x04]) + b_varchar("Gidget SQL stand-in") + bytes([15, 0, 0x07, 0xD0])
    return (env_change(1, b_varchar(database))
            + env_change(7, bytes([len(COLLATION)]) + COLLATION)
            + env_change(4, b_varchar(str(PACKET_SIZE)), b_varchar(str(PACKET_SIZE)))
            + struct.pack("<BH", 0xAD, len(ack)) + ack
            + done())


def column_kind(values):
    present = [v for v in values if v is not None]
    if any(isinstance(v, (str, bytes)) for v in present) or not present:
        return "text"
    return "float" if any(isinstance(v, float) for v in present) else "int"


def result_set(names, rows):
    kinds = [column_kind([row[i] for row in rows]) for i in range(len(names))]
    meta = struct.pack("<BH", 0x81, len(names))
    for name, kind in zip(names, kinds):
        meta += struct.pack("<IH", 0, 0x0001)  # user type, nullable
        if kind == "int":
            meta += bytes([0x26, 8])           # INTN(8): bigint
        elif kind == "float":
            meta += bytes([0x6D, 8])           # FLTN(8): float
        else:
            meta += bytes([0xE7]) + struct.pack("<H", 8000) + COLLATION  # NVARCHAR(4000)
        meta += b_varchar(name)
    data = b""
    for row in rows:
        data += b"\xd1"
        for value, kind in zip(row, kinds):
            if kind == "text":
                if value is None:
                    data += b"\xff\xff"
                else:
                    text = (value if isinstance(value, str) else str(value)).encode("utf-16-le")
                    data += struct.pack("<H", len(text)) + text
            elif value is None:
                data += b"\x00"
            elif kind == "int":
                data += struct.pack("<Bq", 8, value)
            else:
                data += struct.pack("<Bd", 8, float(value))
    return meta + data + done(DONE_COUNT, len(rows))


class TdsHandler(socketserver.BaseRequestHandler):
    def read_message(self):
        kind, payload = None, b""
        while True:
            header = self.read_exactly(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            payload += self.read_exactly(length - 8) or b""
            if status & 0x01:
                return kind, payload

    def read_exactly(self, count):
        data = b""
        while len(data) < count:
            chunk = self.request.recv(count - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send_message(self, payload):
        step = PACKET_SIZE - 8
        chunks = [payload[i:i + step] for i in range(0, len(payload), step)] or [b""]
        for number, chunk in enumerate(chunks, 1):
            status = 0x01 if number == len(chunks) else 0x00
            self.request.sendall(struct.pack(">BBHHBB", REPLY, status, len(chunk) + 8, 0, number % 256, 0) + chunk)

    def run_batch(self, payload):
        headers_length = struct.unpack_from("<I", payload)[0]
        sql = payload[headers_length:].decode("utf-16-le")
        try:
            cursor = self.database.execute(sql)
            if cursor.description is None:
                return done(DONE_COUNT, max(cursor.rowcount, 0), 0)
            return result_set([column[0] for column in cursor.description], cursor.fetchall())
        except sqlite3.Error as failure:
            return error(50000, str(failure)) + done(DONE_ERROR)

    def handle(self):
        self.database = None
        try:
            while True:
                kind, payload = self.read_message()
                if kind is None:
                    return
                if kind == PRELOGIN:
                    self.send_message(prelogin_reply())
                elif kind == LOGIN7:
                    name = login_database(payload)
                    path = os.path.join(self.server.data_folder, os.path.basename(name) + ".db")
                    self.database = sqlite3.connect(path, isolation_level=None)
                    self.database.execute("ATTACH DATABASE ? AS dbo", (path,))
                    self.send_message(login_reply(name))
                elif kind == SQL_BATCH:
                    self.send_message(self.run_batch(payload))
                elif kind == ATTENTION:
                    self.send_message(done(DONE_ATTN))
                else:
                    self.send_message(error(50001, "Request type %d is not supported" % kind) + done(DONE_ERROR))
        finally:
            if self.database is not None:
                self.database.close()


class TdsServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    port, data_folder = int(sys.argv[1]), sys.argv[2]
    os.makedirs(data_folder, exist_ok=True)
    server = TdsServer(("127.0.0.1", port), TdsHandler)
    server.data_folder = data_folder
    print("SQL Server stand-in listening on 127.0.0.1,%d, data in %s" % (port, data_folder), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
