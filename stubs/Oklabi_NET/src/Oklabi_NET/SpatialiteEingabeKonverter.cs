// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Oklabi_NET
{
    /// <summary>Reads a data set from an SQLite file written by the SpatiaLite output converter (layout:
    /// see SqliteDatei). Tables of unknown object types, unknown columns and unresolved references are
    /// reported as warnings and skipped.</summary>
    public partial class SpatialiteEingabeKonverter : EingabeKonverter
    {
        string datei;
        Dictionary<string, string> meta;
        DateiAusgabe protokoll;
        Fortschrittswaechter waechter;
        Abbruchsignal abbruch;
        bool profilerkennung;

        /// <summary>The rows of oklabi_meta (read once; empty when the file has no such table).</summary>
        Dictionary<string, string> Meta()
        {
            if (meta != null) return meta;
            using (var db = new SqliteDatei(datei, false, protokoll)) return meta = LiesMeta(db);
        }
        static Dictionary<string, string> LiesMeta(SqliteDatei db)
        {
            var m = new Dictionary<string, string>();
            if (db.Lies("SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'oklabi_meta'").Count > 0)
                foreach (var z in db.Lies("SELECT schluessel, wert FROM oklabi_meta")) m[(string)z["schluessel"]] = z["wert"] as string;
            return m;
        }

        /// <summary>The version named in the file; null when the file names none.</summary>
        internal override Version LiesVersion()
        {
            string modell, v;
            if (!Meta().TryGetValue("modell", out modell) || !Meta().TryGetValue("version", out v)) return null;
            int[] n = v.Split('.').Select(int.Parse).ToArray();
            return Version.Erzeuge(n[0], n[1], n.Length > 2 ? n[2] : 0, Fachmodell.Gib(modell));
        }

        public static SpatialiteEingabeKonverter Erzeuge(string dateiname)
        {
            if (string.IsNullOrWhiteSpace(dateiname)) throw Fehler.Neu("Es wurde kein Dateiname angegeben.");
            return new SpatialiteEingabeKonverter { datei = dateiname };
        }
        public FblVersion GibFblVersion() { string s; return Meta().TryGetValue("fbl", out s) ? FblVersion.Erzeuge(s) : null; }

        public Datenbestand Lade(object filter, Objektartfilter objektartfilter)
        {
            using (var db = new SqliteDatei(datei, false, protokoll))
            {
                meta = LiesMeta(db);
                Version v = LiesVersion();
                if (v == null || v.Def == null) throw Fehler.Neu("Die Datenbank-Datei \"" + datei + "\" enthält keine Daten einer bekannten Fachmodell-Version.");
                Datenbestand d = Datenbestand.Erzeuge(v);
                bool lokal = meta.ContainsKey("lokaleid") && meta["lokaleid"] == "1";
                var texte = new Dictionary<long, string>();
                if (meta.ContainsKey("textpool") && meta["textpool"] == "1")
                    foreach (var z in db.Lies("SELECT nr, text FROM oklabi_textpool")) texte[Convert.ToInt64(z["nr"])] = (string)z["text"];
                eKoordRefSys krs = eKoordRefSys.Unbestimmt, hoehe = eKoordRefSys.Unbestimmt;
                if (meta.ContainsKey("koordrefsys")) Enum.TryParse(meta["koordrefsys"], out krs);
                if (meta.ContainsKey("hoehensystem")) Enum.TryParse(meta["hoehensystem"], out hoehe);

                // First all objects (so that relations find their targets), then their values.
                var zeilen = new List<KeyValuePair<Fachobjekt, Dictionary<string, object>>>();
                var ids = new Dictionary<string, Fachobjekt>();
                foreach (var t in db.Lies("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'oklabi%' ORDER BY rowid"))
                {
                    string name = (string)t["name"];
                    Objektart oa = Objektart.Finde(name, v.Def);
                    if (oa == null || oa.IstAbstrakt())
                    {
                        Fehler.Melde("Tabelle " + name + " ist keine Objektart von " + v.GibText(true) + " und wird übergangen", eMeldTyp.Warnung);
                        continue;
                    }
                    if (objektartfilter != null && !objektartfilter.Passt(oa)) continue;
                    foreach (var z in db.Lies("SELECT * FROM " + SqliteDatei.Name(name)))
                    {
                        string id = AnyType.Text(z["oklabi_id"]);
                        Fachobjekt f = d.FuegeHinzu(oa, lokal ? (string)z["oklabi_gml_id"] : id);
                        ids[id] = f;
                        ids[f.GmlId] = f;
                        zeilen.Add(new KeyValuePair<Fachobjekt, Dictionary<string, object>>(f, z));
                    }
                }
                // One stored value (or JSON element) back into the model's value.
                Func<Eigenschaft, object, object> wert = (e, w) =>
                {
                    switch (e.Art)
                    {
                        case Eigenschaft.Wertart.Text: return texte.Count > 0 ? texte[Convert.ToInt64(w)] : AnyType.Text(w);
                        case Eigenschaft.Wertart.Ganzzahl:
                            long n = Convert.ToInt64(w, CultureInfo.InvariantCulture);
                            return n >= int.MinValue && n <= int.MaxValue ? (object)(int)n : n;
                        case Eigenschaft.Wertart.Real: return Convert.ToDouble(w, CultureInfo.InvariantCulture);
                        case Eigenschaft.Wertart.Bool: return Convert.ToInt64(w) != 0;
                        case Eigenschaft.Wertart.Datum:
                            string s = AnyType.Text(w);
                            return Datum.Aus(DateTime.Parse(s, CultureInfo.InvariantCulture), s.Contains("T"));
                        case Eigenschaft.Wertart.Binaer: return Binaerdaten.Aus(w as byte[] ?? Convert.FromBase64String((string)w));
                        case Eigenschaft.Wertart.Relation:
                            string k = AnyType.Text(w);
                            Fachobjekt z;
                            if (!SqliteDatei.IstTabellenwert(e)) return ids.TryGetValue(k, out z) ? z : null;
                            return d.Objekte.FirstOrDefault(f => f.GibObjektart().IstVon(e.Ziel) && AnyType.Text(f.Liste("Kennung").FirstOrDefault()) == k)
                                ?? e.Ziel.GibEintrag(k);
                        default:
                            string g = AnyType.Text(w);
                            eKoordRefSys gk = eKoordRefSys.Unbestimmt;
                            if (g.StartsWith("SRID="))
                            {
                                int epsg = int.Parse(g.Substring(5, g.IndexOf(';') - 5));
                                gk = OklabiObjekt.GibEpsgCode(krs) == epsg ? krs
                                    : Enum.GetValues(typeof(eKoordRefSys)).Cast<eKoordRefSys>().FirstOrDefault(x => OklabiObjekt.GibEpsgCode(x) == epsg);
                                g = g.Substring(g.IndexOf(';') + 1);
                            }
                            Geometrie geo = Geometrie.Erzeuge(e.GeoTyp, gk, g);
                            geo.SetzeHoehensystem(hoehe);
                            return geo;
                    }
                };
                int i = 0;
                foreach (var fz in zeilen)
                {
                    if (SqliteDatei.IstAbgebrochen(abbruch)) throw Fehler.Neu("Das Laden aus der Datenbank-Datei wurde abgebrochen.");
                    Fachobjekt f = fz.Key;
                    foreach (var s in fz.Value)
                    {
                        if (s.Value == null || s.Key.StartsWith("oklabi_")) continue;
                        Eigenschaft e = f.GibObjektart().Alle.Find(x => x.GibName() == s.Key);
                        string wo = f.GibObjektartname() + "." + s.Key + " (" + f.GmlId + ")";
                        if (e == null) { Fehler.Melde("Spalte " + wo + " ist keine Eigenschaft und wird übergangen", eMeldTyp.Warnung); continue; }
                        try
                        {
                            var l = new List<object>();
                            foreach (object w in e.Max > 1 ? SqliteDatei.AusJson((string)s.Value) : new List<object> { s.Value })
                            {
                                object o = wert(e, w);
                                if (o == null) Fehler.Melde("Verweis " + wo + " auf fehlendes Objekt " + AnyType.Text(w), eMeldTyp.Warnung);
                                else l.Add(o);
                            }
                            f.SetzeListe(e, l);
                        }
                        catch (Exception ex) { Fehler.Melde("Wert " + wo + " nicht lesbar: " + Ausnahme.GibAusnahmeText(ex), eMeldTyp.Warnung); }
                    }
                    SqliteDatei.Fortschritt(waechter, ++i, zeilen.Count);
                }
                string fbl;
                if (meta.TryGetValue("fbl", out fbl)) d.SetzeFbl(Fachbedeutungsliste.Erzeuge(FblVersion.Erzeuge(fbl)));
                string profil;
                if (profilerkennung && meta.TryGetValue("profil", out profil))
                {
                    Enumerator pe = Profil.GibProfile();
                    while (pe.MoveNext()) if (((Profil)pe.Current).GibName() == profil) { d.SetzeProfil((Profil)pe.Current); break; }
                }
                return d;
            }
        }
        public void SetzeAbbruchsignal(CancelButton abbruchsignal) { abbruch = abbruchsignal; }
        public void SetzeFortschrittswaechter(ProgressBar fortschrittswaechter) { waechter = fortschrittswaechter; }
        public void SetzeProfilerkennung(bool aktiv) { profilerkennung = aktiv; }
        public void SetzeProtokoll(DateiAusgabe protokolldatei) { protokoll = protokolldatei; }
        protected SpatialiteEingabeKonverter() { }
    }
}
