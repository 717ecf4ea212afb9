#!/usr/bin/env python3
# Stand-in for an outside WFS server (not a real one): answers GetCapabilities and GetFeature
# (WFS 1.0.0/1.1.0/2.0.0, HTTP GET and POST) from an XML data file of the stand-in's format
# (stubs/Oklabi_NET/README.md). Listens on 127.0.0.1 only.
# Start: python3 stubs/wfs/wfs-server.py PORT DATA.xml
import sys, urllib.parse, xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

GML = "http://www.opengis.net/gml/3.2"
WFS = {"2.0.0": "http://www.opengis.net/wfs/2.0"}

def lokal(name):
    return name.split("}")[-1].split(":")[-1]

def lies_daten(datei):
    """Objects (elements with a gml:id) below the root, below Datenbestand or member wrappers, in file order."""
    for ereignis, (prefix, uri) in ET.iterparse(datei, events=["start-ns"]):
        if prefix: ET.register_namespace(prefix, uri)
    objekte = []
    def sammle(e):
        for k in e:
            if k.get("{%s}id" % GML) is not None: objekte.append(k)
            elif lokal(k.tag) in ("Datenbestand", "featureMember", "featureMembers", "member"): sammle(k)
    wurzel = ET.parse(datei).getroot()
    sammle(wurzel)
    return objekte

def arten(objekte):
    """Type name -> namespace, in order of first appearance."""
    a = {}
    for o in objekte: a.setdefault(lokal(o.tag), o.tag[1:].split("}")[0])
    return a

def capabilities(objekte, version):
    ns = WFS.get(version, "http://www.opengis.net/wfs")
    ET.register_namespace("wfs", ns)
    w = ET.Element("{%s}WFS_Capabilities" % ns, version=version)
    liste = ET.SubElement(w, "{%s}FeatureTypeList" % ns)
    for name, uri in arten(objekte).items():
        ft = ET.SubElement(liste, "{%s}FeatureType" % ns)
        ET.SubElement(ft, "{%s}Name" % ns).text = "okstra:" + name
        ET.SubElement(ft, "{%s}Title" % ns).text = name
    return w

def features(objekte, version, typen, anzahl):
    """The objects of the requested types (in the order asked for), at most anzahl (0 = all)."""
    ns = WFS.get(version, "http://www.opengis.net/wfs")
    ET.register_namespace("wfs", ns)
    w = ET.Element("{%s}FeatureCollection" % ns)
    treffer = [o for t in typen for o in objekte if lokal(o.tag) == lokal(t)]
    if anzahl > 0: treffer = treffer[:anzahl]
    w.set("numberReturned", str(len(treffer)))
    for o in treffer: ET.SubElement(w, "{%s}member" % ns).append(o)
    return w

class Dienst(BaseHTTPRequestHandler):
    def antworte(self, code, element):
        text = b'<?xml version="1.0" encoding="UTF-8"?>\n' + ET.tostring(element, encoding="utf-8", xml_declaration=False)
        self.send_response(code)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(text)))
        self.end_headers()
        self.wfile.write(text)

    def fehler(self, text):
        e = ET.Element("ExceptionReport")
        ET.SubElement(e, "ExceptionText").text = text
        self.antworte(400, e)

    def bearbeite(self, anfrage, version, typen, anzahl):
        objekte = lies_daten(self.server.datei)
        if anfrage == "getcapabilities": self.antworte(200, capabilities(objekte, version))
        elif anfrage == "getfeature": self.antworte(200, features(objekte, version, typen, anzahl))
        else: self.fehler("Unbekannte Anfrage: " + anfrage)

    def do_GET(self):
        p = {k.upper(): v[-1] for k, v in urllib.parse.parse_qs(urllib.parse.urlsplit(self.path).query).items()}
        typen = [t for t in (p.get("TYPENAMES") or p.get("TYPENAME") or "").split(",") if t]
        anzahl = p.get("COUNT") or p.get("MAXFEATURES") or "0"
        if not anzahl.isdigit(): return self.fehler("Ungültige Anzahl: " + anzahl)
        self.bearbeite(p.get("REQUEST", "").lower(), p.get("VERSION", "2.0.0"), typen, int(anzahl))

    def do_POST(self):
        try:
            w = ET.fromstring(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        except ET.ParseError as ex:
            return self.fehler("Anfrage ist kein XML: " + str(ex))
        if lokal(w.tag) == "Envelope":  # SOAP: the request is the body's first element
            w = next(iter(next(e for e in w if lokal(e.tag) == "Body")))
        typen = [q.get("typeNames") or q.get("typeName") or "" for q in w if lokal(q.tag) == "Query"]
        anzahl = w.get("count") or w.get("maxFeatures") or "0"
        self.bearbeite(lokal(w.tag).lower(), w.get("version", "2.0.0"), [t for t in typen if t], int(anzahl))

if __name__ == "__main__":
    if len(sys.argv) != 3: sys.exit("Aufruf: wfs-server.py PORT DATEI.xml")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Dienst)
    server.datei = sys.argv[2]
    lies_daten(server.datei)
    print("WFS auf http://127.0.0.1:%d/wfs mit %s" % (server.server_port, server.datei), flush=True)
    server.serve_forever()
