// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Oklabi_NET
{
    /// <summary>A profile: which object types, properties (with cardinalities) and key-table entries are allowed.
    /// File format (profile folder = setting pfadProfile), the one the Navigator's ExportiereProfil writes:
    /// &lt;profile&gt; &lt;profil name=".." modellversion="2.021" modell="OKSTRA"&gt; (one or more per file)
    /// &lt;paket name="schema"&gt; (its object types are allowed; schemas not listed are not)
    /// &lt;objektarten&gt; &lt;objektart name=".." [weg="1": not allowed] [min max]&gt; [&lt;eigenschaft name=".." [min max]/&gt;... (max="0": not allowed)]
    /// &lt;/objektart&gt; &lt;/objektarten&gt; &lt;/paket&gt;
    /// &lt;tabelle name="key table"&gt; &lt;werte&gt; &lt;wert kennung=".." [weg="1": not allowed]/&gt; &lt;/werte&gt; &lt;/tabelle&gt;
    /// &lt;koordrefsys name="ETRS89_UTM32"/&gt; &lt;fbliste name="Fachbedeutungen NW 1.6"/&gt; &lt;/profil&gt; &lt;/profile&gt;.
    /// The standard profile of a version allows everything.</summary>
    public partial class Profil
    {
        class Art { internal int Min, Max = int.MaxValue; internal readonly Dictionary<string, int[]> Eig = new Dictionary<string, int[]>(); internal readonly List<string> Weg = new List<string>(); }

        string name, datei;
        Version version;
        Dictionary<string, Art> arten; // null: everything allowed
        readonly ArrayList krs = new ArrayList(), fbl = new ArrayList();
        static readonly List<string> zusatzDateien = new List<string>();
        static ulong zaehler;
        readonly ulong id = ++zaehler;

        static int Zahl(XmlElement e, string a, int vorgabe)
        {
            string s = e.GetAttribute(a);
            return s == "n" || s == "*" ? int.MaxValue : s.Length > 0 ? int.Parse(s) : vorgabe;
        }
        static IEnumerable<XmlElement> Kinder(XmlElement e, string name) { return e.ChildNodes.OfType<XmlElement>().Where(k => k.LocalName == name); }
        static string Name(XmlElement e) { return e.HasAttribute("name") ? e.GetAttribute("name") : e.InnerText.Trim(); }

        /// <summary>Reads the profiles of a profile file.</summary>
        internal static List<Profil> Lies(string pfad)
        {
            var doc = new XmlDocument();
            doc.Load(pfad);
            var l = new List<Profil>();
            XmlElement w = doc.DocumentElement;
            foreach (XmlElement r in w.LocalName == "profil" ? new[] { w } : Kinder(w, "profil"))
            {
                string[] v = r.GetAttribute("modellversion").Split('.');
                var p = new Profil
                {
                    name = r.GetAttribute("name"), datei = pfad, arten = new Dictionary<string, Art>(),
                    version = Version.Erzeuge(int.Parse(v[0]), int.Parse(v[1]), v.Length > 2 ? int.Parse(v[2]) : 0, Fachmodell.Gib(r.GetAttribute("modell")))
                };
                foreach (XmlElement paket in Kinder(r, "paket"))
                {
                    foreach (Objektart oa in p.version.Definition.Arten.Where(o => o.GibSchemaname() == paket.GetAttribute("name"))) p.arten[oa.GibName()] = new Art();
                    foreach (XmlElement o in Kinder(paket, "objektarten").SelectMany(x => Kinder(x, "objektart")))
                    {
                        Art a;
                        if (o.GetAttribute("weg") == "1" || !p.arten.TryGetValue(o.GetAttribute("name"), out a)) { p.arten.Remove(o.GetAttribute("name")); continue; }
                        a.Min = Zahl(o, "min", 0); a.Max = Zahl(o, "max", int.MaxValue);
                        foreach (XmlElement e in Kinder(o, "eigenschaft")) a.Eig[e.GetAttribute("name")] = new[] { Zahl(e, "min", -1), Zahl(e, "max", -1) };
                    }
                }
                foreach (XmlElement t in Kinder(r, "tabelle"))
                {
                    Art a;
                    if (p.arten.TryGetValue(t.GetAttribute("name"), out a))
                        a.Weg.AddRange(Kinder(t, "werte").SelectMany(x => Kinder(x, "wert")).Where(x => x.GetAttribute("weg") == "1").Select(x => x.GetAttribute("kennung")));
                }
                foreach (XmlElement k in Kinder(r, "koordrefsys")) p.krs.Add((eKoordRefSys)Enum.Parse(typeof(eKoordRefSys), Name(k)));
                foreach (XmlElement f in Kinder(r, "fbliste")) p.fbl.Add(FblVersion.Erzeuge(Name(f)));
                l.Add(p);
            }
            return l;
        }

        Art GibArt(Objektart oa) { Art a; return arten == null ? new Art() : oa != null && arten.TryGetValue(oa.GibName(), out a) ? a : null; }
        static Eigenschaft Von(Enumerator e) { return e == null || e.IstBeendet() ? null : e.Current as Eigenschaft; }
        /// <summary>[min, max] of the property, as the profile sets it for the type it was reached through or its nearest base.</summary>
        int[] Kard(Eigenschaft e)
        {
            int[] k = null;
            for (Objektart a = e.Erreicht; a != null && k == null; a = a.Basis) { Art x = GibArt(a); if (x != null) x.Eig.TryGetValue(e.GibName(), out k); }
            return new[] { k != null && k[0] >= 0 ? k[0] : e.Min, k != null && k[1] >= 0 ? k[1] : e.Max };
        }
        /// <summary>Entries of a key table the profile allows.</summary>
        AnyType Eintraege(Objektart oa)
        {
            Art a = GibArt(oa);
            var l = oa.GibEintraege().Werte.Where(f => a != null && !a.Weg.Contains(AnyType.Text(((Fachobjekt)f).Liste("Kennung").FirstOrDefault())));
            return AnyType.Aus(l, true, true);
        }

        /// <summary>Relations to types with an identifying property (key tables and the network objects) carry
        /// only the key; other relations only objects.</summary>
        public bool ErlaubtNurFachkennung(Eigenschaft p1)
        {
            Objektart z = p1 == null ? null : p1.GibAssoziation();
            return z != null && z.HatFachkennung();
        }
        public bool ErlaubtNurFachkennung(Enumerator p1) { return ErlaubtNurFachkennung(Von(p1)); }
        public bool ErlaubtNurFachobjekt(Eigenschaft p1) { return p1 != null && p1.GibAssoziation() != null && !ErlaubtNurFachkennung(p1); }
        public bool ErlaubtNurFachobjekt(Enumerator p1) { return ErlaubtNurFachobjekt(Von(p1)); }
        public int GibAnzahlEintraege(Objektart p1) { return Eintraege(p1).GibAnzahl(); }
        public int GibAnzahlEintraege(Objektart p1, Eigenschaft p2) { return GibEintraege(p1, p2).GibAnzahl(); }
        public int GibAnzahlEintraege(Objektart p1, Enumerator p2) { return GibEintraege(p1, p2).GibAnzahl(); }
        public int GibAnzahlObjektarten() { return arten == null ? version.Definition.Arten.Count : arten.Count; }
        public string GibDateiname() { return datei ?? ""; }
        /// <summary>The allowed properties of the relation's target type.</summary>
        public Enumerator GibEigenschaften(Eigenschaft p1) { return GibEigenschaften(p1.GibAssoziation()); }
        public Enumerator GibEigenschaften(Objektart p1) { return Enumerator.Aus(p1 == null ? new List<Eigenschaft>() : p1.Alle.Where(e => IstZugelassen(p1, e)).ToList()); }
        /// <summary>Allowed entries of the key table p1 (the target of p2 when p2 is a key-table relation).</summary>
        public AnyType GibEintraege(Objektart p1, Eigenschaft p2)
        {
            Objektart z = p2 != null && p2.GibAssoziation() != null && p2.GibAssoziation().IstSchluesseltabelle() ? p2.GibAssoziation() : p1;
            return Eintraege(z);
        }
        public AnyType GibEintraege(Objektart p1, Enumerator p2) { return GibEintraege(p1, Von(p2)); }
        public Fachobjekt GibEintrag<T>(Objektart p1, T p2)
        {
            return Eintraege(p1).Werte.Cast<Fachobjekt>().FirstOrDefault(f => AnyType.Text(f.Liste("Kennung").FirstOrDefault()) == AnyType.Text(p2));
        }
        public ArrayList GibFblVersionen() { return new ArrayList(fbl); }
        public ulong GibIdentifizierer() { return id; }
        public ArrayList GibKardinalitaet(Eigenschaft p1) { int[] k = Kard(p1); return new ArrayList { k[0], k[1] }; }
        public ArrayList GibKardinalitaet(Enumerator p1) { return GibKardinalitaet(Von(p1)); }
        /// <summary>How many objects of the type the profile asks for: [min, max]; a type allowed only through its
        /// subtypes (an abstract base) [0, n], a type not allowed [0, 0].</summary>
        public ArrayList GibKardinalitaet(Objektart p1) { Art a = GibArt(p1); return new ArrayList { a == null ? 0 : a.Min, a == null ? (IstZugelassen(p1) ? int.MaxValue : 0) : a.Max }; }
        public AnyType GibKennungen(Objektart p1)
        {
            return AnyType.Aus(Eintraege(p1).Werte.SelectMany(f => ((Fachobjekt)f).Liste("Kennung")), true, true);
        }
        public AnyType GibKennungen(Objektart p1, Eigenschaft p2) { return GibKennungen(p2 != null && p2.GibAssoziation() != null ? p2.GibAssoziation() : p1); }
        public AnyType GibKennungen(Objektart p1, Enumerator p2) { return GibKennungen(p1, Von(p2)); }
        public ArrayList GibKoordRefSys() { return new ArrayList(krs); }
        public int GibLaenge(Eigenschaft p1) { return p1 == null ? 0 : p1.GibLaenge(); }
        public int GibLaenge(Enumerator p1) { return GibLaenge(Von(p1)); }
        public int GibLaengeMin(Eigenschaft p1) { return p1 == null ? 0 : p1.GibLaengeMin(); }
        public int GibLaengeMin(Enumerator p1) { return GibLaengeMin(Von(p1)); }
        public string GibMuster(Eigenschaft p1) { return p1 == null ? "" : p1.GibMuster(); }
        public string GibMuster(Enumerator p1) { return GibMuster(Von(p1)); }
        public string GibName() { return name; }
        public ArrayList GibObergrenze(Eigenschaft p1) { return p1 == null ? new ArrayList { null, false } : p1.GibObergrenze(); }
        public ArrayList GibObergrenze(Enumerator p1) { return GibObergrenze(Von(p1)); }
        public Enumerator GibObjektarten()
        {
            return Enumerator.Aus(arten == null ? version.Definition.Arten : version.Definition.Arten.Where(o => arten.ContainsKey(o.GibName())).ToList());
        }
        /// <summary>The profiles in the profile folder (setting pfadProfile) and those named by SetzeProfildatei.</summary>
        public static Enumerator GibProfile()
        {
            var dateien = new List<string>();
            string dir = Umgebung.GibEinstellung<string>(eEinstellung.pfadProfile);
            if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir)) dateien.AddRange(Directory.GetFiles(dir, "*.xml").OrderBy(d => d));
            lock (zusatzDateien) foreach (string d in zusatzDateien) if (!dateien.Contains(d)) dateien.Add(d);
            var l = new ArrayList();
            foreach (string d in dateien)
            {
                try { l.AddRange(Lies(d)); }
                catch (Exception ex) { Fehler.Melde("Profil " + d + " nicht lesbar: " + ex.Message, eMeldTyp.Warnung); }
            }
            return Enumerator.Aus(l);
        }
        public static Profil GibStandardprofil(Version p1) { return new Profil { name = "Standardprofil", version = p1 }; }
        public ArrayList GibUntergrenze(Eigenschaft p1) { return p1 == null ? new ArrayList { null, false } : p1.GibUntergrenze(); }
        public ArrayList GibUntergrenze(Enumerator p1) { return GibUntergrenze(Von(p1)); }
        public Version GibVersion() { return version; }
        public bool IstErweiterbar(Objektart p1) { return p1 != null && p1.IstErweiterbar() && IstZugelassen(p1); }
        public bool IstStandardprofil() { return arten == null; }
        public bool IstZugelassen(Eigenschaft p1) { return p1 != null && IstZugelassen(p1.Erreicht, p1); }
        /// <summary>The type, or one of its subtypes, is allowed.</summary>
        public bool IstZugelassen(Objektart p1)
        {
            if (p1 == null) return false;
            if (arten == null || arten.ContainsKey(p1.GibName())) return true;
            return p1.GibUnterobjektarten().Cast<Objektart>().Any(u => arten.ContainsKey(u.GibName()));
        }
        public bool IstZugelassen<T>(T p1)
        {
            if (p1 is Fachobjekt f)
            {
                if (!IstZugelassen(f.GibObjektart())) return false;
                if (!f.GibObjektart().IstSchluesseltabelle()) return true;
                return GibEintrag(f.GibObjektart(), AnyType.Text(f.Liste("Kennung").FirstOrDefault())) != null;
            }
            return IstZugelassen(p1 as Objektart);
        }
        /// <summary>p2 a property of p1: allowed on it; p2 a relation of another type whose target p1 is (or
        /// derives from): p1 allowed as its value, that is p2 allowed on its own type.</summary>
        public bool IstZugelassen(Objektart p1, Eigenschaft p2)
        {
            if (p2 == null || !IstZugelassen(p1)) return false;
            if (arten == null) return true;
            if (p2.GibAssoziation() != null && !p1.IstVon(p2.GibObjektart()) && p1.IstVon(p2.GibAssoziation())) return IstZugelassen(p2);
            for (Objektart a = p1; a != null; a = a.Basis)
            {
                Art x;
                int[] k;
                if (arten.TryGetValue(a.GibName(), out x)) return !x.Eig.TryGetValue(p2.GibName(), out k) || k[1] != 0;
            }
            return true;
        }
        public bool IstZugelassen(Objektart p1, Enumerator p2) { return IstZugelassen(p1, Von(p2)); }
        public bool IstZugelassen<T>(T p1, Eigenschaft p2)
        {
            Objektart oa = p1 is Fachobjekt f ? f.GibObjektart() : p1 as Objektart;
            return IstZugelassen(oa, p2);
        }
        public bool IstZugelassen<T>(T p1, Enumerator p2) { return IstZugelassen(p1, Von(p2)); }
        /// <summary>Adds a profile file to those GibProfile lists.</summary>
        public static void SetzeProfildatei(string p1) { lock (zusatzDateien) if (!string.IsNullOrEmpty(p1) && !zusatzDateien.Contains(p1)) zusatzDateien.Add(p1); }
        public void Vernichte() { }
        protected Profil() { }
    }
}
