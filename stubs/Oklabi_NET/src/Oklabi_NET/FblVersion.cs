// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.IO;

namespace Oklabi_NET
{
    /// <summary>Version of a code list (Fachbedeutungsliste): state text ("" = all states), major, minor.
    /// Text: "Fachbedeutungen [Land ]x.y". Valid if a file fb-[Land-]*x y.csv lies in the code-list folder.</summary>
    public partial class FblVersion
    {
        internal string Land = "";
        internal int Haupt, Unter;
        static ulong zaehler;
        readonly ulong id = ++zaehler;

        internal string[] Dateien()
        {
            string dir = Umgebung.GibFbVerzeichnis();
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir, "fb-" + (Land.Length > 0 ? Land + "-" : "*") + Haupt + Unter + ".csv");
        }

        public static FblVersion Erzeuge(string text)
        {
            string[] t = (text ?? "").Trim().Split(' ');
            int i = t[0].ToLower() == "fachbedeutungen" ? 1 : 0;
            string land = t.Length - i == 2 ? t[i] : "";
            string[] v = t[t.Length - 1].Split('.');
            if (v.Length != 2) throw Fehler.Neu("Ungültige Fachbedeutungslisten-Version: " + text);
            return Erzeuge(int.Parse(v[0]), int.Parse(v[1]), land);
        }
        public static FblVersion Erzeuge(int hauptversion, int unterversion) { return Erzeuge(hauptversion, unterversion, ""); }
        public static FblVersion Erzeuge(int hauptversion, int unterversion, string land) { return new FblVersion { Haupt = hauptversion, Unter = unterversion, Land = land ?? "" }; }
        public string GibBundesland() { return Land; }
        public int GibHauptversion() { return Haupt; }
        public ulong GibIdentifizierer() { return id; }
        public string GibText() { return "Fachbedeutungen " + (Land.Length > 0 ? Land + " " : "") + Haupt + "." + Unter; }
        public int GibUnterversion() { return Unter; }
        public bool IstGueltig() { return Dateien().Length > 0; }
        public void Vernichte() { }
        protected FblVersion() { }
    }
}
