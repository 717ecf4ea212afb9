// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Receiver of progress reports. The int is a percentage (0..100); the kind says
    /// whether a run begins, goes on or ends (see ProgressBar). The base class ignores them.</summary>
    public partial class Fortschrittswaechter
    {
        public Fortschrittswaechter() { }
        public virtual void Melde(int prozent, eFortTyp typ) { }
        /// <summary>Stops being the registered watcher, if it is.</summary>
        public virtual void Vernichte() { Umgebung.Entferne(this); }

        /// <summary>Kinds that begin a run.</summary>
        internal static bool IstAnfang(eFortTyp t)
        {
            switch (t)
            {
                case eFortTyp.Anfang: case eFortTyp.Beginn: case eFortTyp.START: case eFortTyp.Initialisiere:
                case eFortTyp.haupt: case eFortTyp.Null: case eFortTyp.Neue_Phase_Prozent:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Kinds that end a run.</summary>
        internal static bool IstEnde(eFortTyp t)
        {
            switch (t)
            {
                case eFortTyp.Ende: case eFortTyp.ENDE: case eFortTyp.eEnde: case eFortTyp.Ende_Phase:
                case eFortTyp.EndeMeldung: case eFortTyp.Fertig: case eFortTyp.Beendet: case eFortTyp.PHASEZ:
                case eFortTyp.FTS_BLOCK:
                    return true;
                default:
                    return false;
            }
        }
    }
}
