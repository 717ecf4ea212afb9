// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eFbGeoTyp
    {
        Flaeche,
        Linie,
        Punkt,
        Text,
        Volumen
    }
}
