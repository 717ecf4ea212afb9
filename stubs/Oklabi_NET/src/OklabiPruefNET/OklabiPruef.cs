// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Security;
using Oklabi_NET;

namespace OklabiPruefNET
{
    /// <summary>Checks a data set against its schema, its profile and a code list, and draws data sets as SVG.
    /// Findings go through Umgebung.Melde (every registered Protokollant and listener) and into the given
    /// DateiProtokollant, one line each: "&lt;Objektart&gt; &lt;gml:id&gt;: &lt;finding&gt;".</summary>
    public partial class OklabiPruef
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>Draws the points, lines and areas of one data set into the SVG file svgDatei.</summary>
        public static void ErzeugeSVG(Datenbestand datenbestand, Fachbedeutungsliste fachbedeutungsliste, string svgDatei, DateiProtokollant protokollant, ProgressBar fortschritt, bool einfach, string csvDatei)
        {
            ErzeugeSVG(new ArrayList { datenbestand }, fachbedeutungsliste, svgDatei, protokollant, fortschritt, einfach, csvDatei);
        }

        /// <summary>Draws several data sets (one group and colour each) into the SVG file svgDatei, y axis upwards.
        /// einfach: plain drawing without titles; csvDatei: also writes every position into this CSV file.</summary>
        public static void ErzeugeSVG(ArrayList datenbestaende, Fachbedeutungsliste fachbedeutungsliste, string svgDatei, DateiProtokollant protokollant, ProgressBar fortschritt, bool einfach, string csvDatei)
        {
            var bestaende = (datenbestaende ?? new ArrayList()).OfType<Datenbestand>().ToList();
            if (bestaende.Count == 0) throw Fehler.Neu("Es wurde kein Datenbestand für die Grafik angegeben.");
            if (string.IsNullOrWhiteSpace(svgDatei)) throw Fehler.Neu("Es wurde keine SVG-Datei angegeben.");
            var formen = new List<List<Form>>();
            int n = 0, gesamt = bestaende.Sum(b => b.GibAnzahl());
            Umgebung.Fortschritt(0, eFortTyp.Neue_Phase_Prozent);
            foreach (Datenbestand b in bestaende)
            {
                var l = new List<Form>();
                HashSet<Fachobjekt> stuetzpunkte = Stuetzpunkte(b);
                foreach (Fachobjekt f in b.Objekte)
                {
                    if (Umgebung.IstAbgebrochen()) throw Fehler.Neu("Grafische Aufbereitung abgebrochen");
                    Formen(f, stuetzpunkte, einfach ? null : fachbedeutungsliste, l);
                    Umgebung.Fortschritt(++n, gesamt);
                }
                formen.Add(l);
            }
            var alle = formen.SelectMany(l => l).SelectMany(s => s.Teile).SelectMany(t => t).ToList();
            double x0 = alle.Count > 0 ? alle.Min(c => c[0]) : 0, x1 = alle.Count > 0 ? alle.Max(c => c[0]) : 1;
            double y0 = alle.Count > 0 ? alle.Min(c => c[1]) : 0, y1 = alle.Count > 0 ? alle.Max(c => c[1]) : 1;
            double rand = Math.Max(Math.Max(x1 - x0, y1 - y0), 1) * 0.05, r = rand / 5;
            string[] farben = { "#c00000", "#0050c0", "#008000", "#c07000", "#800080" };
            var svg = new StringBuilder();
            svg.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            svg.AppendLine("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"800\" height=\"800\" preserveAspectRatio=\"xMidYMid meet\" viewBox=\""
                + Z(x0 - rand) + " " + Z(-y1 - rand) + " " + Z(x1 - x0 + 2 * rand) + " " + Z(y1 - y0 + 2 * rand) + "\">");
            for (int i = 0; i < formen.Count; i++)
            {
                string farbe = farben[i % farben.Length];
                svg.AppendLine("<g id=\"bestand" + (i + 1) + "\" transform=\"scale(1,-1)\" stroke=\"" + farbe + "\" stroke-width=\"" + Z(r / 2) + "\" fill=\"none\">");
                foreach (Form s in formen[i])
                {
                    string titel = s.Titel == null ? "" : "<title>" + SecurityElement.Escape(s.Titel) + "</title>";
                    if (s.Typ == eGeoTyp.Punkt)
                        svg.AppendLine("<circle cx=\"" + Z(s.Teile[0][0][0]) + "\" cy=\"" + Z(s.Teile[0][0][1]) + "\" r=\"" + Z(r) + "\" fill=\"" + farbe + "\">" + titel + "</circle>");
                    else if (s.Typ == eGeoTyp.Flaeche)
                        svg.AppendLine("<path d=\"" + string.Join(" ", s.Teile.Select(t => "M" + string.Join(" L", t.Select(P)) + " Z")) + "\" fill=\"" + farbe + "\" fill-opacity=\"0.3\" fill-rule=\"evenodd\">" + titel + "</path>");
                    else
                        foreach (var t in s.Teile) svg.AppendLine("<polyline points=\"" + string.Join(" ", t.Select(P)) + "\">" + titel + "</polyline>");
                }
                svg.AppendLine("</g>");
            }
            svg.AppendLine("</svg>");
            File.WriteAllText(Umgebung.Pfad(svgDatei), svg.ToString(), new UTF8Encoding(false));
            if (!string.IsNullOrEmpty(csvDatei)) SchreibePunkte(bestaende, csvDatei);
            Umgebung.Fortschritt(0, eFortTyp.Ende_Phase);
            var gezaehlt = formen.SelectMany(l => l).ToList();
            Melde(protokollant, "Grafik " + svgDatei + ": " + gezaehlt.Count(s => s.Typ == eGeoTyp.Punkt) + " Punkte, " + gezaehlt.Count(s => s.Typ == eGeoTyp.Linie)
                + " Linien, " + gezaehlt.Count(s => s.Typ == eGeoTyp.Flaeche) + " Flächen", eMeldTyp.Info);
        }

