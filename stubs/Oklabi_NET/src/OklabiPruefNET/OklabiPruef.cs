// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using Oklabi_NET;

namespace OklabiPruefNET
{
    public partial class OklabiPruef
    {
        public static void ErzeugeSVG(Datenbestand p1, Fachbedeutungsliste p2, string p3, DateiProtokollant p4, ProgressBar p5, bool p6, string p7) { throw new NotImplementedException(); }
        public static void ErzeugeSVG(ArrayList p1, Fachbedeutungsliste p2, string p3, DateiProtokollant p4, ProgressBar p5, bool p6, string p7) { throw new NotImplementedException(); }
        public static void Pruefe(Datenbestand p1, Fachbedeutungsliste p2, DateiProtokollant p3, Fortschrittswaechter p4, bool p5, bool p6, string p7) { throw new NotImplementedException(); }
    }
}
