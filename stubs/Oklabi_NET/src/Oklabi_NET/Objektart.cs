// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Oklabi_NET
{
    /// <summary>An object type of one version, as declared in data/schema.xml. One instance per name and version.</summary>
    public partial class Objektart
    {
        internal VersionsDef Vdef;
        internal XmlElement Definition;
        internal readonly List<Eigenschaft> Eigene = new List<Eigenschaft>();
        readonly Dictionary<string, Eigenschaft> geerbt = new Dictionary<string, Eigenschaft>();
        string name, schema, basis;
        int oid;

        bool Flag(string a) { return Definition.GetAttribute(a) == "1"; }

        internal static Objektart AusSchema(VersionsDef v, string schema, XmlElement e, string wurzel, int oid)
        {
            var oa = new Objektart { Vdef = v, Definition = e, name = e.GetAttribute("name"), schema = schema, basis = e.GetAttribute("basis"), oid = oid };
            bool tabelle = e.Name == "schluesseltabelle";
            if (oa.basis.Length == 0 && !tabelle && oa.name != wurzel && !oa.Flag("fachdatentyp")) oa.basis = wurzel;
            if (tabelle)
            {
                // Every key table has its Kennung (identifying) and Langtext.
                XmlElement k = e.OwnerDocument.CreateElement("eigenschaft");
                k.SetAttribute("name", "Kennung"); k.SetAttribute("typ", e.GetAttribute("kennung")); k.SetAttribute("kard", "1..1"); k.SetAttribute("kennung", "1");
                XmlElement l = e.OwnerDocument.CreateElement("eigenschaft");
                l.SetAttribute("name", "Langtext"); l.SetAttribute("typ", "text"); l.SetAttribute("langtext", "1");
                oa.Eigene.Add(Eigenschaft.AusSchema(oa, k, oid * 100 + 1));
                oa.Eigene.Add(Eigenschaft.AusSchema(oa, l, oid * 100 + 2));
            }
            return oa;
        }

        internal void FuegeEigenschaftHinzu(Eigenschaft e) { Eigene.Add(e); }

        internal Objektart Basis { get { Objektart b; return basis.Length > 0 && Vdef.NachName.TryGetValue(basis, out b) ? b : null; } }

        /// <summary>All properties, inherited first (as reached through this type, see Eigenschaft.Erreicht).</summary>
        internal List<Eigenschaft> Alle
        {
            get
            {
                var l = Basis != null ? Basis.Alle.ConvertAll(Geerbt) : new List<Eigenschaft>();
                foreach (Eigenschaft e in Eigene) { l.RemoveAll(x => x.GibName() == e.GibName()); l.Add(e); }
                return l;
            }
        }

        Eigenschaft Geerbt(Eigenschaft e)
        {
            Eigenschaft g;
            lock (geerbt) if (!geerbt.TryGetValue(e.GibName(), out g)) geerbt[e.GibName()] = g = e.Geerbt(this);
            return g;
        }

        internal bool IstVon(Objektart o) { for (Objektart a = this; a != null; a = a.Basis) if (a == o) return true; return false; }

        public int CompareTo(Objektart objektart) { return objektart == null ? 1 : string.CompareOrdinal(name, objektart.name); }
        /// <summary>The object type of that name in the version (a name differing only in case, as
        /// database tables have it, also finds it), null if there is none (the callers test for null).</summary>
        public static Objektart Gib(string objektartname, Version version)
        {
            Objektart oa;
            if (version == null || version.Def == null || objektartname == null) return null;
            if (version.Def.NachName.TryGetValue(objektartname, out oa)) return oa;
            foreach (var e in version.Def.NachName) if (string.Equals(e.Key, objektartname, StringComparison.OrdinalIgnoreCase)) return e.Value;
            return null;
        }
        internal static Objektart Finde(string name, VersionsDef v) { Objektart oa; return v.NachName.TryGetValue(name, out oa) ? oa : null; }
        public ArrayList GibBasisobjektarten() { var l = new ArrayList(); for (Objektart a = Basis; a != null; a = a.Basis) l.Add(a); return l; }
        public Enumerator GibEigenschaften() { return Enumerator.Aus(Alle); }
        /// <summary>true: with inherited properties; false: only the type's own.</summary>
        public ArrayList GibEigenschaften(bool mitGeerbten) { return new ArrayList(mitGeerbten ? Alle : Eigene); }
        /// <summary>Key table: its entries (Fachobjekte).</summary>
        public AnyType GibEintraege()
        {
            var l = new List<object>();
            foreach (Fachobjekt f in Vdef.Katalog.Objekte) if (f.GibObjektart() == this) l.Add(f);
            return AnyType.Aus(l, true, true);
        }
        public Fachobjekt GibEintrag<T>(T kennung)
        {
            foreach (Fachobjekt f in GibEintraege().Werte)
                if (AnyType.Text(f.Gib("Kennung").Gib<object>()) == AnyType.Text(kennung)) return f;
            return null;
        }
        /// <summary>The type's own properties (the main schema only).</summary>
        public Enumerator GibEnumerator() { return Enumerator.Aus(Eigene); }
        public static Enumerator GibEnumerator(Version version) { return Enumerator.Aus(version.Definition.Arten); }
        public ulong GibIdentifizierer() { return (ulong)oid; }
        /// <summary>A new object of this type that belongs to no data set yet (Datenbestand.Verschiebe takes it in).</summary>
        public Fachobjekt GibInstanz() { return Fachobjekt.Neu(this, null); }
        public AnyType GibKennungen()
        {
            var l = new List<object>();
            foreach (Fachobjekt f in GibEintraege().Werte) l.AddRange(f.Gib("Kennung").Werte);
            return AnyType.Aus(l, true, true);
        }
        public string GibName() { return name; }
        public int GibOID() { return oid; }
        public string GibSchemaname() { return schema; }
        public eFbGeoTyp GibSymbolart()
        {
            return HatGeometrie(eGeoTyp.Flaeche) ? eFbGeoTyp.Flaeche : HatGeometrie(eGeoTyp.Linie) ? eFbGeoTyp.Linie : HatGeometrie(eGeoTyp.Punkt) ? eFbGeoTyp.Punkt : eFbGeoTyp.Text;
        }
        public T GibTypkennzeichner<T>(eTypkennzeichner kennzeichner) { return AnyType.Wandle<T>(Definition.GetAttribute(kennzeichner == eTypkennzeichner.UOMURI ? "uom" : "einheit")); }
        public ArrayList GibUnterobjektarten()
        {
            var l = new ArrayList();
            foreach (Objektart a in Vdef.Arten) if (a != this && a.IstVon(this)) l.Add(a);
            return l;
        }
        public Version GibVersion() { return Version.Aus(Vdef); }
        public bool HatFachbedeutung() { return Alle.Exists(e => e.GibName() == "fachliche_Bedeutung"); }
        public bool HatFachkennung() { return Alle.Exists(e => e.IstKennung()); }
        public bool HatGeometrie() { return Alle.Exists(e => e.GeoTyp != eGeoTyp.keine); }
        public bool HatGeometrie(eGeoTyp geoTyp) { return HatGeometrie(geoTyp, true); }
        /// <summary>mitRelationen: also count geometry reached through a relation to a geometry object (dargestellt_von_*).</summary>
        public bool HatGeometrie(eGeoTyp geoTyp, bool mitRelationen)
        {
            foreach (Eigenschaft e in Alle)
            {
                if (e.GeoTyp == geoTyp || (geoTyp == eGeoTyp.MultiLinie && e.GeoTyp == eGeoTyp.Linie)) return true;
                if (mitRelationen && e.Art == Eigenschaft.Wertart.Relation && e.GibName().StartsWith("dargestellt_von_")
                    && e.GibName().EndsWith(geoTyp == eGeoTyp.Punkt ? "Punkt" : geoTyp == eGeoTyp.Flaeche ? "Flaeche" : "Linie")) return true;
            }
            return false;
        }
        public bool IstAbstrakt() { return Flag("abstrakt"); }
        public bool IstAufzaehlung() { return Flag("aufzaehlung"); }
        public bool IstErweiterbar() { return Flag("erweiterbar"); }
        public bool IstFachdatentyp() { return Flag("fachdatentyp"); }
        public bool IstGeometriemodell() { return schema == "Geometrie"; }
        public bool IstInstanzierbar() { return !IstAbstrakt(); }
        public bool IstKonfiguriert() { return Definition.GetAttribute("konfiguriert") != "0"; }
        public bool IstKonzeptionell() { return Flag("konzeptionell"); }
        public bool IstSchluesseltabelle() { return Definition.Name == "schluesseltabelle"; }
        public bool IstSymbol() { return name.EndsWith("_Symbol"); }
        public bool IstVereinigungstyp() { return Flag("vereinigungstyp"); }
        protected Objektart() { }
    }
}