        /// <summary>Checks every object of datenbestand: mandatory properties (cardinality from the profile, else the schema),
        /// value types, key-table values (setting schluesseltabellenPruefen), relations to objects missing from datenbestand,
        /// object types and properties the data set's profile does not allow, and, unless ohnePruefung ("ohne Prüfung"),
        /// the fachliche_Bedeutung against the code list fachbedeutungsliste: einfachePruefung ("einfache Prüfung") asks only that the key
        /// exists, otherwise it must also fit the object's geometry type. csvDatei: writes every position as CSV.</summary>
        public static void Pruefe(Datenbestand datenbestand, Fachbedeutungsliste fachbedeutungsliste, DateiProtokollant protokollant, Fortschrittswaechter fortschritt, bool einfachePruefung, bool ohnePruefung, string csvDatei)
        {
            if (datenbestand == null) throw Fehler.Neu("Es wurde kein Datenbestand zur Prüfung angegeben.");
            Profil profil = datenbestand.GibProfil();
            bool schluessel = Umgebung.GibEinstellung<bool>(eEinstellung.schluesseltabellenPruefen);
            eBundesland land;
            if (fachbedeutungsliste == null || !Enum.TryParse(fachbedeutungsliste.GibFblVersion().GibBundesland(), out land)) land = eBundesland.alle;
            int befunde = 0, n = 0;
            // protokollant joins the registered Protokollanten for the run; Umgebung.Melde hands each message to each one once.
            Protokollant vorher = protokollant != null ? Umgebung.Registriere(protokollant, eProtokollTyp.Datei) : null;
            try
            {
                if (fortschritt != null) fortschritt.Melde(0, eFortTyp.Neue_Phase_Prozent);
                foreach (Fachobjekt f in datenbestand.Objekte.ToList())
                {
                    if (Umgebung.IstAbgebrochen()) throw Fehler.Neu("Prüfung abgebrochen");
                    if (fortschritt != null) fortschritt.Melde(100 * n++ / Math.Max(1, datenbestand.Objekte.Count), eFortTyp.Neue_Phase_Einheit);
                    Objektart oa = f.GibObjektart();
                    if (oa == null || oa.IstSchluesseltabelle()) continue; // key-table entries are checked where they are used
                    Action<string> befund = t => { befunde++; Melde(null, oa.GibName() + " " + f.GmlId + ": " + t, eMeldTyp.Fehler); };
                    bool artErlaubt = profil == null || profil.IstZugelassen(oa);
                    if (!artErlaubt) befund("Objektart ist im Profil " + profil.GibName() + " nicht zugelassen");
                    foreach (Eigenschaft e in oa.GibEigenschaften(true))
                    {
                        string name = e.GibName();
                        List<object> werte = f.Werte.ContainsKey(name) ? f.Werte[name] : new List<object>();
                        bool erlaubt = profil == null || !artErlaubt || profil.IstZugelassen(oa, e);
                        if (!erlaubt)
                        {
                            if (werte.Count > 0) befund("Eigenschaft " + name + " ist im Profil " + profil.GibName() + " nicht zugelassen");
                            continue;
                        }
                        int min = profil != null && artErlaubt ? Convert.ToInt32(profil.GibKardinalitaet(e)[0]) : e.Min;
                        if (werte.Count < min) befund("Pflichtangabe " + name + " fehlt (" + werte.Count + " von mindestens " + min + " Werten)");
                        foreach (object w in werte)
                        {
                            string falsch = Typfehler(e, w);
                            if (falsch != null) { befund("Wert '" + AnyType.Text(w) + "' von " + name + " hat den falschen Typ (" + falsch + ")"); continue; }
                            Fachobjekt z = w as Fachobjekt;
                            Objektart zo = z == null ? null : z.GibObjektart();
                            if (z == null) continue;
                            if (zo != null && zo.IstSchluesseltabelle())
                            {
                                if (!schluessel) continue;
                                string k = AnyType.Text(z.Gib("Kennung").Gib<object>());
                                if (zo.GibEintrag(k) == null && !zo.IstErweiterbar())
                                    befund("Wert '" + k + "' von " + name + " fehlt in der Schlüsseltabelle " + zo.GibName());
                                else if (profil != null && artErlaubt && profil.GibEintrag(zo, k) == null)
                                    befund("Wert '" + k + "' von " + name + " ist im Profil " + profil.GibName() + " nicht zugelassen");
                            }
                            else if (zo == null || z.GibDatenbestand() != datenbestand || z.IstReferenz())
                                befund("Relation " + name + " verweist auf das fehlende Objekt " + z.GmlId);
                        }
                    }
                    if (fachbedeutungsliste != null && !ohnePruefung)
                        foreach (object w in f.Liste("fachliche_Bedeutung"))
                        {
                            string k = AnyType.Text(w);
                            eGeoTyp g = Geometrietyp(f);
                            bool irgendeine = new[] { eGeoTyp.Punkt, eGeoTyp.Linie, eGeoTyp.Flaeche }.Any(t => fachbedeutungsliste.GibText(k, t, land).Length > 0);
                            if (!irgendeine) befund("Fachbedeutung '" + k + "' fehlt in der Liste " + fachbedeutungsliste.GibFblVersion().GibText());
                            else if (!einfachePruefung && fachbedeutungsliste.GibText(k, g, land).Length == 0) befund("Fachbedeutung '" + k + "' passt nicht zur Geometrie " + Name(g));
                        }
                }
                if (!string.IsNullOrEmpty(csvDatei)) SchreibePunkte(new List<Datenbestand> { datenbestand }, csvDatei);
                Melde(null, "Prüfung von " + datenbestand.Objekte.Count + " Objekten" + (profil != null ? " mit Profil " + profil.GibName() : "")
                    + " beendet: " + befunde + " Befunde", eMeldTyp.Info);
            }
            finally
            {
                if (protokollant != null) Umgebung.Registriere(vorher, eProtokollTyp.Datei);
                if (fortschritt != null) fortschritt.Melde(100, eFortTyp.Ende_Phase);
            }
        }

