// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oklabi_NET
{
    public partial class GeoFlaeche : Geometrie
    {
        /// <summary>An area bounded by the line (closed if it is not).</summary>
        public static GeoFlaeche Erzeuge(GeoLinie linie)
        {
            var g = (GeoFlaeche)Neu(eGeoTyp.Flaeche);
            g.Krs = linie.GibKoordRefSys(); g.Hoehe = linie.Hoehe;
            var ring = linie.Punkte.Select(c => (double[])c.Clone()).ToList();
            if (ring.Count > 0 && (ring[0][0] != ring[ring.Count - 1][0] || ring[0][1] != ring[ring.Count - 1][1])) ring.Add((double[])ring[0].Clone());
            g.Teile.Add(ring);
            return g;
        }
        public int GibAnzahlPunkte() { return Punkte.Count(); }
        internal protected GeoFlaeche() { }
    }
}
