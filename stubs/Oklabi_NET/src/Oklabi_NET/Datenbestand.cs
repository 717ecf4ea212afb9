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

        public int CompareTo(Datenbestand p1) { return p1 == null ? 1 : nr.CompareTo(p1.nr); }
        public static Datenbestand Erzeuge(Version p1) { return ErzeugeIntern(p1.Definition); }
        public Fachobjekt FuegeHinzu(Objektart p1) { return FuegeHinzu(p1, null); }
        public int GibAnzahl() { return Objekte.Count; }
        public int GibAnzahlObjekte(string p1) { return MitSchluesseln().Count(f => f.GibObjektartname() == p1); }
        public string GibBeschreibung() { return "Datenbestand " + GibVersion().GibText(true) + ", " + Objekte.Count + " Objekte"; }
        public Enumerator GibEnumerator() { return Enumerator.Aus(new ArrayList(Objekte)); }
        public Enumerator GibEnumerator(Objektartfilter p1) { return Enumerator.Aus(new ArrayList(MitSchluesseln().Where(f => f.HatTyp(p1)).ToList())); }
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
        public static Datenbestand GibStandardbestand(Version p1)
        {
            Datenbestand d = Erzeuge(p1);
            foreach (Fachobjekt f in p1.Definition.Katalog.Objekte) d.Nimm(f.Kopiere(), true);
            return d;
        }
        public Version GibVersion() { return Version.Aus(Vdef); }
        /// <summary>Labels the heights without a height system with p1 (no transformation); no system (Unbestimmt ...) removes every label (Keine).</summary>
        public void InitialisiereHoehensystem(eKoordRefSys p1)
        {
            bool weg = Transformierer.IstKeins(p1);
            if (weg) p1 = eKoordRefSys.Keine;
            if (!weg) PruefeHoehensystem(p1);
            if (weg || Transformierer.IstKeins(hoehe)) hoehe = p1;
            foreach (Geometrie g in Geometrien()) if (weg || Transformierer.IstKeins(g.Hoehe)) g.SetzeHoehensystem(p1);
        }
        /// <summary>Labels the geometries without a reference system with p1 (no transformation); no system (Unbestimmt ...) removes every label (Keine).</summary>
        public void InitialisiereKoordRefSys(eKoordRefSys p1)
        {
            bool weg = Transformierer.IstKeins(p1);
            if (weg) p1 = eKoordRefSys.Keine;
            if (weg || Transformierer.IstKeins(krs)) krs = p1;
            foreach (Geometrie g in Geometrien()) if (weg || Transformierer.IstKeins(g.Krs)) g.SetzeKoordRefSys(p1);
        }
        void PruefeHoehensystem(eKoordRefSys p1)
        {
            if (OklabiObjekt.IstHoehensystem(p1) && GibVersion().GibHauptversion() < 2)
                throw Fehler.Neu("Höhensysteme gibt es erst ab OKSTRA-Version 2 (Datenbestand: " + GibVersion().GibText(true) + ")");
        }
        /// <summary>Copies the objects of p1 into p3 (of version p2) by same-named types and properties;
        /// what cannot be carried over is reported through Umgebung.Melde.</summary>
        public void Migriere(Datenbestand p1, Version p2, Datenbestand p3)
        {
            VersionsDef ziel = p2.Definition;
            if (p3 == null || p3.Vdef != ziel) throw Fehler.Neu("Zielbestand hat nicht die Version " + p2.GibText(true));
            var abb = new Dictionary<Fachobjekt, Fachobjekt>();
            var fehlend = new SortedDictionary<string, int>();
            Action<string> zaehle = s => fehlend[s] = fehlend.ContainsKey(s) ? fehlend[s] + 1 : 1;
            foreach (Fachobjekt f in p1.Objekte)
            {
                Objektart oa = Objektart.Finde(f.GibObjektartname(), ziel);
                if (oa == null || oa.IstAbstrakt()) { zaehle("Objektart " + f.GibObjektartname() + " fehlt in der Zielversion"); continue; }
                abb[f] = p3.FuegeHinzu(oa, f.GmlId);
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
            p3.krs = p1.krs; p3.hoehe = p1.hoehe; p3.fbl = p1.fbl;
            foreach (var m in fehlend)
                Fehler.Melde("Migration nach " + p2.GibText(true) + ": " + m.Key + " (" + m.Value + "x)", eMeldTyp.Warnung);
            Fehler.Melde("Migration nach " + p2.GibText(true) + ": " + abb.Count + " von " + p1.Objekte.Count + " Objekten übernommen", eMeldTyp.Information);
        }
        public void SetzeFbl(Fachbedeutungsliste p1) { fbl = p1 == null ? null : p1.GibFblVersion(); }
        public void SetzeProfil(Profil p1) { profil = p1; }
        /// <summary>Finds an object by its gml:id.</summary>
        public Fachobjekt Suche(string p1) { Fachobjekt f; return p1 != null && nachId.TryGetValue(p1, out f) ? f : null; }
        /// <summary>Transforms every geometry into p1 with ProjNET; geometries without a system are only labelled.
        /// A height system p1 only labels heights without one: height systems cannot be converted here.
        /// What cannot be transformed is left as it is and reported.</summary>
        public void Transformiere(eKoordRefSys p1)
        {
            string ziel = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)p1);
            bool hoehen = OklabiObjekt.IstHoehensystem(p1);
            if (!hoehen && !Transformierer.Erzeuge().IstUnterstuetzt(p1)) throw Fehler.Neu("Die Transformation nach " + ziel + " wird nicht unterstützt");
            PruefeHoehensystem(p1);
            List<Geometrie> alle = Geometrien().ToList();
            var fehler = new SortedDictionary<string, int>();
            Umgebung.Fortschritt(0, eFortTyp.Neue_Phase_Prozent);
            for (int i = 0; i < alle.Count && !Umgebung.IstAbgebrochen(); i++)
            {
                string von = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)(hoehen ? alle[i].Hoehe : alle[i].Krs));
                if (!alle[i].TransformiereHier(p1)) fehler[von] = fehler.ContainsKey(von) ? fehler[von] + 1 : 1;
                Umgebung.Fortschritt(i + 1, alle.Count);
            }
            Umgebung.Fortschritt(0, eFortTyp.Ende_Phase);
            foreach (var f in fehler)
                Fehler.Melde("Es gab Fehler bei der Transformation: " + f.Value + " Geometrien in " + f.Key + " nicht nach " + ziel + " transformiert"
                    + (hoehen ? " (Höhensysteme werden nicht umgerechnet)" : " (nicht unterstützt)"), eMeldTyp.Fehler);
            if (fehler.Count == 0) { if (hoehen) hoehe = p1; else krs = p1; }
        }
        /// <summary>Moves every object of p1 into this data set.</summary>
        public void Vereinige(Datenbestand p1)
        {
            if (p1 == null || p1 == this) return;
            if (p1.Vdef != Vdef) throw Fehler.Neu("Datenbestände verschiedener Versionen können nicht vereinigt werden");
            foreach (Fachobjekt f in p1.Objekte.ToList()) Nimm(f, true);
        }
        /// <summary>Releases the data set: it forgets its objects.</summary>
        public void Vernichte()
        {
            foreach (Fachobjekt f in Objekte) f.Bestand = null;
            Objekte.Clear(); nachId.Clear();
        }
        /// <summary>Moves the object (with its values) from its data set, if any, into this one.</summary>
        public void Verschiebe(Fachobjekt p1) { if (p1.Bestand != this) Nimm(p1, true); }
        /// <summary>Gives every coordinate without height the default height (setting geometriehoeheVorgabeExport).</summary>
        public void WendeVorgabeHoehenwertAn()
        {
            double z = Umgebung.GibEinstellung<double>(eEinstellung.geometriehoeheVorgabeExport);
            foreach (Geometrie g in Geometrien()) g.SetzeFehlendeHoehe(z);
        }
        protected Datenbestand() { }
    }
}
