// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eGeoTyp
    {
        // Stand-in: spellings of the same geometry kind share one number.
        keine,
        Punkt,
        Linie,
        MultiLinie,
        Flaeche,
        Volumen,
        text,
        PUNKT = Punkt,
        LINIE = Linie,
        STRECKE = Linie,
        eGeoKurve = Linie,
        FLAECHE = Flaeche,
        KOERPER = Volumen
    }
}
