// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eAufzaehlungen
    {
        eBundesland,
        eEinstellung,
        eKoordRefSys,
        esKoordRefSys,
        eTyp,
        Koord_Ref_Sys,
        KoordRefSys,
        KOORDREFSYS,
        OKSTRA_KoordRefSys,
        tDatentyp,
        tEinheit,
        Typ,
        TYP
    }
}
