#!/usr/bin/env python3
"""Stand-in for the project page that Help > Check for update reads (lib_Web.GetLatestVersion).

It answers every GET with a page whose first release link carries the version given on the
command line. The program reaches it as its HTTP proxy, so no address in the code changes:

    python3 stubs/project_page.py 2.0.0 8080 &
    http_proxy=http://127.0.0.1:8080 MONO_IOMAP=all mono src/bin/Debug/net48/FileSearch.exe
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

sVersion = sys.argv[1]
nPort = int(sys.argv[2]) if len(sys.argv) > 2 else 8080


class ProjectPage(BaseHTTPRequestHandler):
    def do_GET(self):
        sFiles = "http://sourceforge.net/projects/file-search/files/"
        sPage = '<html><body><a href="%sfile-search-v%s.zip/download">Download</a></body></html>' % (sFiles, sVersion)
        baPage = sPage.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(baPage)))
        self.end_headers()
        self.wfile.write(baPage)


HTTPServer(("127.0.0.1", nPort), ProjectPage).serve_forever()
