// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Oklabi_NET
{
    /// <summary>Writes the stand-in's XML format (see the README), ending in the checksum comment.
    /// In WFS format the root is a wfs:FeatureCollection with one wfs:member per object.</summary>
    public partial class XMLAusgabeKonverter : AusgabeKonverter
    {
        const string Wfs = "http://www.opengis.net/wfs/2.0";
        bool wfsFormat;

        public void EntladeWFSFormat(bool aktiv) { wfsFormat = aktiv; }
        public static AusgabeKonverter Erzeuge(DateiAusgabe datei) { return new XMLAusgabeKonverter { Ausgabe = datei }; }
        protected XMLAusgabeKonverter() { }

        internal override void Schreibe(Inhalt inh)
        {
            Version v = inh.Bestand.GibVersion();
            string ns = v.GibFachdatenmodell().GibEigenschaft(eModelleigenschaft.Namensraum, v), gml = XMLMultiEingabeKonverter.Gml;
            var sb = new StringBuilder();
            var xs = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, NewLineChars = "\n", NewLineHandling = NewLineHandling.Entitize };
            using (XmlWriter x = XmlWriter.Create(sb, xs))
            {
                if (wfsFormat)
                {
                    x.WriteStartElement("wfs", "FeatureCollection", Wfs);
                    x.WriteAttributeString("numberMatched", inh.Objekte.Count.ToString());
                    x.WriteAttributeString("numberReturned", inh.Objekte.Count.ToString());
                    x.WriteAttributeString("timeStamp", DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture));
                    x.WriteAttributeString("xmlns", "okstra", null, ns);
                }
                else x.WriteStartElement("okstra", "OKSTRA_Daten", ns);
                x.WriteAttributeString("xmlns", "gml", null, gml);
                x.WriteAttributeString("xmlns", "xlink", null, XMLMultiEingabeKonverter.Xlink);
                FblVersion fbl = FblFuer(inh.Bestand);
                if (fbl != null) x.WriteAttributeString("Fachbedeutungen", fbl.GibText());
                if (inh.Profil != null) x.WriteAttributeString("Profil", inh.Profil.GibName());
                string gen;
                if (Metadaten.TryGetValue(eMetadaten.GENERATOR, out gen)) x.WriteAttributeString("Generator", gen);
                int n = 0;
                bool fremd = Umgebung.GibEinstellung<bool>(eEinstellung.fremdDatenVerpacken);
                foreach (var p in inh.Objekte)
                {
                    if (++n % 100 == 0) { Umgebung.Fortschritt(n, inh.Objekte.Count); if (Umgebung.IstAbgebrochen()) throw new Ausnahme("Das Entladen wurde vom Benutzer abgebrochen.", eMeldTyp.Warnung); }
                    if (wfsFormat) x.WriteStartElement("member", Wfs);
                    x.WriteStartElement(p.Key.GibObjektartname(), ns);
                    x.WriteAttributeString("id", gml, p.Value);
                    foreach (var w in Werte(inh, p.Key))
                        foreach (object o in w.Value)
                        {
                            x.WriteStartElement(w.Key.GibName(), ns);
                            if (o is Fachobjekt z)
                            {
                                var r = Verweis(inh, z);
                                if (r.Key) x.WriteAttributeString("href", XMLMultiEingabeKonverter.Xlink, "#" + r.Value);
                                else x.WriteString(r.Value);
                            }
                            else if (o is Geometrie g) SchreibeGeometrie(x, g);
                            else x.WriteString(Dateiformat.WertText(o));
                            x.WriteEndElement();
                        }
                    // "Fremddaten verpacken": the linked objects of a neighbouring standard (README)
                    if (fremd)
                        foreach (Fremdobjekt fo in p.Key.Fremdobjekte)
                        {
                            x.WriteStartElement("Fremdobjekt");
                            x.WriteAttributeString("Art", fo.Art);
                            foreach (var w in fo.Werte) x.WriteElementString(w.Key, w.Value);
                            x.WriteEndElement();
                        }
                    x.WriteEndElement();
                    if (wfsFormat) x.WriteEndElement();
                }
                x.WriteEndElement();
            }
            string kopf = "<?xml version=\"1.0\" encoding=\"" + DateiAusgabe.Zeichensatz(Ausgabe.GibKodierung()).WebName.ToUpperInvariant() + "\"?>\n";
            Dateiformat.SchreibeMitPruefsumme(Ausgabe, kopf + sb + "\n", "<!-- ", " -->");
        }

        static void SchreibeGeometrie(XmlWriter x, Geometrie g)
        {
            string gml = XMLMultiEingabeKonverter.Gml;
            bool z = g.Punkte.Any(c => !double.IsNaN(c[2]));
            string art = g.Typ == eGeoTyp.Punkt ? "Point" : g.Typ == eGeoTyp.Flaeche ? "Polygon"
                : g.Typ == eGeoTyp.MultiLinie ? "MultiCurve" : "LineString";
            x.WriteStartElement("gml", art, gml);
            string srs = Dateiformat.SrsText(g);
            if (srs.Length > 0) x.WriteAttributeString("srsName", srs);
            x.WriteAttributeString("srsDimension", z ? "3" : "2");
            for (int i = 0; i < g.Teile.Count; i++)
            {
                string liste = Dateiformat.Positionen(g.Teile[i], z);
                if (g.Typ == eGeoTyp.Punkt) { x.WriteElementString("gml", "pos", gml, liste); continue; }
                if (g.Typ == eGeoTyp.Flaeche) { x.WriteStartElement("gml", i == 0 ? "exterior" : "interior", gml); x.WriteStartElement("gml", "LinearRing", gml); }
                if (g.Typ == eGeoTyp.MultiLinie) { x.WriteStartElement("gml", "curveMember", gml); x.WriteStartElement("gml", "LineString", gml); }
                x.WriteElementString("gml", "posList", gml, liste);
                if (g.Typ == eGeoTyp.Flaeche || g.Typ == eGeoTyp.MultiLinie) { x.WriteEndElement(); x.WriteEndElement(); }
            }
            x.WriteEndElement();
        }
    }
}
