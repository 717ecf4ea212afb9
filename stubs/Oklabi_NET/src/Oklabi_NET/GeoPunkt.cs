// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    public partial class GeoPunkt : Geometrie
    {
        double[] P { get { return Teile.Count > 0 && Teile[0].Count > 0 ? Teile[0][0] : new[] { double.NaN, double.NaN, double.NaN }; } }

        public static GeoPunkt Erzeuge(Koordinate koordinate)
        {
            var g = (GeoPunkt)Neu(eGeoTyp.Punkt);
            g.Krs = koordinate.GibKoordRefSys(); g.Hoehe = koordinate.GibHoehensystem();
            g.Teile.Add(new List<double[]> { new[] { koordinate.X(), koordinate.Y(), koordinate.ZRoh } });
            return g;
        }
        public eKoordRefSys GibHoehensystem() { return Hoehe; }
        public double X() { return P[0]; }
        public double Y() { return P[1]; }
        /// <summary>The height; 0 when the point has none.</summary>
        public double Z() { return double.IsNaN(P[2]) ? 0 : P[2]; }
        internal protected GeoPunkt() { }
    }
}
