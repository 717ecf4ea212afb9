// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum MeldenTyp
    {
        LOKAL = (int)eMeldTyp.Hinweis // callers cast it to eMeldTyp: a local note, no error
    }
}
