// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eFortTyp
    {
        Anfang,
        Beendet,
        Beginn,
        betrag,
        eEnde,
        Ende,
        ENDE,
        Ende_Phase,
        EndeMeldung,
        fein,
        Fertig,
        FTS_BLOCK,
        haupt,
        Initialisiere,
        Neue_Phase_Einheit,
        Neue_Phase_Prozent,
        Null,
        PHASEZ,
        RELATIV,
        Setze,
        START,
        Verarbeitung,
        Zeichen,
        zähler
    }
}
