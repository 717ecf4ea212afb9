// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Oklabi_NET
{
    /// <summary>A data set: Fachobjekte of one version, held in memory in creation order.</summary>
    public partial class Datenbestand
    {
        internal VersionsDef Vdef;
        internal readonly List<Fachobjekt> Objekte = new List<Fachobjekt>();
        readonly Dictionary<string, Fachobjekt> nachId = new Dictionary<string, Fachobjekt>();
        Profil profil;
        FblVersion fbl;
        eKoordRefSys krs = eKoordRefSys.Keine, hoehe = eKoordRefSys.Keine;
        static long zaehler;
        readonly long nr = Interlocked.Increment(ref zaehler);

        internal static Datenbestand ErzeugeIntern(VersionsDef v) { return new Datenbestand { Vdef = v }; }

        /// <summary>Takes a free object in (a clashing gml:id gets a new one).</summary>
        internal void Nimm(Fachobjekt f, bool hinein)
        {
            if (!hinein) { Objekte.Remove(f); nachId.Remove(f.GmlId); f.Bestand = null; return; }
            if (f.GibObjektart().Vdef != Vdef) throw Fehler.Neu("Fachobjekt " + f.GmlId + " gehört zu einer anderen Version");
            if (f.Bestand != null) f.Bestand.Nimm(f, false);
            while (nachId.ContainsKey(f.GmlId)) f.GmlId = "ID_" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpper();
            Objekte.Add(f); nachId[f.GmlId] = f; f.Bestand = this;
        }
        internal void Nimm(Fachobjekt f) { Nimm(f, false); }

        /// <summary>For the file readers: a new object with the given gml:id.</summary>
        internal Fachobjekt FuegeHinzu(Objektart oa, string gmlId)
        {
            if (oa.Vdef != Vdef) oa = Objektart.Gib(oa.GibName(), GibVersion()) ?? throw Fehler.Neu("Objektart '" + oa.GibName() + "' gibt es in Version " + GibVersion().GibText(true) + " nicht");
            Fachobjekt f = Fachobjekt.Neu(oa, gmlId);
            Nimm(f, true);
            return f;
        }

        IEnumerable<Geometrie> Geometrien()
        {
            foreach (Fachobjekt f in Objekte) foreach (var l in f.Werte.Values) foreach (object o in l) if (o is Geometrie g) yield return g;
        }

        public int CompareTo(Datenbestand datenbestand) { return datenbestand == null ? 1 : nr.CompareTo(datenbestand.nr); }
        public static Datenbestand Erzeuge(Version version) { return ErzeugeIntern(version.Definition); }
        public Fachobjekt FuegeHinzu(Objektart objektart) { return FuegeHinzu(objektart, null); }
        public int GibAnzahl() { return Objekte.Count; }
        public int GibAnzahlObjekte(string objektartname) { return MitSchluesseln().Count(f => f.GibObjektartname() == objektartname); }
        public string GibBeschreibung() { return "Datenbestand " + GibVersion().GibText(true) + ", " + Objekte.Count + " Objekte"; }
        public Enumerator GibEnumerator() { return Enumerator.Aus(new ArrayList(Objekte)); }
        public Enumerator GibEnumerator(Objektartfilter filter) { return Enumerator.Aus(new ArrayList(MitSchluesseln().Where(f => f.HatTyp(filter)).ToList())); }
        /// <summary>The objects, then the key-table entries (of the version's catalogue) they refer to:
        /// the typed views (object types, counts, filtered enumeration) hold those entries as well.</summary>
        IEnumerable<Fachobjekt> MitSchluesseln()
        {
            return Objekte.Concat(Objekte.SelectMany(f => f.Werte.Values.SelectMany(l => l.OfType<Fachobjekt>()))
                .Where(z => z.Bestand != this && z.GibObjektart().IstSchluesseltabelle()).Distinct().ToList());
        }
        public FblVersion GibFblVersion() { return fbl; }
        /// <summary>The set's reference system: the one initialised, else the first geometry's.</summary>
        public eKoordRefSys GibKoordRefSys()
        {
            if (!Transformierer.IstKeins(krs)) return krs;
            foreach (Geometrie g in Geometrien()) return g.GibKoordRefSys();
            return eKoordRefSys.Keine;
        }
        /// <summary>Names of the object types present (key tables referred to included), in first-seen order.</summary>
        public ArrayList GibObjektarten() { return new ArrayList(MitSchluesseln().Select(f => f.GibObjektartname()).Distinct().ToList()); }
        public Profil GibProfil() { return profil; }
        /// <summary>A new data set holding a copy of every key-table entry of the version.</summary>
        public static Datenbestand GibStandardbestand(Version version)
        {
            Datenbestand d = Erzeuge(version);
            foreach (Fachobjekt f in version.Definition.Katalog.Objekte) d.Nimm(f.Kopiere(), true);
            return d;
        }
        public Version GibVersion() { return Version.Aus(Vdef); }
        /// <summary>Labels the heights without a height system with hoehensystem (no transformation); no system (Unbestimmt ...) removes every label (Keine).</summary>
        public void InitialisiereHoehensystem(eKoordRefSys hoehensystem)
        {
            bool weg = Transformierer.IstKeins(hoehensystem);
            if (weg) hoehensystem = eKoordRefSys.Keine;
            if (!weg) PruefeHoehensystem(hoehensystem);
            if (weg || Transformierer.IstKeins(hoehe)) hoehe = hoehensystem;
            foreach (Geometrie g in Geometrien()) if (weg || Transformierer.IstKeins(g.Hoehe)) g.SetzeHoehensystem(hoehensystem);
        }
        /// <summary>Labels the geometries without a reference system with koordRefSys (no transformation); no system (Unbestimmt ...) removes every label (Keine).</summary>
        public void InitialisiereKoordRefSys(eKoordRefSys koordRefSys)
        {
            bool weg = Transformierer.IstKeins(koordRefSys);
            if (weg) koordRefSys = eKoordRefSys.Keine;
            if (weg || Transformierer.IstKeins(krs)) krs = koordRefSys;
            foreach (Geometrie g in Geometrien()) if (weg || Transformierer.IstKeins(g.Krs)) g.SetzeKoordRefSys(koordRefSys);
        }
        void PruefeHoehensystem(eKoordRefSys hoehensystem)
        {
            if (OklabiObjekt.IstHoehensystem(hoehensystem) && GibVersion().GibHauptversion() < 2)
                throw Fehler.Neu("Höhensysteme gibt es erst ab OKSTRA-Version 2 (Datenbestand: " + GibVersion().GibText(true) + ")");
        }
        /// <summary>Copies the objects of quellbestand into zielbestand (of version zielversion) by same-named types and properties;
        /// what cannot be carried over is reported through Umgebung.Melde.</summary>
        public void Migriere(Datenbestand quellbestand, Version zielversion, Datenbestand zielbestand)
        {
            VersionsDef ziel = zielversion.Definition;
            if (zielbestand == null || zielbestand.Vdef != ziel) throw Fehler.Neu("Zielbestand hat nicht die Version " + zielversion.GibText(true));
            var abb = new Dictionary<Fachobjekt, Fachobjekt>();
            var fehlend = new SortedDictionary<string, int>();
            Action<string> zaehle = s => fehlend[s] = fehlend.ContainsKey(s) ? fehlend[s] + 1 : 1;
            foreach (Fachobjekt f in quellbestand.Objekte)
            {
                Objektart oa = Objektart.Finde(f.GibObjektartname(), ziel);
                if (oa == null || oa.IstAbstrakt()) { zaehle("Objektart " + f.GibObjektartname() + " fehlt in der Zielversion"); continue; }
                abb[f] = zielbestand.FuegeHinzu(oa, f.GmlId);
            }
            foreach (var paar in abb)
            {
                Fachobjekt alt = paar.Key, neu = paar.Value;
                foreach (var w in alt.Werte)
                {
                    Eigenschaft e = neu.GibObjektart().Alle.Find(x => x.GibName() == w.Key);
                    if (e == null) { zaehle("Eigenschaft " + alt.GibObjektartname() + "." + w.Key + " fehlt in der Zielversion"); continue; }
                    var l = new List<object>();
                    foreach (object o in w.Value)
                    {
                        Fachobjekt r = o as Fachobjekt, z = null;
                        if (r == null) { l.Add(o is Geometrie g ? g.Kopiere() : o); continue; }
                        if (abb.TryGetValue(r, out z)) l.Add(z);
                        else if (r.GibObjektart() != null && r.GibObjektart().IstSchluesseltabelle() && Objektart.Finde(r.GibObjektartname(), ziel) != null
                            && (z = Objektart.Finde(r.GibObjektartname(), ziel).GibEintrag(AnyType.Text(r.Liste("Kennung").FirstOrDefault()))) != null) l.Add(z);
                        else zaehle("Verweis " + alt.GibObjektartname() + "." + w.Key + " auf nicht übernommenes Objekt");
                    }
                    if (neu.Liste(w.Key).SequenceEqual(l)) continue;
                    try { neu.SetzeListe(e, l); }
                    catch (Exception ex) { zaehle(alt.GibObjektartname() + "." + w.Key + ": " + ex.Message); }
                }
                if (alt.IstReferenz()) neu.SetzeReferenz(true);
            }
            zielbestand.krs = quellbestand.krs; zielbestand.hoehe = quellbestand.hoehe; zielbestand.fbl = quellbestand.fbl;
            foreach (var m in fehlend)
                Fehler.Melde("Migration nach " + zielversion.GibText(true) + ": " + m.Key + " (" + m.Value + "x)", eMeldTyp.Warnung);
            Fehler.Melde("Migration nach " + zielversion.GibText(true) + ": " + abb.Count + " von " + quellbestand.Objekte.Count + " Objekten übernommen", eMeldTyp.Information);
        }
        public void SetzeFbl(Fachbedeutungsliste fachbedeutungsliste) { fbl = fachbedeutungsliste == null ? null : fachbedeutungsliste.GibFblVersion(); }
        public void SetzeProfil(Profil neuesProfil) { profil = neuesProfil; }
        /// <summary>Finds an object by its gml:id.</summary>
        public Fachobjekt Suche(string gmlId) { Fachobjekt f; return gmlId != null && nachId.TryGetValue(gmlId, out f) ? f : null; }
        /// <summary>Transforms every geometry into zielsystem with ProjNET; geometries without a system are only labelled.
        /// A height system zielsystem only labels heights without one: height systems cannot be converted here.
        /// What cannot be transformed is left as it is and reported.</summary>
        public void Transformiere(eKoordRefSys zielsystem)
        {
            string ziel = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)zielsystem);
            bool hoehen = OklabiObjekt.IstHoehensystem(zielsystem);
            if (!hoehen && !Transformierer.Erzeuge().IstUnterstuetzt(zielsystem)) throw Fehler.Neu("Die Transformation nach " + ziel + " wird nicht unterstützt");
            PruefeHoehensystem(zielsystem);
            List<Geometrie> alle = Geometrien().ToList();
            var fehler = new SortedDictionary<string, int>();
            Umgebung.Fortschritt(0, eFortTyp.Neue_Phase_Prozent);
            for (int i = 0; i < alle.Count && !Umgebung.IstAbgebrochen(); i++)
            {
                string von = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)(hoehen ? alle[i].Hoehe : alle[i].Krs));
                if (!alle[i].TransformiereHier(zielsystem)) fehler[von] = fehler.ContainsKey(von) ? fehler[von] + 1 : 1;
                Umgebung.Fortschritt(i + 1, alle.Count);
            }
            Umgebung.Fortschritt(0, eFortTyp.Ende_Phase);
            foreach (var f in fehler)
                Fehler.Melde("Es gab Fehler bei der Transformation: " + f.Value + " Geometrien in " + f.Key + " nicht nach " + ziel + " transformiert"
                    + (hoehen ? " (Höhensysteme werden nicht umgerechnet)" : " (nicht unterstützt)"), eMeldTyp.Fehler);
            if (fehler.Count == 0) { if (hoehen) hoehe = zielsystem; else krs = zielsystem; }
        }
        /// <summary>Moves every object of quellbestand into this data set.</summary>
        public void Vereinige(Datenbestand quellbestand)
        {
            if (quellbestand == null || quellbestand == this) return;
            if (quellbestand.Vdef != Vdef) throw Fehler.Neu("Datenbestände verschiedener Versionen können nicht vereinigt werden");
            foreach (Fachobjekt f in quellbestand.Objekte.ToList()) Nimm(f, true);
        }
        /// <summary>Releases the data set: it forgets its objects.</summary>
        public void Vernichte()
        {
            foreach (Fachobjekt f in Objekte) f.Bestand = null;
            Objekte.Clear(); nachId.Clear();
        }
        /// <summary>Moves the object (with its values) from its data set, if any, into this one.</summary>
        public void Verschiebe(Fachobjekt fachobjekt) { if (fachobjekt.Bestand != this) Nimm(fachobjekt, true); }
        /// <summary>Gives every coordinate without height the default height (setting geometriehoeheVorgabeExport).</summary>
        public void WendeVorgabeHoehenwertAn()
        {
            double z = Umgebung.GibEinstellung<double>(eEinstellung.geometriehoeheVorgabeExport);
            foreach (Geometrie g in Geometrien()) g.SetzeFehlendeHoehe(z);
        }
        protected Datenbestand() { }
    }
}
