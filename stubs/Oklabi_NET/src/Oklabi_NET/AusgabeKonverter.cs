// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oklabi_NET
{
    /// <summary>Base of the output converters. Entlade puts the objects in the order of the sort
    /// setting, applies the data set's profile when profile recognition is on (objects and properties
    /// it does not allow are left out and reported), gives new gml:ids when normalising (written to
    /// the concordance file, if one is set) and hands the result to the format's writer.</summary>
    public partial class AusgabeKonverter
    {
        internal DateiAusgabe Ausgabe;
        internal eSort Sortierung = eSort.OHNE_SORTIERUNG;
        internal bool Profilerkennung;
        internal int Dimension = -1;
        internal FblVersion Fbl;
        internal readonly Dictionary<eMetadaten, string> Metadaten = new Dictionary<eMetadaten, string>();
        DateiAusgabe konkordanz;
        string trenner = ";", anfuehrung = "\"", kommentar = "#";

        /// <summary>What the writer gets: the objects in order with their gml:id in the file.</summary>
        internal class Inhalt
        {
            internal Datenbestand Bestand;
            internal Profil Profil;
            internal readonly List<KeyValuePair<Fachobjekt, string>> Objekte = new List<KeyValuePair<Fachobjekt, string>>();
            internal readonly Dictionary<Fachobjekt, string> Id = new Dictionary<Fachobjekt, string>();
            internal readonly SortedDictionary<string, int> Weggelassen = new SortedDictionary<string, int>();
            internal void Zaehle(string s) { Weggelassen[s] = Weggelassen.ContainsKey(s) ? Weggelassen[s] + 1 : 1; }
        }

        public virtual void Entlade(Datenbestand bestand)
        {
            if (bestand == null) throw new Ausnahme("Es ist kein Datenbestand zum Entladen angegeben.", eMeldTyp.Fehler);
            Umgebung.Fortschritt(0, eFortTyp.Neue_Phase_Prozent);
            var inh = new Inhalt { Bestand = bestand, Profil = Profilerkennung ? bestand.GibProfil() : null };
            var liste = new List<Fachobjekt>();
            foreach (Fachobjekt f in bestand.Objekte)
                if (inh.Profil == null || inh.Profil.IstZugelassen(f)) liste.Add(f);
                else inh.Zaehle("Objektart " + f.GibObjektartname() + " ist im Profil " + inh.Profil.GibName() + " nicht zugelassen");
            Func<Fachobjekt, int> nummer = f => f.Gib("Oklabinummer").Gib<int>();
            if (Sortierung == eSort.ERZSORTIERUNG_CHRONOLOGISCH) liste = liste.OrderBy(nummer).ToList();
            else if (Sortierung == eSort.ERZSORTIERUNG_GMLID) liste = liste.OrderBy(f => f.GmlId, StringComparer.Ordinal).ToList();
            else if (Sortierung == eSort.NORMIERUNG)
                liste = liste.OrderBy(f => f.GibObjektartname(), StringComparer.Ordinal).ThenBy(f => f.Gib("Fachkennung").GibText(), StringComparer.Ordinal)
                    .ThenBy(f => string.Join("|", f.GibObjektart().Alle.Where(e => e.Art != Eigenschaft.Wertart.Relation)
                        .SelectMany(e => f.Liste(e.GibName()).Select(Dateiformat.WertText))), StringComparer.Ordinal)
                    .ThenBy(f => f.GmlId, StringComparer.Ordinal).ToList();
            int n = 0;
            foreach (Fachobjekt f in liste)
            {
                string id = Sortierung == eSort.NORMIERUNG ? "ID_" + (++n).ToString("D8") : f.GmlId;
                inh.Objekte.Add(new KeyValuePair<Fachobjekt, string>(f, id));
                inh.Id[f] = id;
            }
            if (konkordanz != null)
            {
                konkordanz.SchreibeZeile(kommentar + " Konkordanz der gml:ids zu " + Ausgabe.GibBeschreibung());
                konkordanz.SchreibeZeile(kommentar + " Objektart" + trenner + "gml:id im Datenbestand" + trenner + "gml:id in der Datei");
                foreach (var p in inh.Objekte)
                    konkordanz.SchreibeZeile(string.Join(trenner, new[] { p.Key.GibObjektartname(), p.Key.GmlId, p.Value }.Select(s => anfuehrung + s + anfuehrung)));
                konkordanz.Leere();
            }
            Schreibe(inh);
            foreach (var w in inh.Weggelassen)
                Fehler.Melde(Ausgabe.GibBeschreibung() + ": " + w.Key + ", nicht ausgegeben (" + w.Value + "x)", eMeldTyp.Warnung);
            Umgebung.Fortschritt(0, eFortTyp.Ende_Phase);
        }
        /// <summary>Whether the file is written gzip-compressed.</summary>
        public void Komprimiere(bool komprimiert) { if (Ausgabe != null) Ausgabe.Komprimiert = komprimiert; }
        /// <summary>2: coordinates without height; 3: with height (a missing one gets the setting geometriehoeheVorgabeExport).</summary>
        public void SetzeDimension(int dimension) { Dimension = dimension; }
        /// <summary>FB version written into the file; without it the data set's own.</summary>
        public void SetzeFblVersion(FblVersion fblVersion) { Fbl = fblVersion; }
        /// <summary>Writes "type;old gml:id;new gml:id" lines (trennzeichen separator, anfuehrungszeichen quote, kommentarzeichen comment mark) to datei.</summary>
        public void SetzeKonkordanz(DateiAusgabe datei, string trennzeichen, string anfuehrungszeichen, string kommentarzeichen) { konkordanz = datei; trenner = trennzeichen ?? ";"; anfuehrung = anfuehrungszeichen ?? ""; kommentar = kommentarzeichen ?? "#"; }
        public void SetzeMetadaten(eMetadaten metadatum, string wert) { Metadaten[metadatum] = wert; }
        public void SetzeProfilerkennung(bool aktiv) { Profilerkennung = aktiv; }
        public void SetzeSortierung(eSort sortierung) { Sortierung = sortierung; }
        /// <summary>Nothing stays open after Entlade.</summary>
        public virtual void Vernichte() { }
        protected AusgabeKonverter() { }

        // ---- for the format writers

        internal virtual void Schreibe(Inhalt inh) { throw new NotImplementedException(); }

        internal FblVersion FblFuer(Datenbestand d) { return Fbl ?? d.GibFblVersion(); }

        /// <summary>The values to write per property, in schema order: (property, values). Relations
        /// to objects not written are left out and counted; key-table entries not written stay as their Kennung text.</summary>
        internal IEnumerable<KeyValuePair<Eigenschaft, List<object>>> Werte(Inhalt inh, Fachobjekt f)
        {
            foreach (Eigenschaft e in f.GibObjektart().Alle)
            {
                List<object> l = f.Liste(e.GibName());
                if (l.Count == 0) continue;
                if (inh.Profil != null && !inh.Profil.IstZugelassen(f.GibObjektart(), e)) { inh.Zaehle("Eigenschaft " + f.GibObjektartname() + "." + e.GibName() + " ist im Profil " + inh.Profil.GibName() + " nicht zugelassen"); continue; }
                var w = new List<object>();
                foreach (object o in l)
                {
                    Fachobjekt z = o as Fachobjekt;
                    if (z == null) w.Add(o is Geometrie g ? Geo(g) : o);
                    else if (inh.Id.ContainsKey(z) || z.GibObjektart().IstSchluesseltabelle()) w.Add(z);
                    else inh.Zaehle("Verweis " + f.GibObjektartname() + "." + e.GibName() + " auf ein nicht ausgegebenes Objekt");
                }
                if (w.Count > 0) yield return new KeyValuePair<Eigenschaft, List<object>>(e, w);
            }
        }

        Geometrie Geo(Geometrie g)
        {
            if (Dimension != 2 && Dimension != 3) return g;
            Geometrie k = Dimension == 2 ? g.Wandle2D() : g.Kopiere();
            if (Dimension == 3) k.SetzeFehlendeHoehe(Umgebung.GibEinstellung<double>(eEinstellung.geometriehoeheVorgabeExport));
            return k;
        }

        /// <summary>A relation value: (true, gml:id) for a written object, (false, Kennung) for a key-table entry.</summary>
        internal static KeyValuePair<bool, string> Verweis(Inhalt inh, Fachobjekt z)
        {
            string id;
            if (inh.Id.TryGetValue(z, out id)) return new KeyValuePair<bool, string>(true, id);
            return new KeyValuePair<bool, string>(false, Dateiformat.WertText(z.Liste("Kennung").FirstOrDefault()));
        }
    }
}
