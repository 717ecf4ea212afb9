// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    public partial class GeoLinie : Geometrie
    {
        public static GeoLinie Erzeuge(GeoPunkt p1)
        {
            var g = (GeoLinie)Neu(eGeoTyp.Linie);
            g.Krs = p1.GibKoordRefSys(); g.Hoehe = p1.GibHoehensystem();
            g.Teile.Add(new List<double[]>());
            g.FuegeHinzu(p1);
            return g;
        }
        public void FuegeHinzu(GeoPunkt p1)
        {
            if (Teile.Count == 0) Teile.Add(new List<double[]>());
            foreach (double[] c in p1.Punkte) Teile[Teile.Count - 1].Add((double[])c.Clone());
        }
        public int GibAnzahlPunkte() { int n = 0; foreach (var t in Teile) n += t.Count; return n; }
        internal protected GeoLinie() { }
    }
}
