// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>A data model version. Text: "2.021" (GibText()), "OKSTRA-2.021" (GibText(true));
    /// a maintenance number is appended as ".m"; a version the schema does not know ends in "?".</summary>
    public partial class Version
    {
        internal VersionsDef Def;
        int haupt, unter, wartung;
        Fachmodell modell;

        internal static Version Aus(VersionsDef d)
        {
            return new Version { Def = d, haupt = d.Haupt, unter = d.Unter, wartung = d.Wartung, modell = Fachmodell.Gib(d.Modell) };
        }

        internal VersionsDef Definition
        {
            get { if (Def == null) throw Fehler.Neu("Unbekannte Version " + GibText(true)); return Def; }
        }

        public static Version Erzeuge(int p1, int p2, int p3) { return Erzeuge(p1, p2, p3, Fachmodell.Gib("OKSTRA")); }
        public static Version Erzeuge(int p1, int p2, int p3, Fachmodell p4)
        {
            string m = p4 == null ? "OKSTRA" : p4.GibName();
            return new Version { haupt = p1, unter = p2, wartung = p3, modell = Fachmodell.Gib(m), Def = Schema.Finde(m, p1, p2, p3) };
        }
        public static Enumerator GibEnumerator()
        {
            var l = new ArrayList();
            foreach (VersionsDef d in Schema.Versionen) l.Add(Aus(d));
            return Enumerator.Aus(l);
        }
        public Fachmodell GibFachdatenmodell() { return modell; }
        public int GibHauptversion() { return haupt; }
        public eModellierung GibModellierung() { return Definition.Modellierung; }
        public Enumerator GibSchemaEnumerator() { return Enumerator.Aus(new ArrayList(Definition.Schemata)); }
        public string GibText()
        {
            return haupt + "." + unter.ToString("000") + (wartung != 0 ? "." + wartung : "") + (Def == null ? "?" : "");
        }
        public string GibText(bool p1) { return p1 ? modell.GibName() + "-" + GibText() : GibText(); }
        public int GibUnterversion() { return unter; }
        public bool HatFachbedeutung() { return modell.GibName() == "OKSTRA"; }
        public bool IstGleich(Version p1)
        {
            return p1 != null && p1.modell.GibName() == modell.GibName() && p1.haupt == haupt && p1.unter == unter && p1.wartung == wartung;
        }
        public bool IstKleiner(Version p1)
        {
            if (haupt != p1.haupt) return haupt < p1.haupt;
            if (unter != p1.unter) return unter < p1.unter;
            return wartung < p1.wartung;
        }
        public Version Kopiere() { return new Version { Def = Def, haupt = haupt, unter = unter, wartung = wartung, modell = modell }; }
        /// <summary>Releases the handle; the version stays usable (callers keep using it afterwards).</summary>
        public void Vernichte() { }
        protected Version() { }
    }
}
