// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class GeoLinie : Geometrie
    {
        public static GeoLinie Erzeuge(GeoPunkt p1) { throw new NotImplementedException(); }
        public void FuegeHinzu(GeoPunkt p1) { throw new NotImplementedException(); }
        public int GibAnzahlPunkte() { throw new NotImplementedException(); }
        protected GeoLinie() { }
    }
}
