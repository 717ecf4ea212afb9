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

        public int CompareTo(object p1)
        {
            var f = p1 as Fachobjekt;
            if (f == null) return 1;
            return f == this ? 0 : string.CompareOrdinal(GmlId, f.GmlId) != 0 ? string.CompareOrdinal(GmlId, f.GmlId) : nummer.CompareTo(f.nummer);
        }
        /// <summary>Adds values; on a single-valued property it replaces the value.</summary>
        public void FuegeHinzu(string p1, AnyType p2)
        {
            Eigenschaft e = Eigenschaft.Gib(p1, art);
            var l = e.Max == 1 ? new List<object>() : new List<object>(Liste(p1));
            foreach (object o in p2.Werte) if (!(e.Art == Eigenschaft.Wertart.Relation && l.Contains(o))) l.Add(o);
            SetzeListe(e, l);
        }
        public AnyType Gib(string p1)
        {
            switch (p1)
            {
                case "InternId": return AnyType.Erzeuge(GmlId);
                case "Oklabinummer": return AnyType.Erzeuge(nummer);
                case "Fachkennung":
                    if (!art.Alle.Exists(x => x.GibName() == p1))
                    {
                        Eigenschaft k = art.Alle.Find(x => x.IstKennung());
                        return k == null || Liste(k.GibName()).Count == 0 ? AnyType.Erzeuge(null) : AnyType.Erzeuge(AnyType.Text(Liste(k.GibName())[0]));
                    }
                    break;
            }
            Eigenschaft e = art.Alle.Find(x => x.GibName() == p1);
            if (e == null) return AnyType.Erzeuge(null);
            return AnyType.Aus(Liste(p1), e.IstMehrwertig(), e.IstGeordnet());
        }
        public int GibBenutzerattribut() { return (int)benutzer; }
        public Datenbestand GibDatenbestand() { return Bestand; }
        /// <summary>The values (AnyType) of the set properties; p1 = true also lists the empty ones.</summary>
        public ArrayList GibEigenschaften(bool p1)
        {
            var l = new ArrayList();
            foreach (Eigenschaft e in art.Alle) if (p1 || Liste(e.GibName()).Count > 0) l.Add(Gib(e.GibName()));
            return l;
        }
        /// <summary>Names of the set properties, in schema order.</summary>
        public IEnumerable GibEigenschaftsnamen() { return art.Alle.Where(e => Liste(e.GibName()).Count > 0).Select(e => e.GibName()).ToList(); }
        public int GibInternId() { return internId; }
        public Objektart GibObjektart() { return art; }
        public string GibObjektartname() { return art.GibName(); }
        public Version GibVersion() { return art.GibVersion(); }
        public bool HatEigenschaft(string p1) { return art.Alle.Exists(x => x.GibName() == p1); }
        public bool HatTyp(Objektartfilter p1) { return p1 == null || p1.Passt(art); }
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
        public void Loesche(string p1)
        {
            if (p1 == "Fachkennung" && !HatEigenschaft(p1)) return; // derived from the Kennung (see Gib), nothing stored
            SetzeListe(Eigenschaft.Gib(p1, art), new List<object>());
        }
        public void Loesche(string p1, AnyType p2)
        {
            var l = new List<object>(Liste(p1));
            foreach (object o in p2.Werte) l.RemoveAll(x => Equals(x, o) || AnyType.Text(x) == AnyType.Text(o));
            SetzeListe(Eigenschaft.Gib(p1, art), l);
        }
        public void Setze(string p1, AnyType p2)
        {
            if (p1 == "InternId" || p1 == "Oklabinummer") throw Fehler.Neu(p1 + " ist nur lesbar");
            if (p1 == "Fachkennung" && !HatEigenschaft(p1) && art.Alle.Exists(x => x.IstKennung())) p1 = art.Alle.Find(x => x.IstKennung()).GibName(); // as Gib reads it
            SetzeListe(Eigenschaft.Gib(p1, art), p2 == null ? new List<object>() : new List<object>(p2.Werte));
        }
        public void SetzeBenutzerattribut(long p1) { benutzer = p1; }
        public void SetzeInternId(int p1) { internId = p1; }
        /// <summary>Puts a new GUID text into OKSTRA_ID.</summary>
        public void SetzeOKSTRAID() { Setze("OKSTRA_ID", AnyType.Erzeuge(Guid.NewGuid().ToString())); }
        public void SetzeReferenz(bool p1) { referenz = p1; }
        /// <summary>Links an object of a neighbouring standard (see Fremdobjekt.Verknuepfe for the other way).</summary>
        public void Verknuepfe(Fremdobjekt p1) { if (!Fremdobjekte.Contains(p1)) Fremdobjekte.Add(p1); }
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
