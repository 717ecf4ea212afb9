using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für die Migration eines Geodatenbestands.
    /// </summary>
    public class Migrierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public Migrierer() { }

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
            // A stock that already has the target version only gets a warning and counts as
            // success. When no stock is loaded, the check and migration still run.
            if (tool.Bestand != null && tool.Bestand.GibVersion().IstGleich(oper.ZielVersion))
            {
                Batch.Melde("Migration: Bestand besitzt bereits die Zielversion", eMeldTyp.Warning);
                return true;
            }
            // FuehreAus runs Pruefe itself, so an invalid target version fails here even if the
            // batch skipped the check. Pruefe has already reported the reason.
            if (Pruefe(oper, tool))
            {
                try
                {
                    tool.migriereBatch(oper.ZielVersion, oper.Fortschritt);
                    return true;
                }
                catch (Exception exc)
                {
                    Batch.Melde("Fehler: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft eine BatchOperation.
        /// </summary>
        /// <param name="oper">die zu prüfende BatchOperation</param>
        /// <param name="tool">der OKSTRAWerkzeug</param>
        /// <returns></returns>
        public bool Pruefe(Operation oper, OKSTRAWerkzeug tool)
        {
            // A "?" anywhere in the version text means no valid target version was given.
            if (oper.ZielVersion == null || oper.ZielVersion.GibText().IndexOf("?") >= 0)
            {
                Batch.Melde("Migration: keine gültige Zielversion angegeben", eMeldTyp.Error);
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
            return "Migriere geladenen Datenbestand in Version " + oper.ZielVersion.GibText(true);
        }
    }
}
