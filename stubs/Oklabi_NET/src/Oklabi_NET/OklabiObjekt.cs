// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Threading;

namespace Oklabi_NET
{
    public partial class OklabiObjekt
    {
        static long zaehler;
        readonly ulong id = (ulong)Interlocked.Increment(ref zaehler);

        /// <summary>EPSG code of a reference or height system (the enum value, see eKoordRefSys); 0 if it has none.</summary>
        public static int GibEpsgCode(eKoordRefSys p1)
        {
            switch (p1)
            {
                case eKoordRefSys.DHHN92: return 5783;
                case eKoordRefSys.DHHN_2016: return 7837;
                case eKoordRefSys.ETRS89_UTM32: return 25832;
                default: return (int)p1 > 0 && (int)p1 < 57344 ? (int)p1 : 0;
            }
        }
        public ulong GibIdentifizierer() { return id; }
        public static bool IstHoehensystem(eKoordRefSys p1) { return p1 == eKoordRefSys.DHHN92 || p1 == eKoordRefSys.DHHN_2016 || p1 == eKoordRefSys.euref89_dhhn92; }
        public static bool IstKoordRefSys(eKoordRefSys p1) { return GibEpsgCode(p1) != 0 && !IstHoehensystem(p1); }
        /// <summary>Fachobjekt: removes it from its data set; other objects: releases the handle.</summary>
        public void Vernichte() { VernichteIntern(); }
        internal virtual void VernichteIntern() { }
        protected OklabiObjekt() { }
    }
}
