// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Oklabi_NET
{
    /// <summary>Reads the stand-in's XML format (see the README): the model version is the root's
    /// namespace; objects are elements with a gml:id, directly below the root, below wrapper elements
    /// (featureMember, member) or below "Datenbestand" elements, each of which is a data set of its own.</summary>
    public partial class XMLMultiEingabeKonverter : EingabeKonverter
    {
        internal const string Gml = "http://www.opengis.net/gml/3.2", Xlink = "http://www.w3.org/1999/xlink";
        string schemaLocation;
        int schemafehler;

        public static XMLMultiEingabeKonverter Erzeuge(DateiEingabe datei) { return new XMLMultiEingabeKonverter { Eingabe = datei }; }
        /// <summary>Problems of the content against the model found by the last LadeDaten.</summary>
        public int GibAnzahlSchemafehler() { return schemafehler; }
        /// <summary>The root's attribute Fachbedeutungen; null when the file names none.</summary>
        public FblVersion GibFblVersion()
        {
            string s = Fang(() => Wurzel().GetAttribute("Fachbedeutungen"));
            return s.Length == 0 ? null : FblVersion.Erzeuge(s);
        }
        /// <summary>ausNamensraum is not needed: the version always comes from the namespace.</summary>
        public Version GibVersion(bool ausNamensraum) { return GibVersion(); }
        /// <summary>Every data set of the file (filter, objektartfilter: no filter is applied).</summary>
        public ArrayList LadeDaten(object filter, Objektartfilter objektartfilter)
        {
            var z = new Dateiformat.Zaehler();
            var l = new ArrayList();
            Umgebung.Fortschritt(0, eFortTyp.Neue_Phase_Prozent);
            Fang(() =>
            {
                var doc = new XmlDocument();
                doc.LoadXml(Eingabe.LiesText());
                var bestaende = new List<RohBestand>();
                Sammle(doc.DocumentElement, null, bestaende, z);
                foreach (RohBestand rb in bestaende)
                    if (rb.Version.Def == null) Dateiformat.Melde(ref z.Schema, Eingabe.Beschreibung + ": unbekannte Version " + rb.Version.GibText(true) + ", der Datenbestand wird nicht geladen");
                    else if (rb.Objekte.Count > 0 || bestaende.Count == 1) l.Add(Dateiformat.Baue(rb, Profilerkennung, z, Eingabe.Beschreibung));
                return 0;
            });
            schemafehler = z.Schema;
            Dateiformat.MeldeErgebnis(z, Eingabe.Beschreibung);
            Umgebung.Fortschritt(0, eFortTyp.Ende_Phase);
            return l;
        }
        public void SetzeProfilerkennung(bool aktiv) { Profilerkennung = aktiv; }
        /// <summary>Kept for the file; the stand-in does not validate against an XSD.</summary>
        public void SetzeSchemaLocation(string schemaOrt) { schemaLocation = schemaOrt; }
        protected XMLMultiEingabeKonverter() { }

        XmlElement Wurzel()
        {
            using (XmlReader r = XmlReader.Create(Eingabe.OeffneLeser()))
            {
                r.MoveToContent();
                var doc = new XmlDocument();
                XmlElement w = doc.CreateElement(r.Prefix, r.LocalName, r.NamespaceURI);
                while (r.MoveToNextAttribute()) if (r.NamespaceURI == "") w.SetAttribute(r.LocalName, r.Value);
                return w;
            }
        }

        /// <summary>The root's namespace, or, for a wrapper root (a WFS answer), that of the first object.</summary>
        internal override Version LiesVersion()
        {
            Version v = Dateiformat.VersionAusNamensraum(Wurzel().NamespaceURI);
            if (v.Def != null) return v;
            using (XmlReader r = XmlReader.Create(Eingabe.OeffneLeser()))
                while (r.Read())
                    if (r.NodeType == XmlNodeType.Element && r.GetAttribute("id", Gml) != null && r.NamespaceURI != Gml)
                        return Dateiformat.VersionAusNamensraum(r.NamespaceURI);
            return v;
        }

        internal override IEnumerable<string> LiesObjektartnamen()
        {
            using (XmlReader r = XmlReader.Create(Eingabe.OeffneLeser()))
                while (r.Read())
                    if (r.NodeType == XmlNodeType.Element && r.NamespaceURI != Gml && r.GetAttribute("id", Gml) != null) yield return r.LocalName;
        }

        static string Ort(XmlElement e) { return "<" + e.LocalName + (e.HasAttribute("id", Gml) ? " gml:id=\"" + e.GetAttribute("id", Gml) + "\"" : "") + ">"; }

        /// <summary>Collects the objects below e into rb (a new data set for the root and each Datenbestand element).</summary>
        void Sammle(XmlElement e, RohBestand rb, List<RohBestand> bestaende, Dateiformat.Zaehler z)
        {
            if (rb == null || e.LocalName == "Datenbestand")
            {
                Version v = Dateiformat.VersionAusNamensraum(e.NamespaceURI);
                rb = new RohBestand
                {
                    Version = v.Def != null || bestaende.Count > 0 ? v : GibVersion(),
                    Fbl = e.HasAttribute("Fachbedeutungen") ? e.GetAttribute("Fachbedeutungen") : rb == null ? null : rb.Fbl,
                    Profil = e.HasAttribute("Profil") ? e.GetAttribute("Profil") : rb == null ? null : rb.Profil
                };
                bestaende.Add(rb);
            }
            foreach (XmlElement k in e.ChildNodes.OfType<XmlElement>())
            {
                if (k.LocalName == "Datenbestand") Sammle(k, rb, bestaende, z);
                else if (k.HasAttribute("id", Gml)) rb.Objekte.Add(LiesObjekt(k, z));
                else if (k.LocalName == "featureMember" || k.LocalName == "member" || k.LocalName == "featureMembers") Sammle(k, rb, bestaende, z);
                else if (k.NamespaceURI != Gml) Dateiformat.Melde(ref z.Schema, Ort(k) + ": Element ohne gml:id wird übergangen");
            }
        }

        RohObjekt LiesObjekt(XmlElement e, Dateiformat.Zaehler z)
        {
            var r = new RohObjekt { Art = e.LocalName, Id = e.GetAttribute("id", Gml), Ort = Ort(e) };
            foreach (XmlElement p in e.ChildNodes.OfType<XmlElement>().Where(k => k.LocalName != "Fremdobjekt")) // packed foreign data (README): not read back
            {
                var w = new RohWert { Name = p.LocalName };
                XmlElement geo = p.ChildNodes.OfType<XmlElement>().FirstOrDefault();
                if (p.HasAttribute("href", Xlink))
                {
                    string h = p.GetAttribute("href", Xlink);
                    w.Verweis = h.Substring(h.LastIndexOf('#') + 1);
                }
                else if (geo != null && geo.NamespaceURI == Gml)
                {
                    try { w.Geo = LiesGeometrie(geo); }
                    catch (Exception ex) { Dateiformat.Melde(ref z.Schema, r.Ort + ": " + p.LocalName + ": " + Ausnahme.GibAusnahmeText(ex)); continue; }
                }
                else if (geo != null) { Dateiformat.Melde(ref z.Schema, r.Ort + ": " + p.LocalName + ": eingebettete Objekte werden nicht unterstützt"); continue; }
                else w.Text = p.InnerText;
                r.Werte.Add(w);
            }
            return r;
        }

        /// <summary>gml:Point (pos), LineString (posList or pos), MultiCurve/MultiLineString, Polygon (exterior, interior).</summary>
        static Geometrie LiesGeometrie(XmlElement e)
        {
            eGeoTyp t;
            switch (e.LocalName)
            {
                case "Point": t = eGeoTyp.Punkt; break;
                case "LineString": t = eGeoTyp.Linie; break;
                case "MultiCurve": case "MultiLineString": t = eGeoTyp.MultiLinie; break;
                case "Polygon": t = eGeoTyp.Flaeche; break;
                default: throw Fehler.Neu("Geometrie gml:" + e.LocalName + " wird nicht unterstützt");
            }
            Geometrie g = Geometrie.Neu(t);
            Dateiformat.LiesSrs(e.GetAttribute("srsName"), g);
            int dim0 = e.HasAttribute("srsDimension") ? int.Parse(e.GetAttribute("srsDimension")) : 2;
            var ns = new XmlNamespaceManager(e.OwnerDocument.NameTable);
            ns.AddNamespace("gml", Gml);
            string teile = t == eGeoTyp.Flaeche ? ".//gml:LinearRing" : t == eGeoTyp.MultiLinie ? ".//gml:LineString" : ".";
            foreach (XmlElement teil in e.SelectNodes(teile, ns))
            {
                var l = new List<double[]>();
                foreach (XmlElement pos in teil.SelectNodes("gml:pos|gml:posList", ns))
                {
                    int dim = pos.HasAttribute("srsDimension") ? int.Parse(pos.GetAttribute("srsDimension")) : pos.LocalName == "pos" ? 0 : dim0;
                    double[] z = pos.InnerText.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    if (dim == 0) dim = z.Length;
                    if (dim < 2 || dim > 3 || z.Length % dim != 0) throw Fehler.Neu("Koordinatenanzahl passt nicht zur Dimension " + dim);
                    for (int i = 0; i < z.Length; i += dim) l.Add(new[] { z[i], z[i + 1], dim == 3 ? z[i + 2] : double.NaN });
                }
                if (l.Count > 0) g.Teile.Add(l);
            }
            return g;
        }
    }
}
