#!/usr/bin/env python3
"""stubs/userserver/userserver.py - stand-in for the School edition's user server (sign-in service
and content server, the host "QS"/"TL" of the client file), which cannot be had here. Plain HTTP
on 127.0.0.1 (port 80 unless --port), serving what UserManager, ServerInterface and
PurchasedContentManager call:

  POST /usr/checkuser.php          user, password, client -> OK + the user's LocalUsers.txt line
                                   (+ "createlock" when it locked the user), or NG + message
  POST /usr/unlockuser.php         user, client           -> unlocks the user
  POST /usr/logout.php             client_id, login_id    -> unlocks the user
  POST /software/school/qumenv/<client>/LocalSettings.txt -> the client's unit list file
  POST /content_manage/get_purchaced_list.php?sch=&stu=   -> OK, count, "level,unit" lines
  POST /stub/purchase              sch, stu, level, unit  -> records a purchase (tests only)

The answers come from DATA/<client>/users.txt (LocalUsers.txt lines: id,password,name,course,,,
school,grade,expiry,agreement,notice,,,ip,class start,person type) and
DATA/<client>/LocalSettings.txt. Ids are matched without regard to case, as a database would; the
password and the expiry are checked by the program. Purchases are kept in memory and start empty
(unpaid).

With --sftp-root ROOT it also puts the archives the program fetches over SFTP where
stubs/sftp/setup.sh serves them (ROOT/ftpdir/qumenv/<client>/): MasterQumenv_<client>.zip
(Answer/ and Work/ with a project per unit) and, for each user without one, Qumenv_<user>.zip
(the client's LocalSettings.txt).

Usage: python3 userserver.py --data DIR [--port 80] [--sftp-root /srv/melvivex-sftp]
"""
import argparse
import io
import os
import shutil
import sys
import threading
import urllib.parse
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

locks = set()
purchases = {}
guard = threading.Lock()


def read_lines(path):
    if not os.path.exists(path):
        return []
    with open(path, encoding="utf-8-sig") as f:
        return [l.rstrip("\r\n") for l in f if l.strip() and l[0] not in "#/"]


def find_user(data, client, user):
    for line in read_lines(os.path.join(data, client, "users.txt")):
        if line.split(",")[0].lower() == user.lower():
            return line
    return None


def body(lines):
    text = "".join(l + "<br />\n" for l in lines)
    return "<html><head></head><body>\n" + text + "</body></html>\n"


class Handler(BaseHTTPRequestHandler):
    def answer(self, text, status=200):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")   # the program's WebClient must not reuse it
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.do_POST()

    def do_POST(self):
        url = urllib.parse.urlsplit(self.path)
        length = int(self.headers.get("Content-Length") or 0)
        form = dict(urllib.parse.parse_qsl(self.rfile.read(length).decode("utf-8")))
        form.update(urllib.parse.parse_qsl(url.query))
        data = self.server.data
        path = url.path
        if path == "/usr/checkuser.php":
            client, user = form.get("client", ""), form.get("user", "")
            line = find_user(data, client, user)
            if line is None:
                return self.answer(body(["NG", "ユーザーが登録されていません"]))
            key = (client, line.split(",")[0].lower())
            with guard:
                if key in locks:
                    return self.answer(body(["NG", "ほかのパソコンでログインしています"]))
                locks.add(key)
            return self.answer(body(["OK", line, "createlock"]))
        if path in ("/usr/unlockuser.php", "/usr/logout.php"):
            client = form.get("client", form.get("client_id", ""))
            user = form.get("user", form.get("login_id", ""))
            with guard:
                locks.discard((client, user.lower()))
            return self.answer(body(["OK"]))
        parts = path.strip("/").split("/")
        if path.startswith("/software/school/qumenv/") and len(parts) == 5 and parts[4] == "LocalSettings.txt":
            settings = os.path.join(data, parts[3], "LocalSettings.txt")
            if not os.path.exists(settings):
                return self.answer("Not Found", 404)
            with open(settings, encoding="utf-8-sig") as f:
                return self.answer(f.read())
        if path == "/content_manage/get_purchaced_list.php":
            with guard:
                items = sorted(purchases.get((form.get("sch", ""), form.get("stu", "")), set()))
            return self.answer(body(["OK", str(len(items))] + ["%d,%d" % i for i in items]))
        if path == "/stub/purchase":
            with guard:
                purchases.setdefault((form["sch"], form["stu"]), set()).add((int(form["level"]), int(form["unit"])))
            return self.answer(body(["OK"]))
        return self.answer("Not Found", 404)


def sb2_bytes(title):
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w") as z:
        z.writestr("project.json", '{"objName": "Stage", "children": [], "info": {"title": "%s"}}' % title)
    return buf.getvalue()


def seed(data, root):
    for client in sorted(os.listdir(data)):
        settings = os.path.join(data, client, "LocalSettings.txt")
        if not os.path.isfile(settings):
            continue
        folder = os.path.join(root, "ftpdir", "qumenv", client)
        os.makedirs(folder, exist_ok=True)
        master = os.path.join(folder, "MasterQumenv_%s.zip" % client)
        if not os.path.exists(master):
            with zipfile.ZipFile(master, "w") as z:
                for line in read_lines(settings):
                    cols = line.split(",")
                    if len(cols) >= 6:
                        for sub in ("Answer", "Work"):
                            z.writestr("%s/%s" % (sub, cols[4]), sb2_bytes(cols[2]))
        for line in read_lines(os.path.join(data, client, "users.txt")):
            archive = os.path.join(folder, "Qumenv_%s.zip" % line.split(",")[0])
            if not os.path.exists(archive):
                with zipfile.ZipFile(archive, "w") as z:
                    z.write(settings, "LocalSettings.txt")
        for name in [os.path.dirname(folder), folder] + [os.path.join(folder, n) for n in os.listdir(folder)]:
            shutil.chown(name, "sftp-user", "sftp-user")


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--data", required=True)
    parser.add_argument("--port", type=int, default=80)
    parser.add_argument("--sftp-root")
    args = parser.parse_args()
    if args.sftp_root:
        seed(args.data, args.sftp_root)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.data = args.data
    print("user server stand-in on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    sys.exit(main())
