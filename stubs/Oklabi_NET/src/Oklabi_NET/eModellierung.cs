// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eModellierung
    {
        DKM,
        EA_Modell,
        Explizit,
        Express,
        Fachlich,
        Formal,
        GEOMETRIEMODELL,
        Lattice,
        MODELLIERUNG_OBJEKTLITERAL,
        MUML,
        OKSTRA,
        Relational,
        SQL,
        STANDARD,
        UML,
        Uml
    }
}
