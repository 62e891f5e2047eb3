#!/usr/bin/env python3
"""Stand-in for the cloud platform server (which can't be had here): a small HTTP server that answers the
calls the program's cloud client makes, computing each answer from seed.json and from what was posted.

  GET    /api/teachers/<name>/classes           the teacher's classes
  GET    /api/exercises?grade=&semester=&source=&library=&lastId=&count=
                                                 a bank page: `count` exercises after `lastId`, LastId -1 after the last
  GET    /api/exercises/ids                      the ids of the exercises still in the bank
  GET    /api/exercises/<id>/file                an exercise's question file
  POST   /api/exercises                          post an exercise, gives it a cloud id
  PUT    /api/exercises/<id>                     change an exercise (its version goes up)
  DELETE /api/exercises/<id>                     withdraw an exercise
  POST   /api/classrecords                       upload a class record (kept, and appended to uploads.jsonl)
  GET    /api/classrecords                       the uploaded class records
  GET    /api/version                            the latest version
"""
import argparse
import json
import threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from pathlib import Path
from urllib.parse import parse_qs, unquote, urlparse

LOCK = threading.Lock()


class Platform:
    def __init__(self, seed_path, uploads_path):
        seed = json.loads(Path(seed_path).read_text(encoding="utf-8"))
        self.version = seed["latestVersion"]
        self.teachers = {t["Name"]: t["Classes"] for t in seed["teachers"]}
        self.exercises = {e["CloudId"]: e for e in seed["exercises"]}
        self.records = []
        self.uploads_path = Path(uploads_path)

    def page(self, grade, semester, source, library, last_id, count):
        matches = sorted(e["CloudId"] for e in self.exercises.values()
                         if (e["GradeId"], e["SemesterId"], e["SourceId"], e["LibraryId"]) == (grade, semester, source, library)
                         and e["CloudId"] > last_id)
        ids = matches[:count]
        return {"LastId": ids[-1] if len(matches) > count else -1,
                "ExerciseList": [{k: v for k, v in self.exercises[i].items() if k != "File"} for i in ids]}

    def post_exercise(self, body):
        cloud_id = max(self.exercises, default=1000) + 1
        groups = body.get("Groups") or []
        self.exercises[cloud_id] = {
            "CloudId": cloud_id, "Version": 1, "Title": body.get("Title"), "GradeId": body.get("GradeId"),
            "SemesterId": body.get("SemesterId"), "SourceId": body.get("SourceId"), "LibraryId": body.get("LibraryId"),
            "CreatedTime": datetime.now().strftime("%Y-%m-%d %H:%M:%S"),
            "File": {"Title": body.get("Title"), "Groups": groups}}
        return {"CloudId": cloud_id}

    def change_exercise(self, cloud_id, body):
        exercise = self.exercises[cloud_id]
        exercise["Version"] += 1
        if body.get("Title"):
            exercise["Title"] = exercise["File"]["Title"] = body["Title"]
        if body.get("Groups"):
            exercise["File"]["Groups"] = body["Groups"]
        return {"CloudId": cloud_id, "Version": exercise["Version"]}

    def upload(self, body):
        if not body.get("Hash") or not isinstance(body.get("Questions"), list):
            raise ValueError("a class record needs its Hash and Questions")
        self.records = [r for r in self.records if r["Hash"] != body["Hash"]] + [body]
        with self.uploads_path.open("a", encoding="utf-8") as f:
            f.write(json.dumps(body, ensure_ascii=False) + "\n")
        return {"Hash": body["Hash"], "Count": len(self.records)}


class Handler(BaseHTTPRequestHandler):
    platform = None

    def reply(self, status, body):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def route(self, method):
        url = urlparse(self.path)
        parts = [unquote(p) for p in url.path.strip("/").split("/")]
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        length = int(self.headers.get("Content-Length") or 0)
        body = json.loads(self.rfile.read(length) or b"{}") if length else {}
        p = self.platform
        with LOCK:
            try:
                if method == "GET" and parts == ["api", "version"]:
                    return self.reply(200, {"data": {"version": p.version}})
                if method == "GET" and len(parts) == 4 and parts[:2] == ["api", "teachers"] and parts[3] == "classes":
                    if parts[2] not in p.teachers:
                        return self.reply(404, {"Message": "unknown teacher"})
                    return self.reply(200, p.teachers[parts[2]])
                if parts[:2] == ["api", "exercises"]:
                    if method == "GET" and len(parts) == 2:
                        keys = ("grade", "semester", "source", "library", "lastId", "count")
                        return self.reply(200, p.page(*(int(query[k]) for k in keys)))
                    if method == "GET" and parts[2:] == ["ids"]:
                        return self.reply(200, sorted(p.exercises))
                    if method == "POST" and len(parts) == 2:
                        return self.reply(200, p.post_exercise(body))
                    cloud_id = int(parts[2])
                    if cloud_id not in p.exercises:
                        return self.reply(404, {"Message": "no such exercise"})
                    if method == "GET" and parts[3:] == ["file"]:
                        return self.reply(200, p.exercises[cloud_id]["File"])
                    if method == "PUT" and len(parts) == 3:
                        return self.reply(200, p.change_exercise(cloud_id, body))
                    if method == "DELETE" and len(parts) == 3:
                        del p.exercises[cloud_id]
                        return self.reply(200, {"CloudId": cloud_id})
                if parts == ["api", "classrecords"]:
                    if method == "POST":
                        return self.reply(200, p.upload(body))
                    if method == "GET":
                        return self.reply(200, p.records)
                return self.reply(404, {"Message": "not found"})
            except (KeyError, ValueError) as error:
                return self.reply(400, {"Message": str(error)})

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    def do_PUT(self):
        self.route("PUT")

    def do_DELETE(self):
        self.route("DELETE")


if __name__ == "__main__":
    here = Path(__file__).resolve().parent
    parser = argparse.ArgumentParser()
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, default=5080)
    parser.add_argument("--uploads", default="uploads.jsonl")
    args = parser.parse_args()
    Handler.platform = Platform(here / "seed.json", args.uploads)
    ThreadingHTTPServer((args.host, args.port), Handler).serve_forever()
