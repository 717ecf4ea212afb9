// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>Builds Fachobjekte of a data set from database rows. Objects are named
    /// "namespace.id" (their gml:id, found by Datenbestand.Suche); an object first met as the
    /// target of a relation is a reference until its own row sets a value; a key-table row names the
    /// entry of the version's catalogue. Relations are
    /// collected and set by Verflechte, when every object exists.</summary>
    public partial class DBImporteur
    {
        private Datenbestand bestand;
        private readonly List<object[]> verknuepfungen = new List<object[]>();

        public static DBImporteur Erzeuge(Datenbestand p1) { return new DBImporteur { bestand = p1 }; }

        /// <summary>Sets property p4 of object p1.p2 (type p3) to the value p5; p6: add to the values present.</summary>
        public void Uebernimm(string p1, AnyType p2, string p3, string p4, AnyType p5, bool p6, bool p7)
        {
            Fachobjekt f = Objekt(p1, p2, p3);
            if (f.Bestand != bestand) return;  // ein Eintrag des Katalogs der Version bleibt, wie er ist
            f.SetzeReferenz(false);
            if (p6) f.FuegeHinzu(p4, p5); else f.Setze(p4, p5);
        }
        public void Verflechte()
        {
            foreach (object[] v in verknuepfungen) ((Fachobjekt)v[0]).FuegeHinzu((string)v[1], AnyType.Erzeuge(v[2]));
            verknuepfungen.Clear();
        }
        /// <summary>Relates object p1.p2 (type p3) by role p4 to object p5.p6 (type p7).</summary>
        public void Verknuepfe(string p1, AnyType p2, string p3, string p4, string p5, AnyType p6, string p7, bool p8)
        {
            verknuepfungen.Add(new object[] { Objekt(p1, p2, p3), p4, Objekt(p5, p6, p7) });
        }
        public void Vernichte() { verknuepfungen.Clear(); bestand = null; }
        protected DBImporteur() { }

        private Fachobjekt Objekt(string ns, AnyType id, string objektart)
        {
            string name = ns + "." + id.GibText();
            Fachobjekt f = bestand.Suche(name);
            if (f != null) return f;
            Objektart oa = Objektart.Gib(objektart, bestand.GibVersion());
            if (oa == null) throw Fehler.Neu("Objektart '" + objektart + "' gibt es in Version " + bestand.GibVersion().GibText(true) + " nicht");
            if (oa.IstSchluesseltabelle())
            {
                // "...Objektart.Kennung": the entry of the version's key table, as after loading a file
                int i = name.IndexOf("." + objektart + ".");
                Fachobjekt eintrag = oa.GibEintrag(i >= 0 ? name.Substring(i + objektart.Length + 2) : name.Substring(name.LastIndexOf('.') + 1));
                if (eintrag != null) return eintrag;
            }
            f = bestand.FuegeHinzu(oa, name);
            f.SetzeReferenz(true);
            return f;
        }
    }
}
