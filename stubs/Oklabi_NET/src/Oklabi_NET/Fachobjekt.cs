// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oklabi_NET
{
    /// <summary>An object of a data set: values per property; relations keep their declared inverse in step.
    /// Besides the schema's properties, Gib answers "InternId" (the gml:id text), "Oklabinummer" (a number)
    /// and "Fachkennung" (the text of the identifying property).</summary>
    public partial class Fachobjekt : OklabiObjekt, IComparable
    {
        Objektart art;
        internal Datenbestand Bestand;
        internal string GmlId;
        internal readonly Dictionary<string, List<object>> Werte = new Dictionary<string, List<object>>();
        int internId, nummer;
        static int naechsteNummer;
        long benutzer;
        bool referenz;

        internal static Fachobjekt Neu(Objektart oa, string gmlId)
        {
            if (oa.IstAbstrakt()) throw Fehler.Neu("Objektart " + oa.GibName() + " ist abstrakt");
            var f = new Fachobjekt { art = oa, nummer = System.Threading.Interlocked.Increment(ref naechsteNummer) };
            f.GmlId = gmlId ?? "ID_" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpper();
            f.internId = f.nummer;
            return f;
        }

        internal string GibInternIdText() { return GmlId; }
        internal List<object> Liste(string name) { List<object> l; return Werte.TryGetValue(name, out l) ? l : new List<object>(); }

        public int CompareTo(object objekt)
        {
            var f = objekt as Fachobjekt;
            if (f == null) return 1;
            return f == this ? 0 : string.CompareOrdinal(GmlId, f.GmlId) != 0 ? string.CompareOrdinal(GmlId, f.GmlId) : nummer.CompareTo(f.nummer);
        }
        /// <summary>Adds values; on a single-valued property it replaces the value.</summary>
        public void FuegeHinzu(string name, AnyType wert)
        {
            Eigenschaft e = Eigenschaft.Gib(name, art);
            var l = e.Max == 1 ? new List<object>() : new List<object>(Liste(name));
            foreach (object o in wert.Werte) if (!(e.Art == Eigenschaft.Wertart.Relation && l.Contains(o))) l.Add(o);
            SetzeListe(e, l);
        }
        public AnyType Gib(string name)
        {
            switch (name)
            {
                case "InternId": return AnyType.Erzeuge(GmlId);
                case "Oklabinummer": return AnyType.Erzeuge(nummer);
                case "Fachkennung":
                    if (!art.Alle.Exists(x => x.GibName() == name))
                    {
                        Eigenschaft k = art.Alle.Find(x => x.IstKennung());
                        return k == null || Liste(k.GibName()).Count == 0 ? AnyType.Erzeuge(null) : AnyType.Erzeuge(AnyType.Text(Liste(k.GibName())[0]));
                    }
                    break;
            }
            Eigenschaft e = art.Alle.Find(x => x.GibName() == name);
            if (e == null) return AnyType.Erzeuge(null);
            return AnyType.Aus(Liste(name), e.IstMehrwertig(), e.IstGeordnet());
        }
        public int GibBenutzerattribut() { return (int)benutzer; }
        public Datenbestand GibDatenbestand() { return Bestand; }
        /// <summary>The values (AnyType) of the set properties; mitLeeren = true also lists the empty ones.</summary>
        public ArrayList GibEigenschaften(bool mitLeeren)
        {
            var l = new ArrayList();
            foreach (Eigenschaft e in art.Alle) if (mitLeeren || Liste(e.GibName()).Count > 0) l.Add(Gib(e.GibName()));
            return l;
        }
        /// <summary>Names of the set properties, in schema order.</summary>
        public IEnumerable GibEigenschaftsnamen() { return art.Alle.Where(e => Liste(e.GibName()).Count > 0).Select(e => e.GibName()).ToList(); }
        public int GibInternId() { return internId; }
        public Objektart GibObjektart() { return art; }
        public string GibObjektartname() { return art.GibName(); }
        public Version GibVersion() { return art.GibVersion(); }
        public bool HatEigenschaft(string name) { return art.Alle.Exists(x => x.GibName() == name); }
        public bool HatTyp(Objektartfilter filter) { return filter == null || filter.Passt(art); }
        /// <summary>Still in a data set (or free, not yet destroyed).</summary>
        public bool IstGueltig() { return art != null; }
        public bool IstReferenz() { return referenz; }
        /// <summary>A copy with the same values (relations included, inverses kept), in no data set.</summary>
        public Fachobjekt Kopiere()
        {
            Fachobjekt k = Neu(art, null);
            foreach (var p in Werte) k.SetzeListe(Eigenschaft.Gib(p.Key, art), new List<object>(p.Value));
            k.benutzer = benutzer; k.referenz = referenz;
            return k;
        }
        public void Loesche(string name)
        {
            if (name == "Fachkennung" && !HatEigenschaft(name)) return; // derived from the Kennung (see Gib), nothing stored
            SetzeListe(Eigenschaft.Gib(name, art), new List<object>());
        }
        public void Loesche(string name, AnyType wert)
        {
            var l = new List<object>(Liste(name));
            foreach (object o in wert.Werte) l.RemoveAll(x => Equals(x, o) || AnyType.Text(x) == AnyType.Text(o));
            SetzeListe(Eigenschaft.Gib(name, art), l);
        }
        public void Setze(string name, AnyType wert)
        {
            if (name == "InternId" || name == "Oklabinummer") throw Fehler.Neu(name + " ist nur lesbar");
            if (name == "Fachkennung" && !HatEigenschaft(name) && art.Alle.Exists(x => x.IstKennung())) name = art.Alle.Find(x => x.IstKennung()).GibName(); // as Gib reads it
            SetzeListe(Eigenschaft.Gib(name, art), wert == null ? new List<object>() : new List<object>(wert.Werte));
        }
        public void SetzeBenutzerattribut(long wert) { benutzer = wert; }
        public void SetzeInternId(int id) { internId = id; }
        /// <summary>Puts a new GUID text into OKSTRA_ID.</summary>
        public void SetzeOKSTRAID() { Setze("OKSTRA_ID", AnyType.Erzeuge(Guid.NewGuid().ToString())); }
        public void SetzeReferenz(bool istReferenz) { referenz = istReferenz; }
        /// <summary>Links an object of a neighbouring standard (see Fremdobjekt.Verknuepfe for the other way).</summary>
        public void Verknuepfe(Fremdobjekt fremdobjekt) { if (!Fremdobjekte.Contains(fremdobjekt)) Fremdobjekte.Add(fremdobjekt); }
        internal readonly List<Fremdobjekt> Fremdobjekte = new List<Fremdobjekt>();
        protected Fachobjekt() { }

        internal void SetzeListe(Eigenschaft e, List<object> neu)
        {
            string n = e.GibName();
            for (int i = 0; i < neu.Count; i++) neu[i] = e.Pruefe(neu[i]);
            if (neu.Count > e.Max) throw Fehler.Neu(art.GibName() + "." + n + ": höchstens " + e.Max + " Werte erlaubt");
            string inv = e.GibInverse();
            if (e.Art == Eigenschaft.Wertart.Relation && inv.Length > 0)
                foreach (Fachobjekt alt in Liste(n)) if (!neu.Contains(alt)) alt.Entferne(inv, this);
            if (neu.Count == 0) Werte.Remove(n); else Werte[n] = neu;
            if (e.Art == Eigenschaft.Wertart.Relation && inv.Length > 0)
                foreach (Fachobjekt z in neu) z.Binde(inv, this, n);
        }

        /// <summary>Inverse side: adds q to property inv (replacing on a single-valued one).</summary>
        void Binde(string inv, Fachobjekt q, string rueck)
        {
            Eigenschaft ie = art.Alle.Find(x => x.GibName() == inv);
            if (ie == null) return;
            var l = Liste(inv);
            if (l.Contains(q)) return;
            if (ie.Max == 1)
            {
                foreach (Fachobjekt x in l) x.Entferne(rueck, this);
                l = new List<object>();
            }
            l.Add(q);
            Werte[inv] = l;
        }

        /// <summary>Removes q from property n only (no inverse step).</summary>
        internal void Entferne(string n, Fachobjekt q)
        {
            List<object> l;
            if (Werte.TryGetValue(n, out l)) { l.Remove(q); if (l.Count == 0) Werte.Remove(n); }
        }

        internal override void VernichteIntern()
        {
            if (art == null) return;
            foreach (Eigenschaft e in art.Alle)
                if (e.Art == Eigenschaft.Wertart.Relation && Werte.ContainsKey(e.GibName())) SetzeListe(e, new List<object>());
            if (Bestand != null)
            {
                foreach (Fachobjekt f in Bestand.Objekte)
                    foreach (var p in f.Werte.ToList()) if (p.Value.Contains(this)) f.Entferne(p.Key, this);
                Bestand.Nimm(this);
            }
            art = null;
        }
    }
}
