// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eMeldTyp
    {
        Alarm,
        ALARM,
        ALLGEMEIN,
        DbFehler,
        DETAIL,
        Dialog,
        Dramatisch,
        eDiagnose,
        eFehler,
        Error,
        eWarnung,
        Fehler,
        FEHLER,
        fehler,
        FEHLER2,
        fortsetzen,
        Hinweis,
        Info,
        Information,
        Keine,
        keine,
        KEINE_MELDUNG,
        light,
        Meldung,
        meldung,
        MT_WARNUNG,
        NichtSpezifiziert,
        PlugIn,
        Protokoll,
        PROZEDUR,
        STATUS,
        Text,
        Warning,
        Warnung,
        WARNUNG,
        warnung,
        XTERN,
        ZwischenInfo
    }
}
