using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für die Konsistenzprüfung eines Geodatenbestands.
    /// </summary>
    public class Pruefer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public Pruefer() { }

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
                // If Pruefe did not run, reading Profil and Fbliste here can start their lookups.
                // Either one is null when no profile or Fbv was given.
                tool.prüfeBatch(oper.Profil, oper.Fbliste, oper.Fortschritt);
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
            try  // wegen Umgebungserzeugung
            {
                // A profile is required only when a name or a file was given. Without either, the
                // check passes and no lookup takes place.
                if (oper.Profilname != null || oper.Profildatei != null)
                    errorFree = (oper.Profil != null);
            }
            catch (Exception exc)
            {
                Batch.Melde("Fehler bei Erzeugung Profil: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                errorFree = false;
            }
            try  // wegen Umgebungserzeugung
            {
                // &= keeps an earlier profile failure. A code list is required only when Fbv is
                // set.
                if (oper.Fbv != null)
                    errorFree &= (oper.Fbliste != null);
            }
            catch (Exception exc)
            {
                Batch.Melde("Fehler bei Erzeugung Fachbedeutungsliste: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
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
            // Reading Profil may start the lookup here, together with its error messages.
            if (oper.Profil != null)
                s += ", Profil: " + oper.Profil.GibName() + " (" + oper.Profil.GibDateiname() + ")";
            if (oper.Fbv != null)
                s += ", Fachbedeutungslisten-Version: " + oper.Fbv.GibText();
            return "Prüfe geladenen Datenbestand auf Konsistenz" + s;        
        }
    }
}
