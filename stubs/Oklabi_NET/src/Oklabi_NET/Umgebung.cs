// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Umgebung
    {
        public static void AktiviereErweiterungen() { throw new NotImplementedException(); }
        public static T GibEinstellung<T>(eEinstellung p1) { throw new NotImplementedException(); }
        public static string GibExpressVersion() { throw new NotImplementedException(); }
        public static string GibFbVerzeichnis() { throw new NotImplementedException(); }
        public static string GibOKLABIReleaseDatum() { throw new NotImplementedException(); }
        public static string GibOKLABIReleaseVersion() { throw new NotImplementedException(); }
        public static string GibOKLABIReleaseVersionURL() { throw new NotImplementedException(); }
        public static string GibRessourcenVerzeichnis() { throw new NotImplementedException(); }
        public static string GibSchemaDBVersion() { throw new NotImplementedException(); }
        public static string GibTextZuWert(eAufzaehlungen p1, int p2) { throw new NotImplementedException(); }
        public static Transformierer GibTransformierer() { throw new NotImplementedException(); }
        public static double GibVergleichsgenauigkeit() { throw new NotImplementedException(); }
        public static void Melde(int p1, string p2) { throw new NotImplementedException(); }
        public static void Melde(int p1, string p2, eMeldTyp p3) { throw new NotImplementedException(); }
        public static void Melde(int p1, string p2, eMeldTyp p3, eProtokollTyp p4) { throw new NotImplementedException(); }
        public static void Registriere(Abbruchsignal p1) { throw new NotImplementedException(); }
        public static Fortschrittswaechter Registriere(Fortschrittswaechter p1) { throw new NotImplementedException(); }
        public static Protokollant Registriere(Protokollant p1) { throw new NotImplementedException(); }
        public static Protokollant Registriere(Protokollant p1, eProtokollTyp p2) { throw new NotImplementedException(); }
        public static void SetzeEinstellung<T>(eEinstellung p1, T p2) { throw new NotImplementedException(); }
        public static void SetzeNebenlaeufigkeit(bool p1) { throw new NotImplementedException(); }
    }
}