        /// <summary>A message to every registered Protokollant, and to p, if it is not registered.</summary>
        static void Melde(Protokollant p, string text, eMeldTyp typ)
        {
            Protokollant vorher = p != null ? Umgebung.Registriere(p, eProtokollTyp.Datei) : null;
            try { Umgebung.Melde(-1, text, typ, eProtokollTyp.Daten); }
            finally { if (p != null) Umgebung.Registriere(vorher, eProtokollTyp.Datei); }
        }

        /// <summary>Why w does not fit e's value type, or null if it does.</summary>
        static string Typfehler(Eigenschaft e, object w)
        {
            try { e.Pruefe(w); }
            catch (Exception ex) { return ex.Message; }
            Geometrie g = w as Geometrie;
            if (g != null && g.Typ != e.GeoTyp && !(g.Typ == eGeoTyp.MultiLinie && e.GeoTyp == eGeoTyp.Linie))
                return Name(g.Typ) + " statt " + Name(e.GeoTyp);
            return null;
        }

        /// <summary>The geometry the object carries: its own, else the one it is drawn by (dargestellt_von_*, Flaechengeometrie).</summary>
        static eGeoTyp Geometrietyp(Fachobjekt f)
        {
            foreach (var w in f.Werte) foreach (object o in w.Value) if (o is Geometrie g) return g.Typ == eGeoTyp.MultiLinie ? eGeoTyp.Linie : g.Typ;
            if (f.Liste("Flaechengeometrie").Count > 0 || f.Liste("dargestellt_von_Flaeche").Count > 0) return eGeoTyp.Flaeche;
            if (f.Liste("dargestellt_von_Linie").Count > 0) return eGeoTyp.Linie;
            if (f.Liste("dargestellt_von_Punkt").Count > 0) return eGeoTyp.Punkt;
            eFbGeoTyp s = f.GibObjektart().GibSymbolart();
            return s == eFbGeoTyp.Flaeche ? eGeoTyp.Flaeche : s == eFbGeoTyp.Linie ? eGeoTyp.Linie : eGeoTyp.Punkt;
        }

