// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Oklabi_NET;

namespace OklabiPruefNET
{
    /// <summary>Shows an SVG file: URL is its file:// address, Zeige opens it with the system's
    /// ordinary call (xdg-open off Windows). DateiHalten records whether the caller wants the file kept.</summary>
    public partial class Geometrieanzeige
    {
        private readonly string datei;

        public Geometrieanzeige(string dateiname)
        {
            if (string.IsNullOrWhiteSpace(dateiname)) throw new Ausnahme("Es wurde keine SVG-Datei angegeben.", eMeldTyp.Fehler);
            datei = Path.GetFullPath(Umgebung.Pfad(dateiname));
        }

        public void Zeige()
        {
            if (!File.Exists(datei)) throw new Ausnahme("Die Datei \"" + datei + "\" existiert nicht.", eMeldTyp.Fehler);
            // Off Windows the desktop's opener is asked directly (Mono's shell execute finds no viewer for a file).
            ProcessStartInfo start = Path.DirectorySeparatorChar == '\\' ? new ProcessStartInfo(datei) : new ProcessStartInfo("xdg-open", "\"" + datei + "\"");
            try { start.UseShellExecute = true; Process.Start(start); }
            catch (Exception ex) { throw Ausnahme.Verpacke("Die Datei \"" + datei + "\" kann nicht angezeigt werden", ex); }
        }

        public bool DateiHalten { get; set; }
        public string URL { get { return new Uri(datei).AbsoluteUri; } }
    }
}
