// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum FortTyp
    {
        ABSCHLUSS,
        INKREMENTIERE,
        SETZE_WERT
    }
}