        /// <summary>A shape to draw: type, parts of (x, y) positions, title.</summary>
        class Form { internal eGeoTyp Typ; internal List<List<double[]>> Teile; internal string Titel; }

        /// <summary>The shapes of an object: its geometry values, and for the explicit geometry model the
        /// Flaechenelement (rings of lines), the Linie not bounding an area, the Punkt not a vertex of a line.</summary>
        static void Formen(Fachobjekt f, HashSet<Fachobjekt> stuetzpunkte, Fachbedeutungsliste fbl, List<Form> l)
        {
            string titel = f.GibObjektartname() + " " + f.GmlId;
            string fb = AnyType.Text(f.Liste("fachliche_Bedeutung").FirstOrDefault());
            Action<eGeoTyp, List<List<double[]>>> neu = (t, teile) =>
            {
                teile.RemoveAll(x => x.Count == 0);
                if (teile.Count == 0) return;
                string text = fbl != null && fb.Length > 0 ? fbl.GibText(fb, t, eBundesland.alle) : "";
                l.Add(new Form { Typ = t, Teile = teile, Titel = fbl == null ? null : titel + (text.Length > 0 ? " (" + text + ")" : "") });
            };
            foreach (var w in f.Werte)
                foreach (object o in w.Value)
                    if (o is Geometrie g) neu(g.Typ == eGeoTyp.MultiLinie ? eGeoTyp.Linie : g.Typ, g.Teile.Select(t => t.ToList()).ToList());
            switch (f.GibObjektartname())
            {
                case "Punkt": if (!stuetzpunkte.Contains(f)) neu(eGeoTyp.Punkt, new List<List<double[]>> { Lage(f) }); break;
                case "Linie": if (f.Liste("beschreibt_Linien_auf_Flelem").Count == 0) neu(eGeoTyp.Linie, new List<List<double[]>> { Verlauf(f) }); break;
                case "Flaechenelement":
                    neu(eGeoTyp.Flaeche, f.Liste("beschrieben_durch_Linien").OfType<Fachobjekt>()
                        .Select(lf => lf.Liste("hat_Linie").OfType<Fachobjekt>().SelectMany(Verlauf).ToList()).ToList());
                    break;
            }
        }

