using GemeinsameDelegaten;
using Transaktion.DLL;
using System.Windows.Forms;
using FeatureLookup;
using Oklabi.DB;
using Oklabi;
using static Oklabi.OL_Base;
using static Oklabi.OL_GPOklabi;
using static Oklabi.OL_VBDatenbanken;
using static Oklabi.OL_VBFunktionen;
using static Oklabi.OL_IVUndOklabi;
using OklabiPruef;

namespace OKSTRAWerkzeug
{
    public partial class OKSTRAWerkzeug : NavigatorForm
    {
        public delegate void Melder(string text);

        public enum Transformationsart
        {
            /// <summary>
            /// Unbekannt comes first, so it equals 0 and is what any unassigned Transformationsart
            /// field holds by default.
            /// </summary>
            Unbekannt,
            transformieren,
            initialisieren,
            austauschen,
            entfernen
        }
    }
}
