#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, which does not run here.

It speaks the part of TDS 7.4 that Mono's managed System.Data.SqlClient uses (PRELOGIN without
encryption, LOGIN7, SQL batches), keeps the data in SQLite and runs the T-SQL that the site and its
db/ files use, translated where SQLite differs: bracketed names, ISNULL, GETDATE, YEAR/MONTH/DAY,
DATEDIFF, DATEADD, CONVERT, TOP n, '+' joining strings, MM/dd/yyyy date literals, text compared
without regard to case, CREATE PROCEDURE / EXEC (with dynamic SQL) and ENCRYPTBYPASSPHRASE /
DECRYPTBYPASSPHRASE.

usage: tds_server.py PORT DBFILE SQLFILE...   (a new DBFILE is filled from the SQL files; an existing
one keeps its data and only takes the procedures from them)
"""
import datetime
import hashlib
import hmac
import os
import re
import socketserver
import sqlite3
import struct
import sys
import threading

# ---------------------------------------------------------------- T-SQL to SQLite

TOKEN = re.compile(r"""(?P<ws>\s+)|(?P<comment>--[^\n]*|/\*.*?\*/)|(?P<str>'(?:[^']|'')*')
    |(?P<br>\[[^\]]*\])|(?P<num>\d+\.\d*|\.\d+|\d+)|(?P<var>@@?\w+)|(?P<word>[A-Za-z_#][\w#$]*)
    |(?P<op><=|>=|<>|!=|\|\||.)""", re.S | re.X)
US_DATE = re.compile(r"^(\d{1,2})/(\d{1,2})/(\d{4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2}))?)?$")
TEXT_TYPES = {"VARCHAR", "NVARCHAR", "CHAR", "NCHAR", "TEXT", "NTEXT"}
DATE_PARTS = {"YEAR": "%Y", "MONTH": "%m", "DAY": "%d"}


def tokenize(sql):
    out = []
    for m in TOKEN.finditer(sql):
        kind = m.lastgroup
        if kind == "comment":
            continue
        text = m.group()
        if kind == "str":
            d = US_DATE.match(text[1:-1].strip())
            if d:
                mo, dd, yy, hh, mi, ss = d.groups()
                text = "'%s-%02d-%02d %02d:%02d:%02d'" % (yy, int(mo), int(dd), int(hh or 0), int(mi or 0), int(ss or 0))
        elif kind == "br":
            kind, text = "word", '"' + text[1:-1] + '"'
        out.append((kind, text))
    return out


def solid(tokens):
    return [t for t in tokens if t[0] != "ws"]


def upper(tok):
    return tok[1].upper() if tok[0] == "word" else None


def group_end(tokens, i):
    """Index of the ')' that closes the '(' at tokens[i]."""
    depth = 0
    for j in range(i, len(tokens)):
        if tokens[j][1] == "(":
            depth += 1
        elif tokens[j][1] == ")":
            depth -= 1
            if depth == 0:
                return j
    raise ValueError("Incorrect syntax: unbalanced parentheses")


def split_top(tokens, sep):
    parts, depth, cur = [], 0, []
    for t in tokens:
        if t[1] == "(":
            depth += 1
        elif t[1] == ")":
            depth -= 1
        if depth == 0 and t[0] == "op" and t[1] == sep:
            parts.append(cur)
            cur = []
        else:
            cur.append(t)
    parts.append(cur)
    return parts


def text_of(tokens):
    return " ".join(t[1] for t in tokens)


NOT_CALLS = {"IN", "AS", "ON", "AND", "OR", "NOT", "EXISTS", "WHERE", "SELECT", "FROM", "JOIN", "THEN", "ELSE", "WHEN", "VALUES", "OVER", "BY"}


def case_end(toks, i, step):
    """Index of the CASE (step -1) or END (step 1) that matches the END or CASE at toks[i]."""
    depth = 0
    while True:
        u = upper(toks[i])
        depth += (u == "CASE") - (u == "END") if step > 0 else (u == "END") - (u == "CASE")
        if depth == 0:
            return i
        i += step


def operand(toks, i, step):
    """The span (first, last) of the operand left (step -1) or right (step 1) of the operator at toks[i]."""
    j = i + step
    if step < 0 and toks[j][1] == ")":
        depth, k = 0, j
        while True:
            depth += (toks[k][1] == ")") - (toks[k][1] == "(")
            if depth == 0:
                break
            k -= 1
        if k > 0 and toks[k - 1][0] == "word" and upper(toks[k - 1]) not in NOT_CALLS:
            k -= 1
        return k, j
    if step < 0 and upper(toks[j]) == "END":
        return case_end(toks, j, -1), j
    if step > 0 and toks[j][0] == "word" and j + 1 < len(toks) and toks[j + 1][1] == "(" and upper(toks[j]) not in NOT_CALLS:
        return j, group_end(toks, j + 1)
    if step > 0 and toks[j][1] == "(":
        return j, group_end(toks, j)
    if step > 0 and upper(toks[j]) == "CASE":
        return j, case_end(toks, j, 1)
    return j, j


def stringy(seg):
    u = upper(seg[0])
    if len(seg) == 1:
        return seg[0][0] == "str"
    if u == "CASE":
        return any(seg[k][0] == "str" and upper(seg[k - 1]) in ("THEN", "ELSE") for k in range(1, len(seg)))
    if u == "CONVERT":
        return any(upper(t) in TEXT_TYPES for t in seg)
    return u == "ISNULL" and any(t[0] == "str" for t in seg)


def mark_concat(tokens):
    """A run of '+' joins strings, as in T-SQL, when any of its operands is text."""
    toks = list(tokens)
    plus = [i for i, t in enumerate(toks) if t == ("op", "+") and 0 < i < len(toks) - 1]
    spans = {i: (operand(toks, i, -1), operand(toks, i, 1)) for i in plus}
    text = {i for i in plus if any(stringy(toks[a:b + 1]) for a, b in spans[i])}
    changed = True
    while changed:
        changed = False
        for i in plus:
            for j in plus:
                if i in text and j not in text and (spans[i][1] == spans[j][0] or spans[i][0] == spans[j][1]):
                    text.add(j)
                    changed = True
    return [("op", "||") if i in text else t for i, t in enumerate(toks)]


def convert_type(type_tokens, expr, style):
    name = upper(type_tokens[0])
    args = [t[1] for t in type_tokens if t[0] == "num"]
    if name in ("DECIMAL", "NUMERIC"):
        return "ROUND(CAST(%s AS REAL),%s)" % (expr, args[1] if len(args) > 1 else "0")
    if name == "INT":
        return "CAST(%s AS INTEGER)" % expr
    if name == "DATE":
        return "date(%s)" % expr
    if style == "103":
        return "strftime('%%d/%%m/%%Y',%s)" % expr
    if style == "108":
        return "strftime('%%H:%%M:%%S',%s)" % expr
    return "CAST(%s AS TEXT)" % expr


def rewrite_call(name, args):
    """args: the translated arguments, each a token list."""
    a = [text_of(x).strip() for x in args]
    if name == "ISNULL":
        return "IFNULL(%s)" % ",".join(a)
    if name == "GETDATE":
        return "datetime('now','localtime')"
    if name in DATE_PARTS:
        return "CAST(strftime('%s',%s) AS INTEGER)" % (DATE_PARTS[name], a[0])
    if name == "DATEDIFF":  # DATEDIFF(DD, a, b): day boundaries crossed
        return "CAST(julianday(date(%s))-julianday(date(%s)) AS INTEGER)" % (a[2], a[1])
    if name == "DATEADD":  # DATEADD(DAY, n, x)
        return "datetime(%s,(%s)||' days')" % (a[2], a[1])
    if name == "CONVERT":
        return convert_type(solid(args[0]), a[1], a[2] if len(a) > 2 else None)
    return None


REWRITTEN = {"ISNULL", "GETDATE", "YEAR", "MONTH", "DAY", "DATEDIFF", "DATEADD", "CONVERT"}


def translate(tokens):
    """Translates one scope (a statement or the inside of parentheses) to SQLite."""
    tokens = mark_concat(solid(tokens))
    out, limit, i = [], None, 0
    while i < len(tokens):
        t = tokens[i]
        u = upper(t)
        if u in REWRITTEN and i + 1 < len(tokens) and tokens[i + 1][1] == "(":
            end = group_end(tokens, i + 1)
            args = [translate(p) for p in split_top(tokens[i + 2:end], ",")]
            out.append(("raw", rewrite_call(u, args)))
            i = end + 1
            continue
        if t[1] == "(":
            end = group_end(tokens, i)
            out += [t] + translate(tokens[i + 1:end]) + [("op", ")")]
            i = end + 1
            continue
        if u == "TOP" and out and upper(out[-1]) in ("SELECT", "DISTINCT") and i + 1 < len(tokens):
            limit = tokens[i + 1][1]
            i += 2
            continue
        out.append(t)
        i += 1
    if limit is not None:
        out.append(("raw", " LIMIT " + limit))
    return out


def to_sqlite(tokens):
    return " ".join(t[1] for t in translate(tokens))


def translate_create_table(tokens):
    """CREATE TABLE with T-SQL types: identities become rowid keys, text compares without case."""
    toks = solid(tokens)
    out, i = [], 0
    while i < len(toks):
        u = upper(toks[i])
        if u == "IDENTITY":
            end = group_end(toks, i + 1) if i + 1 < len(toks) and toks[i + 1][1] == "(" else i
            if out and upper(out[-1]) == "INT":
                out[-1] = ("word", "INTEGER")
            out.append(("raw", "PRIMARY KEY AUTOINCREMENT"))
            i = end + 1
            if i + 1 < len(toks) and upper(toks[i]) == "PRIMARY":
                i += 2
            continue
        out.append(toks[i])
        if u in TEXT_TYPES:
            if i + 1 < len(toks) and toks[i + 1][1] == "(":
                end = group_end(toks, i + 1)
                out += toks[i + 1:end + 1]
                i = end
            out.append(("raw", "COLLATE NOCASE"))
        i += 1
    return " ".join(t[1] for t in out)


# ---------------------------------------------------------------- passphrase encryption

def _stream(passphrase, salt, n):
    out = b""
    counter = 0
    while len(out) < n:
        out += hashlib.sha256(passphrase.encode() + salt + counter.to_bytes(4, "little")).digest()
        counter += 1
    return out[:n]


def encrypt_by_passphrase(passphrase, text):
    if passphrase is None or text is None:
        return None
    data = text if isinstance(text, bytes) else str(text).encode()
    salt = os.urandom(8)
    body = bytes(a ^ b for a, b in zip(data, _stream(str(passphrase), salt, len(data))))
    mac = hmac.new(str(passphrase).encode(), salt + body, hashlib.sha256).digest()[:8]
    return salt + body + mac


def decrypt_by_passphrase(passphrase, blob):
    if passphrase is None or not isinstance(blob, bytes) or len(blob) < 16:
        return None
    salt, body, mac = blob[:8], blob[8:-8], blob[-8:]
    if not hmac.compare_digest(mac, hmac.new(str(passphrase).encode(), salt + body, hashlib.sha256).digest()[:8]):
        return None
    return bytes(a ^ b for a, b in zip(body, _stream(str(passphrase), salt, len(body))))


# ---------------------------------------------------------------- the database engine

class Database:
    def __init__(self, path):
        self.conn = sqlite3.connect(path, check_same_thread=False, isolation_level=None)
        self.conn.create_function("ENCRYPTBYPASSPHRASE", 2, encrypt_by_passphrase)
        self.conn.create_function("DECRYPTBYPASSPHRASE", 2, decrypt_by_passphrase)
        self.procs = {}
        self.lock = threading.RLock()

    def load(self, path, procs_only=False):
        with open(path, encoding="utf-8") as f:
            for batch in re.split(r"(?im)^\s*GO\s*$", f.read()):
                if batch.strip() and (not procs_only or re.search(r"^\s*CREATE\s+PROC", batch, re.I | re.M)):
                    self.run(batch)

    def run(self, sql):
        """Runs a batch; returns a list of (columns, rows) or (None, rowcount)."""
        with self.lock:
            return self._batch(tokenize(sql))

    def _batch(self, tokens):
        toks = solid(tokens)
        if len(toks) > 2 and upper(toks[0]) == "CREATE" and upper(toks[1]) in ("PROCEDURE", "PROC"):
            self._create_proc(toks)
            return []
        results = []
        for stmt in split_top(tokens, ";"):
            if solid(stmt):
                results += self._statement(stmt)
        return results

    def _create_proc(self, toks):
        name = toks[2][1].strip('"').upper()
        i, params = 3, []
        while i < len(toks) and upper(toks[i]) != "AS":
            if toks[i][0] == "var":
                default = None
                j = i + 1
                while j < len(toks) and toks[j][1] not in (",", "=") and upper(toks[j]) != "AS":
                    j += 1
                if j < len(toks) and toks[j][1] == "=":
                    default = toks[j + 1]
                params.append((toks[i][1].upper(), default))
            i += 1
        body = toks[i + 1:]
        if body and upper(body[0]) == "BEGIN" and upper(body[-1]) == "END":
            body = body[1:-1]
        self.procs[name] = (params, body)

    def _call(self, name, args):
        params, body = self.procs[name]
        values = {}
        for k, (pname, default) in enumerate(params):
            values[pname] = args[k] if k < len(args) else (default or ("word", "NULL"))
        body = [values.get(t[1].upper(), t) if t[0] == "var" else t for t in body]
        return self._batch(body)

    def _statement(self, stmt):
        toks = solid(stmt)
        first = upper(toks[0])
        if first in ("EXEC", "EXECUTE") and len(toks) > 1 and toks[1][1] == "(":
            sql = self.conn.execute("SELECT " + to_sqlite(toks[2:group_end(toks, 1)])).fetchone()[0]
            return self._batch(tokenize(sql))
        if first in ("EXEC", "EXECUTE"):
            toks = toks[1:]
            first = upper(toks[0])
        name = toks[0][1].strip('"').upper() if toks[0][0] == "word" else None
        if name in self.procs:
            args = [p[0] if len(p) == 1 else ("raw", to_sqlite(p)) for p in split_top(toks[1:], ",") if p]
            return self._call(name, args)
        if first == "CREATE" and upper(toks[1]) == "TABLE":
            self.conn.execute(translate_create_table(toks))
            return []
        cur = self.conn.execute(to_sqlite(toks))
        if cur.description:
            return [([d[0] for d in cur.description], cur.fetchall())]
        return [(None, max(cur.rowcount, 0))]


# ---------------------------------------------------------------- TDS

DATETIME_TEXT = re.compile(r"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}(:\d{2}(\.\d+)?)?)?$")
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
PACKET = 4096


def b_varchar(s):
    return bytes([len(s)]) + s.encode("utf-16-le")


def us_varchar(s):
    return struct.pack("<H", len(s)) + s.encode("utf-16-le")


def done(status=0, count=0, command=0xC1):
    return b"\xfd" + struct.pack("<HHQ", status, command, count)


def column_kind(values):
    kinds = set()
    for v in values:
        if v is None:
            continue
        if isinstance(v, int):
            kinds.add("int")
        elif isinstance(v, float):
            kinds.add("float")
        elif isinstance(v, str) and DATETIME_TEXT.match(v):
            kinds.add("date")
        else:
            kinds.add("text")
    if not kinds or "text" in kinds or ("date" in kinds and len(kinds) > 1):
        return "text"
    if kinds == {"date"}:
        return "date"
    if "float" in kinds:
        return "float"
    return "int"


def to_text(v):
    if isinstance(v, float) and v.is_integer():
        return str(int(v))
    return str(v)


def encode_result(columns, rows):
    kinds = [column_kind([r[i] for r in rows]) for i in range(len(columns))]
    out = bytearray(b"\x81" + struct.pack("<H", len(columns)))
    for name, kind in zip(columns, kinds):
        out += struct.pack("<IH", 0, 0x0001)
        out += {"int": b"\x26\x04", "float": b"\x6d\x08", "date": b"\x6f\x08"}.get(
            kind, b"\xe7" + struct.pack("<H", 8000) + COLLATION)
        out += b_varchar(name[:128])
    for row in rows:
        out += b"\xd1"
        for v, kind in zip(row, kinds):
            if kind == "text":
                if v is None:
                    out += b"\xff\xff"
                else:
                    data = to_text(v)[:4000].encode("utf-16-le")
                    out += struct.pack("<H", len(data)) + data
            elif v is None:
                out += b"\x00"
            elif kind == "int":
                out += b"\x04" + struct.pack("<i", v)
            elif kind == "float":
                out += b"\x08" + struct.pack("<d", float(v))
            else:
                d = datetime.datetime.fromisoformat(v)
                days = (d.date() - datetime.date(1900, 1, 1)).days
                ticks = round((d.hour * 3600 + d.minute * 60 + d.second + d.microsecond / 1e6) * 300)
                out += b"\x08" + struct.pack("<iI", days, ticks)
    return bytes(out)


def error_token(message):
    body = struct.pack("<iBB", 50000, 1, 16) + us_varchar(message[:2000]) + b_varchar("sqlstandin") + b_varchar("") + struct.pack("<i", 1)
    return b"\xaa" + struct.pack("<H", len(body)) + body


class TdsHandler(socketserver.BaseRequestHandler):
    def read_message(self):
        data, kind = b"", None
        while True:
            header = self._read(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            body = self._read(length - 8)
            if body is None:
                return None, None
            data += body
            if status & 0x01:
                return kind, data

    def _read(self, n):
        buf = b""
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, payload, kind=0x04):
        chunks = [payload[i:i + PACKET - 8] for i in range(0, len(payload), PACKET - 8)] or [b""]
        for n, chunk in enumerate(chunks):
            last = n == len(chunks) - 1
            self.request.sendall(struct.pack(">BBHHBB", kind, 1 if last else 0, len(chunk) + 8, 0, (n + 1) % 256, 0) + chunk)

    def handle(self):
        db = self.server.db
        while True:
            kind, data = self.read_message()
            if kind is None:
                return
            if kind == 0x12:  # PRELOGIN: version, no encryption, no instance, no MARS
                options = [(0, b"\x0f\x00\x07\xd0\x00\x00"), (1, b"\x02"), (2, b"\x00"), (4, b"\x00")]
                offset, head, tail = 5 * len(options) + 1, b"", b""
                for token, value in options:
                    head += struct.pack(">BHH", token, offset + len(tail), len(value))
                    tail += value
                self.send(head + b"\xff" + tail)
            elif kind == 0x10:  # LOGIN7
                env = b"\x01" + b_varchar("Survey") + b_varchar("master")
                size = b"\x04" + b_varchar(str(PACKET)) + b_varchar(str(PACKET))
                coll = b"\x07\x05" + COLLATION + b"\x00"
                ack = b"\x01" + bytes([0x74, 0, 0, 4]) + b_varchar("Microsoft SQL Server") + b"\x0f\x00\x07\xd0"
                self.send(b"".join(b"\xe3" + struct.pack("<H", len(x)) + x for x in (env, coll, size))
                          + b"\xad" + struct.pack("<H", len(ack)) + ack + done())
            elif kind == 0x01:  # SQL batch after its ALL_HEADERS
                skip = struct.unpack("<I", data[:4])[0]
                sql = data[skip:].decode("utf-16-le")
                try:
                    results = db.run(sql)
                    out = b""
                    for n, (columns, rows) in enumerate(results):
                        more = 0x01 if n < len(results) - 1 else 0
                        if columns is None:
                            out += done(0x10 | more, rows, 0xC5)
                        else:
                            out += encode_result(columns, rows) + done(0x10 | more, len(rows))
                    self.send(out or done())
                except Exception as e:  # every failure goes back to the client as an ERROR token
                    self.send(error_token(str(e)) + done(0x02))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main(argv):
    port, path, files = int(argv[1]), argv[2], argv[3:]
    fresh = not os.path.exists(path)
    db = Database(path)
    for f in files:
        db.load(f, procs_only=not fresh)
    server = Server(("127.0.0.1", port), TdsHandler)
    server.db = db
    print("sql stand-in listening on 127.0.0.1:%d" % port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main(sys.argv)
