// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    public partial class GeoLinie : Geometrie
    {
        public static GeoLinie Erzeuge(GeoPunkt punkt)
        {
            var g = (GeoLinie)Neu(eGeoTyp.Linie);
            g.Krs = punkt.GibKoordRefSys(); g.Hoehe = punkt.GibHoehensystem();
            g.Teile.Add(new List<double[]>());
            g.FuegeHinzu(punkt);
            return g;
        }
        public void FuegeHinzu(GeoPunkt punkt)
        {
            if (Teile.Count == 0) Teile.Add(new List<double[]>());
            foreach (double[] c in punkt.Punkte) Teile[Teile.Count - 1].Add((double[])c.Clone());
        }
        public int GibAnzahlPunkte() { int n = 0; foreach (var t in Teile) n += t.Count; return n; }
        internal protected GeoLinie() { }
    }
}
