#!/usr/bin/env python3
# Sostituto del server dei biglietti: l'applicazione web del controllo accessi sull'host dei biglietti.
# Senza stato, su 127.0.0.1 porta 80; risponde alle pagine che UrlBuilder compone. Se la porta è già
# servita esce subito.
import html
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit


class ControlloAccessi(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)

        def value(name):
            return query.get(name, [""])[0]

        varco = "varco %s, controllo %s" % (value("ConfigGateCode"), value("ConfigCheckType"))
        if url.path == "/ca/login_mobile.aspx":
            # Come dopo l'accesso dell'operatore: si passa alla scelta del varco.
            self.send_response(302)
            self.send_header("Location", "/ca/index_mobile.aspx?%s&Action=SelectLocation" % url.query)
            self.end_headers()
            return
        if url.path == "/ca/index_mobile.aspx" and value("Action") == "SelectLocation":
            text = "Scelta varco: operatore %s, %s" % (value("ConfigLoginName"), varco)
        elif url.path == "/ca/index_mobile.aspx" and value("Action") == "Execute":
            text = "Biglietto %s in %s: %s" % (value("Data"), value("Mode"), varco)
        else:
            self.send_error(404)
            return
        page = ("<html><body>%s</body></html>" % html.escape(text)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(page)))
        self.end_headers()
        self.wfile.write(page)


if __name__ == "__main__":
    try:
        server = HTTPServer(("127.0.0.1", 80), ControlloAccessi)
    except OSError:
        raise SystemExit(0)
    server.serve_forever()
