using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für den Import eines Geodatenbestands aus einer Datei.
    /// </summary>
    public class DateiImportierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public DateiImportierer() { }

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
                // Only the SQLite flag is passed. Any exception from loading is logged and turned
                // into false instead of being propagated.
                tool.LadeOkstraDatei(oper.Datei, oper.SqliteFormat, oper.Fortschritt, oper.Profil);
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
            // FileInfo throws on a null path, so a missing name is reported here.
            if (oper.Datei == null)
            {
                Batch.Melde("Datei unbekannt", eMeldTyp.Error);
                return false;
            }
            System.IO.FileInfo datei = new System.IO.FileInfo(oper.Datei);
            // Only existence is checked. A file that exists but cannot be read fails later in
            // FuehreAus and is reported there.
            if (!datei.Exists)
            {
                Batch.Melde("Importdatei " + oper.Datei + " existiert nicht", eMeldTyp.Error);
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
            return "Importiere Datenbestand aus Datei " + (oper.Datei == null ? "<fehlt>" : oper.Datei);
        }
    }
}
