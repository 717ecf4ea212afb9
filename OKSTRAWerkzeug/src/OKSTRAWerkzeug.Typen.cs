/*
 * Declares, inside the partial form class, a delegate taking one string and a five-value enum.
 */
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{
    public partial class OKSTRAWerkzeug : NavigatorForm
    {
        public delegate void Melder(string text);

        public enum Transformationsart
        {
            /// <summary>
            /// First member, so value zero and the enum's default.
            /// </summary>
            Unbekannt,
            transformieren,
            initialisieren,
            austauschen,
            entfernen
        }
    }
}
