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
        public static int GibEpsgCode(eKoordRefSys koordRefSys)
        {
            switch (koordRefSys)
            {
                case eKoordRefSys.DHHN92: return 5783;
                case eKoordRefSys.DHHN_2016: return 7837;
                case eKoordRefSys.ETRS89_UTM32: return 25832;
                default: return (int)koordRefSys > 0 && (int)koordRefSys < 57344 ? (int)koordRefSys : 0;
            }
        }
        public ulong GibIdentifizierer() { return id; }
        public static bool IstHoehensystem(eKoordRefSys koordRefSys) { return koordRefSys == eKoordRefSys.DHHN92 || koordRefSys == eKoordRefSys.DHHN_2016 || koordRefSys == eKoordRefSys.euref89_dhhn92; }
        public static bool IstKoordRefSys(eKoordRefSys koordRefSys) { return GibEpsgCode(koordRefSys) != 0 && !IstHoehensystem(koordRefSys); }
        /// <summary>Fachobjekt: removes it from its data set; other objects: releases the handle.</summary>
        public void Vernichte() { VernichteIntern(); }
        internal virtual void VernichteIntern() { }
        protected OklabiObjekt() { }
    }
}
