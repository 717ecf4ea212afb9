using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für die Korrektur eines Geodatenbestands.
    /// </summary>
    public class Korrigierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public Korrigierer() { }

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
                // The Korrektur getter never returns null and always returns lowercase text.
                tool.BatchStatKorrektur(oper.Korrektur, oper.Fortschritt);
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
            bool errorFree = true;
            // The getter lowercases the value and maps null to "". So "M" and "KM" pass, and a
            // missing value is reported as an empty mode.
            if (oper.Korrektur != "m" && oper.Korrektur != "km")
            {
                Batch.Melde("Korrekturmods: " + oper.Korrektur + " ist unzulässig.", eMeldTyp.Error);
                errorFree = false;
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
            string s = "";
            // The mode texts follow the code exactly: "m" and "km" each select one direction, and
            // anything else is described as unknown.
            if (oper.Korrektur == "m")
                s = "Station bei Strassenpunkten von m nach km";
            else if (oper.Korrektur == "km")
                s = "Station bei Strassenpunkten von km nach m";
            else
                s = "unbekannter Parameter (" + oper.Korrektur + ")";
            return "Korrigiere geladenen Datenbestand: " + s;        
        }
    }
}
