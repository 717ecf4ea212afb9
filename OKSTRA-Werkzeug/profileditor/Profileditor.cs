using System;
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Start des Profileditors: das OKSTRA-Werkzeug im Profileditor-Modus.
    /// </summary>
    static class Profileditor
    {
        [System.STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new OKSTRAWerkzeug(true));
        }
    }
}
