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

        public static DBImporteur Erzeuge(Datenbestand datenbestand) { return new DBImporteur { bestand = datenbestand }; }

        /// <summary>Sets property eigenschaft of object namensraum.id (type objektart) to the value wert; hinzufuegen: add to the values present.</summary>
        public void Uebernimm(string namensraum, AnyType id, string objektart, string eigenschaft, AnyType wert, bool hinzufuegen, bool anlegen)
        {
            Fachobjekt f = Objekt(namensraum, id, objektart);
            if (f.Bestand != bestand) return;  // ein Eintrag des Katalogs der Version bleibt, wie er ist
            f.SetzeReferenz(false);
            if (hinzufuegen) f.FuegeHinzu(eigenschaft, wert); else f.Setze(eigenschaft, wert);
        }
        public void Verflechte()
        {
            foreach (object[] v in verknuepfungen) ((Fachobjekt)v[0]).FuegeHinzu((string)v[1], AnyType.Erzeuge(v[2]));
            verknuepfungen.Clear();
        }
        /// <summary>Relates object namensraum.id (type objektart) by role rolle to object zielNamensraum.zielId (type zielObjektart).</summary>
        public void Verknuepfe(string namensraum, AnyType id, string objektart, string rolle, string zielNamensraum, AnyType zielId, string zielObjektart, bool anlegen)
        {
            verknuepfungen.Add(new object[] { Objekt(namensraum, id, objektart), rolle, Objekt(zielNamensraum, zielId, zielObjektart) });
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
