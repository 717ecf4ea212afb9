// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Linq;

namespace Oklabi_NET
{
    /// <summary>Transforms single coordinates in place, as Geometrie.Transformiere does.</summary>
    public partial class ProjTransformierer
    {
        bool gitterGemeldet;

        public ProjTransformierer() { }
        /// <summary>p3 asks for the grid file (setting GridFiles); ProjNET reads none, so the
        /// 7-parameter transformation is used either way and that is reported once.</summary>
        public void Transformiere(Koordinate p1, eKoordRefSys p2, bool p3)
        {
            if (p3 && !gitterGemeldet)
            {
                gitterGemeldet = true;
                Fehler.Melde("Gitterdateien werden nicht unterstützt: Transformation mit 7 Parametern", eMeldTyp.Warnung);
            }
            Geometrie g = GeoPunkt.Erzeuge(p1).Transformiere(p2);
            double[] c = g.Punkte.First();
            p1.Setze(c[0], c[1], g.Krs, g.Hoehe);
        }
    }
}
