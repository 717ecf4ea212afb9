// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eBundesland
    {
        alle,
        andere,
        Autobahn,
        BB,
        BE,
        BW,
        BY,
        HB,
        HE,
        Hessen,
        HH,
        keine,
        MV,
        NI,
        NW,
        RP,
        SH,
        SL,
        SN,
        ST,
        TH,
        UNBEKANNT
    }
}
