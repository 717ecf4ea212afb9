// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eBundesland
    {
        // Stand-in: the states lie between alle and andere (the callers loop over 1 .. andere-1).
        alle,
        BW,
        BY,
        BE,
        BB,
        HB,
        HH,
        HE,
        MV,
        NI,
        NW,
        RP,
        SL,
        SN,
        ST,
        SH,
        TH,
        Autobahn,
        andere,
        keine,
        UNBEKANNT,
        Hessen
    }
}
