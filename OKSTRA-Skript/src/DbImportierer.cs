using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für den Import eines Geodatenbestands aus einer Datenbank.
    /// </summary>
    public class DbImportierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public DbImportierer() { }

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
                // Unlike the export, the port is written as given, with no 5432 default. Pruefe
                // rejects -1, so a port must be set. The threads value maps -99 to 0, and verbose
                // is always false.
                string dbConfig = "server=" + oper.Host + "\ndatenbank=" + oper.Datenbank + 
                    "\nschema=" + (oper.Schema != null ? oper.Schema : "public") + "\nport=" + oper.Port.ToString() +
                    "\nuser=" + oper.User + "\npassword=" + oper.Pass + "\nthreads=" + (oper.Threads == -99 ? 0 : oper.Threads).ToString() +
                    "\nverbose=false";
                tool.BatchDbImport(dbConfig, oper.Profil, oper.Fortschritt);
                return true;
            }
            catch (Exception exc)
            {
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
            // For the port only -1 is rejected; no range check is made. The password must be
            // non-blank.
            if (!(oper.Host != null && oper.Host.Trim().Length > 0 && oper.Datenbank != null && oper.Datenbank.Trim().Length > 0
                    && oper.Port != -1 && oper.User != null && oper.User.Trim().Length > 0 && oper.Pass != null && oper.Pass.Trim().Length > 0))
            {
                Batch.Melde("Datenbankparameter unvollständig", eMeldTyp.Error);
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
            return "Importiere Datenbestand aus Datenbank";
        }
    }
}
