// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oklabi_NET
{
    /// <summary>Writes a data set, or the empty tables of a profile, into a new SQLite file (layout: see
    /// SqliteDatei). The settings bLokaleId and bTextPool are read when writing starts.</summary>
    public partial class SQLAusgabeKonverter : AusgabeKonverter
    {
        internal string Datei;
        DateiAusgabe protokoll;
        Fortschrittswaechter waechter;
        Abbruchsignal abbruch;

        public void SchreibeTabellen(Profil profil)
        {
            bool lokal = Umgebung.GibEinstellung<bool>(eEinstellung.bLokaleId), pool = Umgebung.GibEinstellung<bool>(eEinstellung.bTextPool);
            Version v = profil.GibVersion();
            using (var db = new SqliteDatei(Datei, true, protokoll))
            {
                db.Fuehre("BEGIN");
                db.SchreibeMeta(Meta(v, lokal, pool, profil.GibName()), pool);
                Enumerator arten = profil.GibObjektarten();
                while (arten.MoveNext())
                {
                    var oa = (Objektart)arten.Current;
                    if (!oa.IstInstanzierbar()) continue;
                    var eig = new List<Eigenschaft>();
                    Enumerator e = profil.GibEigenschaften(oa);
                    while (e.MoveNext()) eig.Add((Eigenschaft)e.Current);
                    db.ErzeugeTabelle(oa, eig, lokal, pool);
                }
                db.Fuehre("COMMIT");
            }
        }
        public void SetzeAbbruchsignal(CancelButton abbruchsignal) { abbruch = abbruchsignal; }
        public void SetzeFortschrittswaechter(Fortschrittswaechter fortschrittswaechter) { waechter = fortschrittswaechter; }
        public void SetzeProtokoll(DateiAusgabe protokolldatei) { protokoll = protokolldatei; }
        protected SQLAusgabeKonverter() { }

        Dictionary<string, string> Meta(Version v, bool lokal, bool pool, string profil)
        {
            var m = new Dictionary<string, string>
            {
                { "modell", v.GibFachdatenmodell().GibName() }, { "version", v.GibHauptversion() + "." + v.GibUnterversion() + "." + v.Definition.Wartung },
                { "lokaleid", lokal ? "1" : "0" }, { "textpool", pool ? "1" : "0" }
            };
            if (profil != null) m["profil"] = profil;
            foreach (var x in Metadaten) m[x.Key.ToString()] = x.Value;
            return m;
        }

        public override void Entlade(Datenbestand d)
        {
            bool lokal = Umgebung.GibEinstellung<bool>(eEinstellung.bLokaleId), pool = Umgebung.GibEinstellung<bool>(eEinstellung.bTextPool);
            Profil prof = Profilerkennung ? d.GibProfil() : null;
            List<Fachobjekt> objekte = d.Objekte.Where(f => prof == null || prof.IstZugelassen(f)).ToList();
            var nummern = new Dictionary<Fachobjekt, long>();
            foreach (Fachobjekt f in objekte) nummern[f] = nummern.Count + 1;
            var texte = new Dictionary<string, long>();
            Dictionary<string, string> meta = Meta(d.GibVersion(), lokal, pool, prof == null ? null : prof.GibName());
            FblVersion fbl = d.GibFblVersion() ?? Fbl;
            if (fbl != null) meta["fbl"] = fbl.GibText();
            if (d.GibKoordRefSys() != eKoordRefSys.Unbestimmt) meta["koordrefsys"] = d.GibKoordRefSys().ToString();
            Geometrie mitHoehe = objekte.SelectMany(f => f.Werte.Values).SelectMany(l => l).OfType<Geometrie>().FirstOrDefault(g => g.Hoehe != eKoordRefSys.Unbestimmt);
            if (mitHoehe != null) meta["hoehensystem"] = mitHoehe.Hoehe.ToString();
            using (var db = new SqliteDatei(Datei, true, protokoll))
            {
                db.Fuehre("BEGIN");
                db.SchreibeMeta(meta, pool);
                // One value as stored in its column (or as an element of the JSON array).
                Func<Eigenschaft, object, object> wert = (e, w) =>
                {
                    switch (e.Art)
                    {
                        case Eigenschaft.Wertart.Text:
                            if (!pool) return w;
                            long nr;
                            if (!texte.TryGetValue((string)w, out nr))
                            {
                                texte[(string)w] = nr = texte.Count + 1;
                                db.Fuehre("INSERT INTO oklabi_textpool (nr, text) VALUES (@p0, @p1)", nr, w);
                            }
                            return nr;
                        case Eigenschaft.Wertart.Bool: return (bool)w ? 1 : 0;
                        case Eigenschaft.Wertart.Datum: return ((Datum)w).GibText();
                        case Eigenschaft.Wertart.Binaer: return ((Binaerdaten)w).Daten;
                        case Eigenschaft.Wertart.Relation:
                            var z = (Fachobjekt)w;
                            if (SqliteDatei.IstTabellenwert(e)) return z.Liste("Kennung").FirstOrDefault();
                            return lokal && nummern.ContainsKey(z) ? (object)nummern[z] : z.GmlId;
                        case Eigenschaft.Wertart.Punkt: case Eigenschaft.Wertart.Linie: case Eigenschaft.Wertart.Flaeche:
                            var g = Dimension == 2 ? ((Geometrie)w).Wandle2D() : (Geometrie)w;
                            int epsg = OklabiObjekt.GibEpsgCode(g.Krs);
                            return (epsg != 0 ? "SRID=" + epsg + ";" : "") + g.GibWKT();
                        default: return w;
                    }
                };
                int i = 0;
                foreach (var gruppe in objekte.GroupBy(f => f.GibObjektart()))
                {
                    Objektart oa = gruppe.Key;
                    List<Eigenschaft> eig = oa.Alle.Where(e => prof == null || prof.IstZugelassen(oa, e)).ToList();
                    db.ErzeugeTabelle(oa, eig, lokal, pool);
                    foreach (Fachobjekt f in gruppe)
                    {
                        if (SqliteDatei.IstAbgebrochen(abbruch)) throw Fehler.Neu("Das Entladen in die Datenbank-Datei wurde abgebrochen.");
                        var spalten = new List<string> { "oklabi_id" };
                        var werte = new List<object> { lokal ? (object)nummern[f] : f.GmlId };
                        if (lokal) { spalten.Add("oklabi_gml_id"); werte.Add(f.GmlId); }
                        foreach (Eigenschaft e in eig)
                        {
                            List<object> l = f.Liste(e.GibName());
                            if (l.Count == 0) continue;
                            spalten.Add(SqliteDatei.Name(e.GibName()));
                            werte.Add(e.Max > 1 ? SqliteDatei.Json(l.Select(w => wert(e, w)).ToList()) : wert(e, l[0]));
                        }
                        db.Fuehre("INSERT INTO " + SqliteDatei.Name(oa.GibName()) + " (" + string.Join(", ", spalten)
                            + ") VALUES (" + string.Join(", ", werte.Select((w, k) => "@p" + k)) + ")", werte.ToArray());
                        SqliteDatei.Fortschritt(waechter, ++i, objekte.Count);
                    }
                }
                db.Fuehre("COMMIT");
            }
        }
    }
}
