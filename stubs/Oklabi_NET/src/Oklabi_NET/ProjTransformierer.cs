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
        /// <summary>mitGitterdatei asks for the grid file (setting GridFiles); ProjNET reads none, so the
        /// 7-parameter transformation is used either way and that is reported once.</summary>
        public void Transformiere(Koordinate koordinate, eKoordRefSys zielsystem, bool mitGitterdatei)
        {
            if (mitGitterdatei && !gitterGemeldet)
            {
                gitterGemeldet = true;
                Fehler.Melde("Gitterdateien werden nicht unterstützt: Transformation mit 7 Parametern", eMeldTyp.Warnung);
            }
            Geometrie g = GeoPunkt.Erzeuge(koordinate).Transformiere(zielsystem);
            double[] c = g.Punkte.First();
            koordinate.Setze(c[0], c[1], g.Krs, g.Hoehe);
        }
    }
}
