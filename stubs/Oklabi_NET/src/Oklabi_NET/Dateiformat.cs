// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
// Shared parts of the stand-in's XML and CTE readers and writers (formats: see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>An object as read from a file, before it is built into a data set.</summary>
    internal class RohObjekt { internal string Art, Id, Ort; internal readonly List<RohWert> Werte = new List<RohWert>(); }
    /// <summary>A property value as read: Text (value or key), Verweis (gml:id) or Geo (GML geometry).</summary>
    internal class RohWert { internal string Name, Text, Verweis; internal Geometrie Geo; }
    /// <summary>A data set as read: version, metadata and objects.</summary>
    internal class RohBestand { internal Version Version; internal string Fbl, Profil; internal readonly List<RohObjekt> Objekte = new List<RohObjekt>(); }

    partial class Datenbestand { internal void SetzeFblVersion(FblVersion v) { fbl = v; } }

    internal static class Dateiformat
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        internal const string Marke = "PRUEFSUMME ";

        // ---------------------------------------------------------------- checksum

        internal static string Pruefsumme(byte[] b, int laenge)
        {
            using (MD5 md5 = MD5.Create()) return string.Concat(md5.ComputeHash(b, 0, laenge).Select(x => x.ToString("X2")));
        }

        /// <summary>Finds the checksum line (the last non-empty line, holding "PRUEFSUMME hex");
        /// laenge = bytes before it (all when there is none), summe = its hex text or "".</summary>
        internal static void TrennePruefsumme(byte[] b, out int laenge, out string summe)
        {
            laenge = b.Length; summe = "";
            string s = Encoding.ASCII.GetString(b);
            int m = s.LastIndexOf(Marke, StringComparison.Ordinal);
            if (m < 0) return;
            int ende = s.IndexOf('\n', m);
            if (ende >= 0 && s.Substring(ende).Trim().Length > 0) return;
            int anfang = s.LastIndexOf('\n', m) + 1;
            string rest = s.Substring(m + Marke.Length);
            summe = new string(rest.TakeWhile(Uri.IsHexDigit).ToArray());
            laenge = anfang;
        }

        /// <summary>Encodes the text as the output will, appends the checksum line and writes both.</summary>
        internal static void SchreibeMitPruefsumme(DateiAusgabe aus, string text, string vor, string nach)
        {
            aus.Oeffne();
            byte[] b = DateiAusgabe.Zeichensatz(aus.GibKodierung()).GetBytes(text);
            aus.Schreibe(text + vor + Marke + Pruefsumme(b, b.Length) + nach + "\n");
            aus.Schliesse();
        }

        // ---------------------------------------------------------------- versions, reference systems, values

        /// <summary>"2.021" of model m as a Version (unknown ones end in "?").</summary>
        internal static Version VersionAusText(string modell, string text)
        {
            string[] t = (text ?? "").Trim().Split('.');
            int h, u, w = 0;
            if (t.Length < 2 || !int.TryParse(t[0], out h) || !int.TryParse(t[1], out u) || (t.Length > 2 && !int.TryParse(t[2], out w)))
                return Version.Erzeuge(0, 0, 0, Fachmodell.Gib(modell));
            return Version.Erzeuge(h, u, w, Fachmodell.Gib(modell));
        }

        internal static Version VersionAusNamensraum(string ns)
        {
            foreach (VersionsDef d in Schema.Versionen) if (d.Namensraum == ns) return Version.Aus(d);
            int i = (ns ?? "").LastIndexOf('/');
            return VersionAusText("OKSTRA", i >= 0 ? ns.Substring(i + 1) : "");
        }

        /// <summary>"urn:adv:crs:SYSTEM[*HOEHENSYSTEM]" (each the name shown, the first of its line in eKoordRefSys), or "" when the geometry has none.</summary>
        internal static string SrsText(Geometrie g)
        {
            if (Transformierer.IstKeins(g.Krs) && Transformierer.IstKeins(g.Hoehe)) return "";
            Func<eKoordRefSys, string> name = k => Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)k);
            return "urn:adv:crs:" + name(g.Krs) + (!Transformierer.IstKeins(g.Hoehe) ? "*" + name(g.Hoehe) : "");
        }

        /// <summary>Reads "urn:adv:crs:A[*B]", "EPSG:n" or "urn:ogc:def:crs:EPSG::n" into the geometry.</summary>
        internal static void LiesSrs(string s, Geometrie g)
        {
            if (string.IsNullOrWhiteSpace(s)) return;
            s = s.Trim();
            string[] t = (s.StartsWith("urn:adv:crs:") ? s.Substring(12) : s).Split('*');
            g.Krs = Krs(t[0]);
            if (t.Length > 1) g.Hoehe = Krs(t[1]);
        }

        static eKoordRefSys Krs(string s)
        {
            eKoordRefSys k;
            if (Enum.TryParse(s, out k)) return k;
            int i = s.LastIndexOf(':'), code;
            if (i >= 0 && int.TryParse(s.Substring(i + 1), out code))
                foreach (eKoordRefSys e in Enum.GetValues(typeof(eKoordRefSys)))
                    if (code != 0 && OklabiObjekt.GibEpsgCode(e) == code) return e;
            throw Fehler.Neu("unbekanntes Koordinatenreferenzsystem '" + s + "'");
        }

        internal static string Zahl(double d) { return d.ToString("R", inv); }

        /// <summary>A value as text (numbers invariant and exact).</summary>
        internal static string WertText(object o)
        {
            if (o is double d) return Zahl(d);
            if (o is float f) return Zahl(f);
            return AnyType.Text(o);
        }

        /// <summary>The coordinates of a geometry part as "x y [z] x y [z] ...".</summary>
        internal static string Positionen(List<double[]> teil, bool z)
        {
            return string.Join(" ", teil.Select(c => Zahl(c[0]) + " " + Zahl(c[1]) + (z ? " " + Zahl(double.IsNaN(c[2]) ? 0 : c[2]) : "")));
        }

        /// <summary>Converts a value text to what the property stores (a new value of an extensible key
        /// table becomes an entry of the data set d, one per Kennung).</summary>
        static object Wandle(Eigenschaft e, string t, Datenbestand d)
        {
            switch (e.Art)
            {
                case Eigenschaft.Wertart.Text: return t;
                case Eigenschaft.Wertart.Ganzzahl: return int.Parse(t.Trim(), inv);
                case Eigenschaft.Wertart.Real: return double.Parse(t.Trim(), NumberStyles.Float, inv);
                case Eigenschaft.Wertart.Bool:
                    string b = t.Trim().ToLowerInvariant();
                    if (b == "true" || b == "1") return true;
                    if (b == "false" || b == "0") return false;
                    break;
                case Eigenschaft.Wertart.Datum:
                    DateTime dt;
                    if (DateTime.TryParseExact(t.Trim(), new[] { "yyyy-MM-dd", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF" }, inv, DateTimeStyles.None, out dt))
                        return Datum.Aus(dt, t.Contains("T"));
                    break;
                case Eigenschaft.Wertart.Binaer: return EingabeKonverter.Dekodiere(t.Trim());
                case Eigenschaft.Wertart.Relation:
                    Objektart z = e.Ziel;
                    if (z != null && z.IstSchluesseltabelle())
                    {
                        Fachobjekt k = z.GibEintrag(t.Trim()) ?? d.Objekte.FirstOrDefault(f => f.GibObjektart() == z && AnyType.Text(f.Liste("Kennung").FirstOrDefault()) == t.Trim());
                        if (k != null) return k;
                        if (z.IstErweiterbar())
                        {
                            k = d.FuegeHinzu(z);
                            k.Setze("Kennung", AnyType.Erzeuge(Wandle(Eigenschaft.Gib("Kennung", z), t.Trim(), d)));
                            return k;
                        }
                        throw Fehler.Neu("Schlüsseltabelle " + z.GibName() + " hat keinen Eintrag '" + t.Trim() + "'");
                    }
                    throw Fehler.Neu("Relation ohne Verweis");
                default:
                    string s = t.Trim();
                    int i = s.IndexOf(';');
                    Geometrie g = Geometrie.Erzeuge(e.GeoTyp, eKoordRefSys.Unbestimmt, i >= 0 ? s.Substring(i + 1) : s);
                    if (i >= 0) LiesSrs(s.Substring(0, i), g);
                    return g;
            }
            throw Fehler.Neu("'" + t + "' ist kein Wert für " + e.Art);
        }

        // ---------------------------------------------------------------- building a data set from what was read

        /// <summary>Problems found while reading: Schema = content that does not fit the model,
        /// Laden = references that cannot be resolved.</summary>
        internal class Zaehler { internal int Schema, Laden, Profil; }

        internal static void Melde(ref int zaehler, string text)
        {
            zaehler++;
            Fehler.Melde(text, eMeldTyp.Fehler);
        }

        /// <summary>Builds the data set (profile: the one the file names, when profile
        /// recognition is on; objects and properties it does not allow are left out and reported).</summary>
        internal static Datenbestand Baue(RohBestand rb, bool profilerkennung, Zaehler z, string datei)
        {
            Datenbestand d = Datenbestand.Erzeuge(rb.Version);
            if (!string.IsNullOrEmpty(rb.Fbl))
            {
                try { d.SetzeFblVersion(FblVersion.Erzeuge(rb.Fbl)); }
                catch (Exception) { Melde(ref z.Schema, datei + ": ungültige Fachbedeutungsliste '" + rb.Fbl + "'"); }
            }
            Profil profil = null;
            if (profilerkennung && !string.IsNullOrEmpty(rb.Profil))
            {
                Enumerator en = Profil.GibProfile();
                while (en.MoveNext())
                {
                    Profil p = (Profil)en.Current;
                    if (p.GibName() == rb.Profil && p.GibVersion().IstGleich(rb.Version)) profil = p;
                }
                if (profil == null) Fehler.Melde("Es gab Fehler beim Lesen des Profils: Profil '" + rb.Profil + "' für " + rb.Version.GibText(true) + " nicht gefunden", eMeldTyp.Warnung);
                else d.SetzeProfil(profil);
            }
            var nachId = new Dictionary<string, Fachobjekt>();
            var weg = new HashSet<string>();
            var liste = new List<KeyValuePair<RohObjekt, Fachobjekt>>();
            int n = 0;
            foreach (RohObjekt r in rb.Objekte)
            {
                if (++n % 50 == 0) { Umgebung.Fortschritt(n, 2L * rb.Objekte.Count); if (Umgebung.IstAbgebrochen()) throw new Ausnahme("Das Laden wurde vom Benutzer abgebrochen.", eMeldTyp.Warnung); }
                Objektart oa = Objektart.Finde(r.Art, rb.Version.Definition);
                if (oa == null || oa.IstAbstrakt()) { Melde(ref z.Schema, r.Ort + ": Objektart '" + r.Art + "' gibt es in " + rb.Version.GibText(true) + " nicht" + (oa != null ? " als instanziierbare Objektart" : "")); continue; }
                if (profil != null && !profil.IstZugelassen(oa))
                {
                    Melde(ref z.Profil, r.Ort + ": Objektart " + r.Art + " ist im Profil " + profil.GibName() + " nicht zugelassen, das Objekt wird nicht geladen");
                    if (r.Id != null) weg.Add(r.Id);
                    continue;
                }
                if (r.Id != null && nachId.ContainsKey(r.Id)) { Melde(ref z.Schema, r.Ort + ": gml:id '" + r.Id + "' ist doppelt"); continue; }
                Fachobjekt f = d.FuegeHinzu(oa, string.IsNullOrEmpty(r.Id) ? null : r.Id);
                if (r.Id != null) nachId[r.Id] = f;
                liste.Add(new KeyValuePair<RohObjekt, Fachobjekt>(r, f));
            }
            foreach (var paar in liste)
            {
                if (++n % 50 == 0) { Umgebung.Fortschritt(n, 2L * rb.Objekte.Count); if (Umgebung.IstAbgebrochen()) throw new Ausnahme("Das Laden wurde vom Benutzer abgebrochen.", eMeldTyp.Warnung); }
                RohObjekt r = paar.Key; Fachobjekt f = paar.Value; Objektart oa = f.GibObjektart();
                foreach (var gruppe in r.Werte.GroupBy(w => w.Name))
                {
                    Eigenschaft e = oa.Alle.Find(x => x.GibName() == gruppe.Key);
                    if (e == null) { Melde(ref z.Schema, r.Ort + ": Eigenschaft '" + gruppe.Key + "' gibt es bei " + oa.GibName() + " nicht"); continue; }
                    if (profil != null && !profil.IstZugelassen(oa, e))
                    {
                        Melde(ref z.Profil, r.Ort + ": Eigenschaft " + oa.GibName() + "." + e.GibName() + " ist im Profil " + profil.GibName() + " nicht zugelassen und wird nicht geladen");
                        continue;
                    }
                    var werte = new List<object>();
                    foreach (RohWert w in gruppe)
                    {
                        try
                        {
                            if (w.Verweis != null)
                            {
                                Fachobjekt ziel;
                                if (e.Art != Eigenschaft.Wertart.Relation) Melde(ref z.Schema, r.Ort + ": " + e.GibName() + " ist keine Relation");
                                else if (nachId.TryGetValue(w.Verweis, out ziel)) werte.Add(ziel);
                                else if (!weg.Contains(w.Verweis)) Melde(ref z.Laden, r.Ort + ": " + e.GibName() + " verweist auf das fehlende Objekt '" + w.Verweis + "'");
                            }
                            else if (w.Geo != null)
                            {
                                if (e.GeoTyp == eGeoTyp.keine || (e.GeoTyp != w.Geo.Typ && !(e.GeoTyp == eGeoTyp.Linie && w.Geo.Typ == eGeoTyp.MultiLinie)))
                                    Melde(ref z.Schema, r.Ort + ": " + e.GibName() + " erwartet keine Geometrie vom Typ " + w.Geo.Typ);
                                else werte.Add(w.Geo);
                            }
                            else werte.Add(Wandle(e, w.Text ?? "", d));
                        }
                        catch (Exception ex) { Melde(ref z.Schema, r.Ort + ": " + oa.GibName() + "." + e.GibName() + ": " + Ausnahme.GibAusnahmeText(ex)); }
                    }
                    try { f.SetzeListe(e, werte); }
                    catch (Exception ex) { Melde(ref z.Schema, r.Ort + ": " + Ausnahme.GibAusnahmeText(ex)); }
                }
            }
            return d;
        }

        /// <summary>The closing messages the program looks for after a load.</summary>
        internal static void MeldeErgebnis(Zaehler z, string datei)
        {
            if (z.Schema > 0) Fehler.Melde("Es gab Fehler bei der Validierung der Datei " + datei + " (" + z.Schema + " Meldungen)", eMeldTyp.Fehler);
            if (z.Profil > 0) Fehler.Melde("Es gab Fehler bei der Prüfung gegen das Profil (" + z.Profil + " Meldungen)", eMeldTyp.Fehler);
            if (z.Laden > 0) Fehler.Melde("Es gab Fehler beim Laden der Daten aus " + datei + " (" + z.Laden + " Meldungen)", eMeldTyp.Fehler);
        }
    }
}
