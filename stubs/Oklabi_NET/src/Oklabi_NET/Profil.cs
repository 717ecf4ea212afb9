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
        public bool ErlaubtNurFachkennung(Eigenschaft eigenschaft)
        {
            Objektart z = eigenschaft == null ? null : eigenschaft.GibAssoziation();
            return z != null && z.HatFachkennung();
        }
        public bool ErlaubtNurFachkennung(Enumerator eigenschaftEnum) { return ErlaubtNurFachkennung(Von(eigenschaftEnum)); }
        public bool ErlaubtNurFachobjekt(Eigenschaft eigenschaft) { return eigenschaft != null && eigenschaft.GibAssoziation() != null && !ErlaubtNurFachkennung(eigenschaft); }
        public bool ErlaubtNurFachobjekt(Enumerator eigenschaftEnum) { return ErlaubtNurFachobjekt(Von(eigenschaftEnum)); }
        public int GibAnzahlEintraege(Objektart schluesseltabelle) { return Eintraege(schluesseltabelle).GibAnzahl(); }
        public int GibAnzahlEintraege(Objektart schluesseltabelle, Eigenschaft eigenschaft) { return GibEintraege(schluesseltabelle, eigenschaft).GibAnzahl(); }
        public int GibAnzahlEintraege(Objektart schluesseltabelle, Enumerator eigenschaftEnum) { return GibEintraege(schluesseltabelle, eigenschaftEnum).GibAnzahl(); }
        public int GibAnzahlObjektarten() { return arten == null ? version.Definition.Arten.Count : arten.Count; }
        public string GibDateiname() { return datei ?? ""; }
        /// <summary>The allowed properties of the relation's target type.</summary>
        public Enumerator GibEigenschaften(Eigenschaft relation) { return GibEigenschaften(relation.GibAssoziation()); }
        public Enumerator GibEigenschaften(Objektart objektart) { return Enumerator.Aus(objektart == null ? new List<Eigenschaft>() : objektart.Alle.Where(e => IstZugelassen(objektart, e)).ToList()); }
        /// <summary>Allowed entries of the key table schluesseltabelle (the target of eigenschaft when eigenschaft is a key-table relation).</summary>
        public AnyType GibEintraege(Objektart schluesseltabelle, Eigenschaft eigenschaft)
        {
            Objektart z = eigenschaft != null && eigenschaft.GibAssoziation() != null && eigenschaft.GibAssoziation().IstSchluesseltabelle() ? eigenschaft.GibAssoziation() : schluesseltabelle;
            return Eintraege(z);
        }
        public AnyType GibEintraege(Objektart schluesseltabelle, Enumerator eigenschaftEnum) { return GibEintraege(schluesseltabelle, Von(eigenschaftEnum)); }
        public Fachobjekt GibEintrag<T>(Objektart schluesseltabelle, T kennung)
        {
            return Eintraege(schluesseltabelle).Werte.Cast<Fachobjekt>().FirstOrDefault(f => AnyType.Text(f.Liste("Kennung").FirstOrDefault()) == AnyType.Text(kennung));
        }
        public ArrayList GibFblVersionen() { return new ArrayList(fbl); }
        public ulong GibIdentifizierer() { return id; }
        public ArrayList GibKardinalitaet(Eigenschaft eigenschaft) { int[] k = Kard(eigenschaft); return new ArrayList { k[0], k[1] }; }
        public ArrayList GibKardinalitaet(Enumerator eigenschaftEnum) { return GibKardinalitaet(Von(eigenschaftEnum)); }
        /// <summary>How many objects of the type the profile asks for: [min, max]; a type allowed only through its
        /// subtypes (an abstract base) [0, n], a type not allowed [0, 0].</summary>
        public ArrayList GibKardinalitaet(Objektart objektart) { Art a = GibArt(objektart); return new ArrayList { a == null ? 0 : a.Min, a == null ? (IstZugelassen(objektart) ? int.MaxValue : 0) : a.Max }; }
        public AnyType GibKennungen(Objektart schluesseltabelle)
        {
            return AnyType.Aus(Eintraege(schluesseltabelle).Werte.SelectMany(f => ((Fachobjekt)f).Liste("Kennung")), true, true);
        }
        public AnyType GibKennungen(Objektart schluesseltabelle, Eigenschaft eigenschaft) { return GibKennungen(eigenschaft != null && eigenschaft.GibAssoziation() != null ? eigenschaft.GibAssoziation() : schluesseltabelle); }
        public AnyType GibKennungen(Objektart schluesseltabelle, Enumerator eigenschaftEnum) { return GibKennungen(schluesseltabelle, Von(eigenschaftEnum)); }
        public ArrayList GibKoordRefSys() { return new ArrayList(krs); }
        public int GibLaenge(Eigenschaft eigenschaft) { return eigenschaft == null ? 0 : eigenschaft.GibLaenge(); }
        public int GibLaenge(Enumerator eigenschaftEnum) { return GibLaenge(Von(eigenschaftEnum)); }
        public int GibLaengeMin(Eigenschaft eigenschaft) { return eigenschaft == null ? 0 : eigenschaft.GibLaengeMin(); }
        public int GibLaengeMin(Enumerator eigenschaftEnum) { return GibLaengeMin(Von(eigenschaftEnum)); }
        public string GibMuster(Eigenschaft eigenschaft) { return eigenschaft == null ? "" : eigenschaft.GibMuster(); }
        public string GibMuster(Enumerator eigenschaftEnum) { return GibMuster(Von(eigenschaftEnum)); }
        public string GibName() { return name; }
        public ArrayList GibObergrenze(Eigenschaft eigenschaft) { return eigenschaft == null ? new ArrayList { null, false } : eigenschaft.GibObergrenze(); }
        public ArrayList GibObergrenze(Enumerator eigenschaftEnum) { return GibObergrenze(Von(eigenschaftEnum)); }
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
        public static Profil GibStandardprofil(Version modellversion) { return new Profil { name = "Standardprofil", version = modellversion }; }
        public ArrayList GibUntergrenze(Eigenschaft eigenschaft) { return eigenschaft == null ? new ArrayList { null, false } : eigenschaft.GibUntergrenze(); }
        public ArrayList GibUntergrenze(Enumerator eigenschaftEnum) { return GibUntergrenze(Von(eigenschaftEnum)); }
        public Version GibVersion() { return version; }
        public bool IstErweiterbar(Objektart objektart) { return objektart != null && objektart.IstErweiterbar() && IstZugelassen(objektart); }
        public bool IstStandardprofil() { return arten == null; }
        public bool IstZugelassen(Eigenschaft eigenschaft) { return eigenschaft != null && IstZugelassen(eigenschaft.Erreicht, eigenschaft); }
        /// <summary>The type, or one of its subtypes, is allowed.</summary>
        public bool IstZugelassen(Objektart objektart)
        {
            if (objektart == null) return false;
            if (arten == null || arten.ContainsKey(objektart.GibName())) return true;
            return objektart.GibUnterobjektarten().Cast<Objektart>().Any(u => arten.ContainsKey(u.GibName()));
        }
        public bool IstZugelassen<T>(T objekt)
        {
            if (objekt is Fachobjekt f)
            {
                if (!IstZugelassen(f.GibObjektart())) return false;
                if (!f.GibObjektart().IstSchluesseltabelle()) return true;
                return GibEintrag(f.GibObjektart(), AnyType.Text(f.Liste("Kennung").FirstOrDefault())) != null;
            }
            return IstZugelassen(objekt as Objektart);
        }
        /// <summary>eigenschaft a property of objektart: allowed on it; eigenschaft a relation of another type whose target objektart is (or
        /// derives from): objektart allowed as its value, that is eigenschaft allowed on its own type.</summary>
        public bool IstZugelassen(Objektart objektart, Eigenschaft eigenschaft)
        {
            if (eigenschaft == null || !IstZugelassen(objektart)) return false;
            if (arten == null) return true;
            if (eigenschaft.GibAssoziation() != null && !objektart.IstVon(eigenschaft.GibObjektart()) && objektart.IstVon(eigenschaft.GibAssoziation())) return IstZugelassen(eigenschaft);
            for (Objektart a = objektart; a != null; a = a.Basis)
            {
                Art x;
                int[] k;
                if (arten.TryGetValue(a.GibName(), out x)) return !x.Eig.TryGetValue(eigenschaft.GibName(), out k) || k[1] != 0;
            }
            return true;
        }
        public bool IstZugelassen(Objektart objektart, Enumerator eigenschaftEnum) { return IstZugelassen(objektart, Von(eigenschaftEnum)); }
        public bool IstZugelassen<T>(T objekt, Eigenschaft eigenschaft)
        {
            Objektart oa = objekt is Fachobjekt f ? f.GibObjektart() : objekt as Objektart;
            return IstZugelassen(oa, eigenschaft);
        }
        public bool IstZugelassen<T>(T objekt, Enumerator eigenschaftEnum) { return IstZugelassen(objekt, Von(eigenschaftEnum)); }
        /// <summary>Adds a profile file to those GibProfile lists.</summary>
        public static void SetzeProfildatei(string profildatei) { lock (zusatzDateien) if (!string.IsNullOrEmpty(profildatei) && !zusatzDateien.Contains(profildatei)) zusatzDateien.Add(profildatei); }
        public void Vernichte() { }
        protected Profil() { }
    }
}