        /// <summary>Punkt objects used as vertices of line elements.</summary>
        static HashSet<Fachobjekt> Stuetzpunkte(Datenbestand b)
        {
            var s = new HashSet<Fachobjekt>();
            foreach (Fachobjekt f in b.Objekte)
                foreach (string n in new[] { "beginnt_bei_Punkt", "endet_bei_Punkt", "hat_Zwischenpunkt" })
                    foreach (Fachobjekt p in f.Liste(n).OfType<Fachobjekt>()) s.Add(p);
            return s;
        }

        /// <summary>Position of a Punkt object (hat_Lage → direct_position.Koordinate); empty if it has none.</summary>
        static List<double[]> Lage(Fachobjekt punkt)
        {
            Fachobjekt dp = punkt == null ? null : punkt.Liste("hat_Lage").FirstOrDefault() as Fachobjekt;
            List<object> k = dp == null ? new List<object>() : dp.Liste("Koordinate");
            return k.Count < 2 ? new List<double[]>() : new List<double[]> { new[] { AnyType.Wandle<double>(k[0]), AnyType.Wandle<double>(k[1]) } };
        }

        /// <summary>Positions of a Linie object along its line elements, shared vertices once.</summary>
        static List<double[]> Verlauf(Fachobjekt linie)
        {
            var l = new List<double[]>();
            foreach (Fachobjekt el in linie.Liste("besteht_aus_Linienelementen").OfType<Fachobjekt>())
                foreach (string n in new[] { "beginnt_bei_Punkt", "hat_Zwischenpunkt", "endet_bei_Punkt" })
                    foreach (double[] c in Lage(el.Liste(n).FirstOrDefault() as Fachobjekt))
                        if (l.Count == 0 || l[l.Count - 1][0] != c[0] || l[l.Count - 1][1] != c[1]) l.Add(c);
            return l;
        }

        /// <summary>Writes "gml_id;Objektart;Eigenschaft;x;y;z" for every position of every geometry value.</summary>
        static void SchreibePunkte(IEnumerable<Datenbestand> bestaende, string datei)
        {
            var s = new StringBuilder("gml_id;Objektart;Eigenschaft;x;y;z\n");
            foreach (Datenbestand b in bestaende)
                foreach (Fachobjekt f in b.Objekte)
                    foreach (var w in f.Werte)
                        foreach (Geometrie g in w.Value.OfType<Geometrie>())
                            foreach (double[] c in g.Punkte)
                                s.Append(f.GmlId + ";" + f.GibObjektartname() + ";" + w.Key + ";" + Z(c[0]) + ";" + Z(c[1]) + ";" + (double.IsNaN(c[2]) ? "" : Z(c[2])) + "\n");
            File.WriteAllText(Umgebung.Pfad(datei), s.ToString(), new UTF8Encoding(false));
        }

        /// <summary>The geometry kind's plain name (the enum's spellings share numbers).</summary>
        static string Name(eGeoTyp t) { return t == eGeoTyp.Punkt ? "Punkt" : t == eGeoTyp.Linie ? "Linie" : t == eGeoTyp.MultiLinie ? "MultiLinie" : t == eGeoTyp.Flaeche ? "Flaeche" : t.ToString(); }

        static string Z(double d) { return d.ToString("R", inv); }
        static string P(double[] c) { return Z(c[0]) + "," + Z(c[1]); }
    }
}
