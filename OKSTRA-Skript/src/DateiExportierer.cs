/*
 * Runs, checks and describes a batch export of the tool's loaded data set into a file. FuehreAus
 * saves the global local-id, text-pool and thread-count settings and the tool's selected code
 * list. It then changes them to match the operation: the id and text-pool settings only for SQLite
 * output, the thread count and list in any format. It runs the export and restores the saved
 * values in the finally block, whether or not the export threw. Pruefe checks the target path
 * before export, and Beschreibe builds a one-line label from the format, compression and path.
 */
using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für den Export eines Geodatenbestands in eine Datei.
    /// </summary>
    public class DateiExportierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public DateiExportierer() { }

        /// <summary>
        /// Führt eine BatchOperation aus.
        /// </summary>
        /// <param name="oper">die BatchOperation</param>
        /// <param name="tool">der OKSTRAWerkzeug</param>
        /// <param name="progress">ein Fortschrittswaechter</param>
        /// <param name="cancel">Abbruchsignal</param>
        /// <returns></returns>
        public bool FuehreAus(Operation oper, OKSTRAWerkzeug tool, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            // The old values are read before the try block so that the finally block can always
            // restore them, even when a later step throws.
            bool alteEinst_bLokaleId = Umgebung.GibEinstellung<bool>(eEinstellung.bLokaleId);
            bool alteEinst_bTextPool = Umgebung.GibEinstellung<bool>(eEinstellung.bTextPool);
            int alteEinst_iThreadZahl = Umgebung.GibEinstellung<int>(eEinstellung.iThreadZahl);
            Fachbedeutungsliste alteFbl = tool.GewählteFBListe;
            // Set as soon as any one setting differs; the finally block then writes back all four
            // saved values, not just the ones that changed.
            bool passeTemporärAn = false;
            try
            {
                if (oper.SqliteFormat)
                {
                    // The boolean setting is compared with whether LokaleId equals KeepLocal (1),
                    // so the default -1 counts as false; e.g. setting true and LokaleId -1 gives
                    // false != true, and the setting becomes false.
                    if (!(alteEinst_bLokaleId == (oper.LokaleId == Identifikatoren.KeepLocal)))
                    {
                        passeTemporärAn = true;
                        Umgebung.SetzeEinstellung<bool>(eEinstellung.bLokaleId, oper.LokaleId == Identifikatoren.KeepLocal);
                    }
                    if (!(alteEinst_bTextPool == (oper.Textpool == Texte.KeepPool)))
                    {
                        passeTemporärAn = true;
                        Umgebung.SetzeEinstellung<bool>(eEinstellung.bTextPool, oper.Textpool == Texte.KeepPool);
                    }
                }
                // Threads -99 is the Operation default and is mapped to 0 in both the comparison
                // and the assignment; e.g. Threads -99 with a current setting of 4 gives 0 != 4,
                // so the setting becomes 0.
                if (!(alteEinst_iThreadZahl == (oper.Threads == -99 ? 0 : oper.Threads)))
                {
                    passeTemporärAn = true;
                    Umgebung.SetzeEinstellung<int>(eEinstellung.iThreadZahl, oper.Threads == -99 ? 0 : oper.Threads);
                }
                // The list is switched only when both lists exist and their version texts differ;
                // if either is null the current selection stays. Reading oper.Fbliste may build
                // the list from oper.Fbv on first access.
                if (oper.Fbliste != null && alteFbl != null && !oper.Fbliste.GibFblVersion().GibText().Equals(alteFbl.GibFblVersion().GibText()))
                {
                    passeTemporärAn = true;
                    tool.GewählteFBListe = oper.Fbliste;
                }
                // XmlFormat is also true when the format is Unbekannt, so an unset format is
                // passed on as XML.
                tool.Entlade_Bestand(tool.Bestand, oper.XmlFormat, oper.SqliteFormat, oper.Komprimiere, oper.Datei, oper.Dimension, oper.Fortschritt, oper.Profil);
                return true;
            }
            catch (Exception exc)
            {
                // The error is reported and false returned; the finally block still restores the
                // settings.
                Batch.Melde("Fehler: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                return false;
            }
            finally
            {
                if (passeTemporärAn)
                {
                    Umgebung.SetzeEinstellung<bool>(eEinstellung.bLokaleId, alteEinst_bLokaleId);
                    Umgebung.SetzeEinstellung<bool>(eEinstellung.bTextPool, alteEinst_bTextPool);
                    Umgebung.SetzeEinstellung<int>(eEinstellung.iThreadZahl, alteEinst_iThreadZahl);
                    tool.GewählteFBListe = alteFbl;
                }
            }
        }

        /// <summary>
        /// Prüft eine BatchOperation.
        /// </summary>
        /// <param name="oper">die zu prüfende BatchOperation</param>
        /// <param name="tool">der OKSTRAWerkzeug</param>
        /// <returns></returns>
        public bool Pruefe(Operation oper, OKSTRAWerkzeug tool)
        {
            // A null path is rejected before FileInfo is constructed.
            if (oper.Datei == null)
            {
                Batch.Melde("Datei unbekannt", eMeldTyp.Error);
                return false;
            }
            System.IO.FileInfo datei = new System.IO.FileInfo(oper.Datei);
            try
            {
                // An existing file must not be read-only; a new file needs an existing parent
                // directory.
                if (datei.Exists)
                {
                    if (datei.IsReadOnly)
                    {
                        Batch.Melde("Exportdatei " + oper.Datei + " kann nicht überschrieben werden", eMeldTyp.Error);
                        return false;
                    }
                }
                else
                {
                    if (!datei.Directory.Exists)
                    {
                        Batch.Melde("Verzeichnis fehlt für Exportdatei " + oper.Datei, eMeldTyp.Error);
                        return false;
                    }
                }
            }
            catch (System.IO.FileNotFoundException exc)
            {
                string excmess = exc.Message; // für den Debugger
                // If the directory exists, execution falls through to the final return true.
                if (!datei.Directory.Exists)
                {
                    Batch.Melde("Verzeichnis fehlt für Exportdatei " + oper.Datei, eMeldTyp.Error);
                    return false;
                }
            }
            catch (System.UnauthorizedAccessException exc)
            {
                string excmess = exc.Message;
                Batch.Melde("Exportdatei " + oper.Datei + " ist nicht zugreifbar", eMeldTyp.Error);
                return false;
            }
            catch (Exception exc)
            {
                string excmess = exc.Message;
                Batch.Melde("Exportdatei " + oper.Datei + " kann nicht geschrieben werden", eMeldTyp.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gibt eine Kurzbeschreibung zur BatchOperation.
        /// </summary>
        /// <param name="oper">die BatchOperation</param>
        /// <returns>Beschreibungstext</returns>
        public string Beschreibe(Operation oper)
        {
            string s = "Format: " + oper.Format.ToString();
            // Compression is only mentioned for non-SQLite formats.
            if (oper.Komprimiere && !oper.SqliteFormat)
                s += ", komprimiert";
            return "Exportiere geladenen Datenbestand (" + s + ") in Datei " + (oper.Datei == null ? "<fehlt>" : oper.Datei);
        }
    }
}
