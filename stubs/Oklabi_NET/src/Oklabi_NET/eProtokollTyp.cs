// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eProtokollTyp
    {
        Allgemein,
        Arbeit,
        AUS,
        belastend,
        Datei,
        Daten,
        detail,
        ENDE,
        eUndRückmeldung,
        Fehlende,
        fein,
        immer,
        info,
        KEIN,
        Keine,
        KEINE,
        KEINE_ZEITMARKEN,
        keins,
        Log,
        MAX,
        nichts,
        nichtSetzen,
        normal,
        Nutzer,
        Protokoll,
        protokollInNotizblock,
        PT_PROZESS,
        Standard,
        STATUS,
        statusleiste,
        TEE,
        Textdatei,
        txt,
        UMGEBUNG,
        versteckt
    }
}
