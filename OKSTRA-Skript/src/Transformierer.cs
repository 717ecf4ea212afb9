using System;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Exekutor-Klasse für die Transformation eines Geodatenbestands.
    /// </summary>
    public class Transformierer : IExekutor
    {
        /// <summary>
        /// Konstruktor. Im Moment gibt es keine individuellen Einstellungen.
        /// </summary>
        public Transformierer() { }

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
                // Srs is passed unchanged. Pruefe limits which systems get this far.
                tool.transformBatch(oper.Srs, oper.Fortschritt);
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
            // Only the reference systems listed here are accepted, and any other value is rejected
            // with a message. A system added to eKoordRefSys must also be added here to become
            // usable.
            switch (oper.Srs)
            {
                case eKoordRefSys.EPSG0:
                case eKoordRefSys.EPSG160:
                case eKoordRefSys.EPSG170:
                case eKoordRefSys.EPSG2397:
                case eKoordRefSys.EPSG2398:
                case eKoordRefSys.EPSG2399:
                case eKoordRefSys.EPSG4937:
                case eKoordRefSys.EPSG4979:
                case eKoordRefSys.EPSG25832:
                case eKoordRefSys.EPSG25833:
                case eKoordRefSys.EPSG31466:
                case eKoordRefSys.EPSG31467:
                case eKoordRefSys.EPSG31468:
                case eKoordRefSys.EPSG31469: 
                    break;
                default:
                    Batch.Melde("Transformation: " + oper.Srs.ToString() + " ist unzulässig.", eMeldTyp.Error);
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
            return "Transformiere geladenen Datenbestand in Ziel-Koordinatenreferenz- oder Höhensystem";
        }
    }
}
