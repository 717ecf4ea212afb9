using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Hauptklasse. Behandelt auch globale Fehler
    /// </summary>
    static class Tools
    {

        #region Membervariablen
        static OKSTRAWerkzeug tool;
        const string FP = "Honi soit qui mal y pense";
        #endregion

        /// <summary>
        /// Startroutine. Ab hier beginnt das Programm.
        /// </summary>
        [System.STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before the first window is created, otherwise Windows Forms throws.
            Application.SetCompatibleTextRenderingDefault(false);

            // Hauptklasse erzeugen
            tool = new OKSTRAWerkzeug(false);

            // Eventhandler zur Fehlerbehandlung setzen
            Application.ThreadException += new ThreadExceptionEventHandler(UnhandledExceptionCatcher);

            // Optionen prüfen
            string[] l_cmd = Environment.GetCommandLineArgs();
            // Element 0 is the program path, so the switches read here start at position 2 and
            // position 1 is never inspected.
            if ((l_cmd != null) && (l_cmd.Length > 2))
            {
                if (l_cmd[2].Equals("depending"))
                {
                    tool.IsDepending = true;
                }

                // The profile switches are read only when at least seven elements exist, at the
                // fixed order "-profildatei" value "-profilname" value, each name matched
                // case-sensitively.
                if (l_cmd.Length > 6)
                {
                    if (l_cmd[3].Equals("-profildatei"))
                        tool.Profildatei = l_cmd[4];
                    if (l_cmd[5].Equals("-profilname"))
                        tool.Profilname = l_cmd[6];
                }
            }

            // Hauptroutine laufen lassen.
            Application.Run(tool);
        }

        /// <summary>
        /// Wird automatisch von der EventMaschine bei allen nicht behandelten Fehlern aufgerufen.<br/>
        /// Es wird eine Fehlermeldung ausgegeben und ein Fehlerprotokoll geöffnet.
        /// </summary>
        /// <param name="sender">Wird ignoriert.</param>
        /// <param name="ex">Fehlercontainerklasse für die Fehlermeldung.</param>
        private static void UnhandledExceptionCatcher(object sender, ThreadExceptionEventArgs ex)
        {
            // Ist beim Schliessen ein Fehler aufgetreten geben wir diesen aus und schließen die Anwendung
            try
            {
                // From now on a further unhandled error goes to RundownExceptionCatcher, so an
                // error while reporting or closing does not re-enter this handler.
                Application.ThreadException -= UnhandledExceptionCatcher;
                Application.ThreadException += new ThreadExceptionEventHandler(RundownExceptionCatcher);
                // Anwendung über den Fehler informieren
                Exception e = ex.Exception;
                // Failures while locating or opening the error log are swallowed so the user
                // dialog below still appears.
                try
                {
                    if (tool != null)
                    {
                        string l_pfad = tool.GibProtokollPfad();
                        if ((l_pfad != null) && (l_pfad.Length > 0))
                        {
                            FileInfo l_datei = new FileInfo(l_pfad);
                            if (l_datei.Exists)
                            {
                                // error.log is placed beside the existing protocol file, e.g.
                                // C:\Daten\lauf.prot gives C:\Daten\error.log; a root folder such
                                // as C:\ already ends in a backslash.
                                string l_error_pfad = l_datei.Directory.FullName;
                                if (!l_error_pfad.EndsWith("\\"))
                                {
                                    l_error_pfad += "\\";
                                }
                                l_error_pfad += "error.log";
                                Protokoll.ÖffneDatei(l_error_pfad);
                            }
                        }
                    }
                }
                catch (Exception exs)
                {
                    string l_hilf = exs.Message;
                }

                // Anwendung entscheiden überlassen ob das Programm schon beendet werden soll
                if (OKSTRAWerkzeug.MessageBoxShow("Es ist ein interner Fehler aufgetreten, so dass die Anwendung beendet werden muss."
                    + "\nSie können zuvor die Fehlermeldung anzeigen lassen. Bitte wählen Sie:"
                    + "\n\nJa:\t\tSofort beenden"
                    + "\nNein:\t\tDetails anzeigen", "Fehler",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error,
                    DialogResult.Yes) == DialogResult.No)
                {
                    // "No" shows the details, while "Yes", the default, only writes the error to
                    // the log.
                    Fehlermeldung.KritischerFehler(e.ToString(), "Unerwarteter Systemfehler");
                }
                else
                {
                    Protokoll.Schreibe(e.ToString(), Protokoll.Ebene.Fehler);
                }

                // The log is closed before the main form is closed.
                Protokoll.SchließeDatei();
            }
            finally
            {
                // Wir schließen die Anwendung obwohl ein Fehler anliegt, da er nun schwer behebar sein könnte
                tool.Schließe();
            }
        }

        private static void RundownExceptionCatcher(object sender, ThreadExceptionEventArgs ex)
        {
            OKSTRAWerkzeug.MessageBoxShow("Unerwarteter Systemfehler beim Schliessen der Anwendung:\n" + ex.Exception.Message, "Unerwarteter Systemfehler",
            MessageBoxButtons.OK, MessageBoxIcon.Error,
                DialogResult.No);
            Application.Exit();
        }

    }
}
