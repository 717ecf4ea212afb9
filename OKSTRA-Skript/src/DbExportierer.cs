/*
 * Exports the tool's loaded data set into a database by passing a newline-separated list of
 * key=value lines to tool.BatchDbExport. Pruefe checks the connection parameters and the SQL
 * script files. It also writes defaults back into the operation: Dimension -1 becomes 3 and
 * Kodierung Unbekannt becomes UTF8. FuehreAus writes Dimension as it stands, so without Pruefe the
 * line would read dimension=-1. All three methods report problems through Batch.Melde.
 */
using System;
using System.Text;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für den Export eines Geodatenbestands in eine Datenbank.
    /// </summary>
    public class DbExportierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public DbExportierer() { }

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
            try
            {
                // Defaults are filled in here: a null schema becomes "public", Port -1 becomes
                // 5432 and Threads -99 becomes 0; e.g. Port -1 and Threads -99 yield "port=5432"
                // and "threads=0". Only Latin1 is written as LATIN1; every other encoding,
                // Unbekannt included, is written as UTF8. Srs is written as its integer enum
                // value.
                string dbConfig = "server=" + oper.Host + "\ndatenbank=" + oper.Datenbank +
                    "\nschema=" + (oper.Schema != null ? oper.Schema : "public") + "\nport=" +
                    (oper.Port == -1 ? 5432 : oper.Port).ToString() + "\nuser=" + oper.User +
                    "\npassword=" + oper.Pass + "\nthreads=" + (oper.Threads == -99 ? 0 : oper.Threads).ToString() +
                    "\nencoding=" + (oper.Kodierung == Zeichenkodierung.Latin1 ? "LATIN1" : "UTF8") +
                    "\ndimension=" + oper.Dimension.ToString() +
                    "\ncoordrefsys=" + ((int)oper.Srs).ToString() +
                    "\ngenericgeometry=" + (oper.Generisch ? "true" : "false") +
                    "\nexpress=" + (oper.ExpressGeo ? "true" : "false") +
                    "\nreducegeometry=" + (oper.Reduzieren ? "true" : "false");
                // The lokal and textpool lines are only added when the value equals 1; otherwise
                // the key is left out entirely.
                if (oper.LokaleId == Identifikatoren.KeepLocal)
                {
                    dbConfig += "\nlokal=true";
                }
                if (oper.Textpool == Texte.KeepPool)
                {
                    dbConfig += "\ntextpool=true";
                }
                // Each script becomes its own repeated key line, in list order, and all initscript
                // lines come before all sqlscript lines.
                foreach (string skriptI in oper.InitSkripte)
                {
                    dbConfig += "\ninitscript=" + skriptI;
                }
                foreach (string skriptF in oper.SQLSkripte)
                {
                    dbConfig += "\nsqlscript=" + skriptF;
                }
                tool.BatchDbExport(dbConfig, oper.Profil, oper.Fortschritt);
                return true;
            }
            catch (Exception exc)
            {
                // Any exception from building the configuration or from the export is reported,
                // and false is returned.
                Batch.Melde("Fehler: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                return false;            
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
            // Errors are collected instead of returning early, so every problem in the operation
            // is reported in one pass.
            bool errorFree = true;
            // Port accepts -1, which means the default, or 1 to 65535, and rejects 0 and values
            // below -1. Host, database, user and password must be non-null and not blank after
            // Trim.
            if (!(oper.Host != null && oper.Host.Trim().Length > 0 && oper.Datenbank != null && oper.Datenbank.Trim().Length > 0
                    && oper.Port >= -1 && oper.Port != 0 && oper.Port <= 65535 && oper.User != null && oper.User.Trim().Length > 0 && 
                    oper.Pass != null && oper.Pass.Trim().Length > 0))
            {
                Batch.Melde("Datenbankparameter unvollständig", eMeldTyp.Error);
                errorFree = false;
            }
            // This changes the operation itself, so FuehreAus later sees 3.
            if (oper.Dimension == -1)
                oper.Dimension = 3;
            else if (oper.Dimension < 2 || oper.Dimension > 3)
            {
                Batch.Melde("Dimension der Geometrie ungültig, nur 2 oder 3 erlaubt", eMeldTyp.Error);
                errorFree = false;
            }
            if (oper.Kodierung == Zeichenkodierung.Unbekannt)
                oper.Kodierung = Zeichenkodierung.UTF8;
            foreach (string skriptF in oper.SQLSkripte)
            {
                string skriptInhalt = null;
                // Each script path must exist and is then read to the end with the system default
                // encoding; a read failure is reported with the exception message.
                System.IO.FileInfo skriptDatei = new System.IO.FileInfo(skriptF);    
                if (!skriptDatei.Exists)
                {
                    Batch.Melde("SQL-Skriptdatei nicht gefunden " + skriptF, eMeldTyp.Error);
                    errorFree = false;
                }
                else
                {
                    System.IO.StreamReader reader = new System.IO.StreamReader(skriptDatei.FullName, System.Text.Encoding.Default);
                    try
                    {
                        skriptInhalt = reader.ReadToEnd();
                    }
                    catch (Exception exc)
                    {
                        Batch.Melde("SQL-Skriptdatei nicht lesbar " + skriptF + "\n" + exc.Message, eMeldTyp.Error);
                        errorFree = false;
                    }
                }
            }
            return errorFree;
        }

        /// <summary>
        /// Gibt eine Kurzbeschreibung zur BatchOperation.
        /// </summary>
        /// <param name="oper">die BatchOperation</param>
        /// <returns>Beschreibungstext</returns>
        public string Beschreibe(Operation oper)
        {
            return "Exportiere geladenen Datenbestand in Datenbank";
        }
    }
}
