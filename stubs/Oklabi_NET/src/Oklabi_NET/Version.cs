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

        public static Version Erzeuge(int hauptversion, int unterversion, int wartungsversion) { return Erzeuge(hauptversion, unterversion, wartungsversion, Fachmodell.Gib("OKSTRA")); }
        public static Version Erzeuge(int hauptversion, int unterversion, int wartungsversion, Fachmodell fachmodell)
        {
            string m = fachmodell == null ? "OKSTRA" : fachmodell.GibName();
            return new Version { haupt = hauptversion, unter = unterversion, wartung = wartungsversion, modell = Fachmodell.Gib(m), Def = Schema.Finde(m, hauptversion, unterversion, wartungsversion) };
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
        public string GibText(bool mitModell) { return mitModell ? modell.GibName() + "-" + GibText() : GibText(); }
        public int GibUnterversion() { return unter; }
        public bool HatFachbedeutung() { return modell.GibName() == "OKSTRA"; }
        public bool IstGleich(Version version)
        {
            return version != null && version.modell.GibName() == modell.GibName() && version.haupt == haupt && version.unter == unter && version.wartung == wartung;
        }
        public bool IstKleiner(Version version)
        {
            if (haupt != version.haupt) return haupt < version.haupt;
            if (unter != version.unter) return unter < version.unter;
            return wartung < version.wartung;
        }
        public Version Kopiere() { return new Version { Def = Def, haupt = haupt, unter = unter, wartung = wartung, modell = modell }; }
        /// <summary>Releases the handle; the version stays usable (callers keep using it afterwards).</summary>
        public void Vernichte() { }
        protected Version() { }
    }
}
