// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Oklabi_NET
{
    /// <summary>A property of an object type, as declared in data/schema.xml.</summary>
    public partial class Eigenschaft
    {
        internal enum Wertart { Text, Ganzzahl, Real, Bool, Datum, Binaer, Punkt, Linie, Flaeche, Relation }

        internal Wertart Art;
        internal int Min, Max;
        Objektart herkunft, erreicht;
        XmlElement def;
        string name;
        int oid;

        internal static Eigenschaft AusSchema(Objektart oa, XmlElement e, int oid)
        {
            var ei = new Eigenschaft { herkunft = oa, def = e, name = e.GetAttribute("name"), oid = oid };
            switch (e.GetAttribute("typ"))
            {
                case "text": ei.Art = Wertart.Text; break;
                case "ganzzahl": ei.Art = Wertart.Ganzzahl; break;
                case "real": ei.Art = Wertart.Real; break;
                case "bool": ei.Art = Wertart.Bool; break;
                case "datum": ei.Art = Wertart.Datum; break;
                case "binaer": ei.Art = Wertart.Binaer; break;
                case "punkt": ei.Art = Wertart.Punkt; break;
                case "linie": ei.Art = Wertart.Linie; break;
                case "flaeche": ei.Art = Wertart.Flaeche; break;
                case "relation": ei.Art = Wertart.Relation; break;
                default: throw Fehler.Neu("schema.xml: unbekannter Typ '" + e.GetAttribute("typ") + "' bei " + oa.GibName() + "." + ei.name);
            }
            string[] k = (e.GetAttribute("kard").Length > 0 ? e.GetAttribute("kard") : "0..1").Split(new[] { ".." }, StringSplitOptions.None);
            ei.Min = int.Parse(k[0]);
            ei.Max = k[1] == "n" ? int.MaxValue : int.Parse(k[1]);
            return ei;
        }

        bool Flag(string a) { return def.GetAttribute(a) == "1"; }

        /// <summary>The object type through which the property was reached: for an inherited one the subtype
        /// whose property list held it (the profile judges it for that type).</summary>
        internal Objektart Erreicht { get { return erreicht ?? herkunft; } }
        internal Eigenschaft Geerbt(Objektart oa) { var e = (Eigenschaft)MemberwiseClone(); e.erreicht = oa; return e; }

        internal eGeoTyp GeoTyp
        {
            get { return Art == Wertart.Punkt ? eGeoTyp.Punkt : Art == Wertart.Linie ? eGeoTyp.Linie : Art == Wertart.Flaeche ? eGeoTyp.Flaeche : eGeoTyp.keine; }
        }

        /// <summary>The target type of a relation, looked up in the property's version.</summary>
        internal Objektart Ziel { get { return Art == Wertart.Relation ? Objektart.Finde(def.GetAttribute("ziel"), herkunft.Vdef) : null; } }

        /// <summary>Checks a value against the property's kind and returns it as stored.</summary>
        internal object Pruefe(object w)
        {
            bool ok;
            switch (Art)
            {
                case Wertart.Text: return AnyType.Text(w);
                case Wertart.Ganzzahl: ok = w is int || w is long || w is short; if (!ok && w is string) return AnyType.Wandle<int>(w); break;
                case Wertart.Real: if (w is IConvertible && !(w is string) && !(w is bool)) return AnyType.Wandle<double>(w); ok = false; break;
                case Wertart.Bool: ok = w is bool; break;
                case Wertart.Datum: ok = w is Datum; break;
                case Wertart.Binaer: ok = w is Binaerdaten; break;
                case Wertart.Relation: ok = w is Fachobjekt f && (Ziel == null || f.GibObjektart().IstVon(Ziel) || f.GibObjektart().GibName() == Ziel.GibName()); break;
                default: ok = w is Geometrie; break;
            }
            if (!ok) throw Fehler.Neu("Wert '" + AnyType.Text(w) + "' passt nicht zu " + herkunft.GibName() + "." + name + " (" + Art + ")");
            return w;
        }

        public int CompareTo(Eigenschaft eigenschaft) { return eigenschaft == null ? 1 : eigenschaft == this ? 0 : oid.CompareTo(eigenschaft.oid); }
        public static Eigenschaft Gib(string eigenschaftsname, Objektart objektart)
        {
            Eigenschaft e = objektart == null ? null : objektart.Alle.Find(x => x.name == eigenschaftsname);
            if (e == null) throw Fehler.Neu("Eigenschaft '" + eigenschaftsname + "' gibt es bei " + (objektart == null ? "?" : objektart.GibName()) + " nicht");
            return e;
        }
        public ArrayList GibAggregatKardinalitaet() { return GibKardinalitaet(); }
        public Objektart GibAssoziation() { return Ziel; }
        public eEinheitTyp GibEinheit()
        {
            switch (Art)
            {
                case Wertart.Punkt: return eEinheitTyp.PUNKT;
                case Wertart.Linie: return eEinheitTyp.LINIE;
                case Wertart.Flaeche: return eEinheitTyp.FLAECHE;
                case Wertart.Datum: return eEinheitTyp.DATUM;
                default: return eEinheitTyp.DATENSATZ;
            }
        }
        public Objektart GibFachdatentyp() { Objektart z = Ziel; return z != null && z.IstFachdatentyp() ? z : null; }
        public Objektart GibHerkunft() { return herkunft; }
        public string GibInverse() { return def.GetAttribute("invers"); }
        /// <summary>[min, max] as ints; max int.MaxValue = unbounded.</summary>
        public ArrayList GibKardinalitaet() { return new ArrayList { Min, Max }; }
        public int GibLaenge() { int l; return int.TryParse(def.GetAttribute("laenge"), out l) ? l : 0; }
        public int GibLaengeMin() { return 0; }
        public string GibMuster() { return def.GetAttribute("muster"); }
        public string GibName() { return name; }
        /// <summary>[bound, exclusive] like the profile bounds; the schema declares none, so an integer or real gives
        /// its open bound (int.MinValue/int.MaxValue, double.MinValue/double.MaxValue exclusive), other types [null, false].</summary>
        public ArrayList GibObergrenze() { return Grenze(int.MaxValue, double.MaxValue); }
        public Objektart GibObjektart() { return herkunft; }
        public int GibOID() { return oid; }
        /// <summary>Property of a key table: its value in the entry with Kennung kennung.</summary>
        public AnyType GibTabellenwert(int kennung) { return GibTabellenwert(kennung.ToString()); }
        public AnyType GibTabellenwert(string kennung)
        {
            Fachobjekt f = herkunft.GibEintrag(kennung);
            return f == null ? AnyType.Erzeuge(null) : f.Gib(name);
        }
        /// <summary>Property of a key table: its values over all entries; key-table relation: the target's Kennungen.</summary>
        public AnyType GibTabellenwerte()
        {
            if (Ziel != null && Ziel.IstSchluesseltabelle()) return Ziel.GibKennungen();
            var l = new List<object>();
            foreach (Fachobjekt f in herkunft.GibEintraege().Werte) l.AddRange(f.Gib(name).Werte);
            return AnyType.Aus(l, true, true);
        }
        public eTyp GibTyp()
        {
            switch (Art)
            {
                case Wertart.Text: return eTyp.Zeichenkette;
                case Wertart.Ganzzahl: return eTyp.Zdt;
                case Wertart.Real: return eTyp.BereichFlt;
                case Wertart.Bool: return eTyp.Wahrheitswert;
                case Wertart.Datum: return eTyp.Datum;
                case Wertart.Binaer: return eTyp.BINAER;
                case Wertart.Relation: return eTyp.Fachobjekt;
                default: return eTyp.Geometrie;
            }
        }
        public ArrayList GibUntergrenze() { return Grenze(int.MinValue, double.MinValue); }
        ArrayList Grenze(int i, double d) { return Art == Wertart.Ganzzahl ? new ArrayList { i, false } : Art == Wertart.Real ? new ArrayList { d, true } : new ArrayList { null, false }; }
        public Version GibVersion() { return herkunft.GibVersion(); }
        public bool HatFachbedeutung() { return name == "fachliche_Bedeutung"; }
        public bool HatVariableLaenge() { return Art == Wertart.Text && GibLaenge() == 0; }
        public bool IstAggregatGeordnet() { return IstGeordnet(); }
        public bool IstAggregatMehrwertig() { return IstMehrwertig(); }
        public bool IstEindeutig() { return IstKennung(); }
        public bool IstGeordnet() { return Flag("geordnet"); }
        public bool IstImplizit() { return Flag("implizit"); }
        /// <summary>True for the side of a relation pair whose name sorts after its inverse (the derived side).</summary>
        public bool IstInvers() { return GibInverse().Length > 0 && string.CompareOrdinal(name, GibInverse()) > 0; }
        public bool IstKennung() { return Flag("kennung"); }
        public bool IstKuenstlich() { return Flag("kuenstlich"); }
        public bool IstLangtext() { return Flag("langtext"); }
        public bool IstMehrwertig() { return Max > 1; }
        public bool IstNurLesbar() { return Flag("nurlesbar"); }
        public bool IstOptional() { return Min == 0; }
        protected Eigenschaft() { }
    }
}
