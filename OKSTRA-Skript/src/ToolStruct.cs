using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Haupttyp einer Datenbestandsoperationen.
    /// </summary>
    public enum Operationsart : int
    {
        /// <summary>
        /// Unbekannte Operation und Standardwert
        /// </summary>
        Unbekannt = 0,
        /// <summary>
        /// Geodatenquelle laden
        /// </summary>
        Import = 1,
        /// <summary>
        /// Geodatenquelle sichern
        /// </summary>
        Export = 2,
        /// <summary>
        /// Prüfung des (im Speicher) geladenen Geodatenbestadns
        /// </summary>
        Check = 3,
        /// <summary>
        /// Korrektur bekannter Fehler in älteren Datenmodellversionen
        /// </summary>
        Korrektur = 4,
        /// <summary>
        /// Datenmigration
        /// </summary>
        Migration = 5,
        /// <summary>
        /// Transformation der Datenhaltungssystems
        /// </summary>
        Transformation = 6
    }

    /// <summary>
    /// Typ des Datenspeichers.
    /// </summary>
    public enum Datenart : int
    {
        /// <summary>
        /// Unbekannte Operation und Standardwert
        /// </summary>
        Unbekannt = 0,
        /// <summary>
        /// Datei
        /// </summary>
        Datei = 1,
        /// <summary>
        /// Datenbank
        /// </summary>
        Datenbank = 2,
        /// <summary>
        /// Geodatendienst (WFS)
        /// </summary>
        Service = 3
    }


    /// <summary>
    /// Dateiformat von Geodatendateien
    /// </summary>
    public enum Datenformat : int
    {
        /// <summary>
        /// Unbekannt
        /// </summary>
        Unbekannt = 0,
        /// <summary>
        /// OKSTRA-XML (GML3L1-Profil)
        /// </summary>
        XML = 1,
        /// <summary>
        /// OKSTRA-CTE
        /// </summary>
        CTE = 2,
        /// <summary>
        /// Sqlite
        /// </summary>
        SQLite = 3
    }

    /// <summary>
    /// Kodierung für kodierungslose Dateiformate
    /// </summary>
    public enum Zeichenkodierung : int
    {
        /// <summary>
        /// Unbekannt
        /// </summary>
        Unbekannt = 0,
        /// <summary>
        /// UTF8
        /// </summary>
        UTF8 = 1,
        /// <summary>
        /// ISO 8859 1
        /// </summary>
        Latin1 = 2,
        /// <summary>
        /// Windows 1252
        /// </summary>
        Windows1252 = 3
    }

    /// <summary>
    /// Kompression von Geodatendateien
    /// </summary>
    public enum Datenkompression : int
    {
        /// <summary>
        /// Unbekannt
        /// </summary>
        Unbekannt = 0,
        /// <summary>
        /// Keine Kompression
        /// </summary>
        Ohne = 1,
        /// <summary>
        /// gzip
        /// </summary>
        gz = 2
    }

    /// <summary>
    /// Werte für Operation.LokaleId
    /// </summary>
    public static class Identifikatoren
    {
        /// <summary>
        /// Lokale Objektidentifikatoren beibehalten
        /// </summary>
        public const int KeepLocal = 1;
    }

    /// <summary>
    /// Werte für Operation.Textpool
    /// </summary>
    public static class Texte
    {
        /// <summary>
        /// Texte im Textpool ablegen
        /// </summary>
        public const int KeepPool = 1;
    }

    /// <summary>
    /// Ein Exekutor für die verschiedenen BatchOperationen.
    /// </summary>
    public interface IExekutor
    {
        /// <summary>
        /// Exekution der BatchOperation.
        /// </summary>
        /// <param name="oper">Eine Operation</param>
        /// <param name="tool">der OKSTRA-Werkzeug</param>
        /// <param name="progress">ein Fortschrittswaechter</param>
        /// <param name="cancel">Abbruchsignal</param>
        /// <returns>true bei Erfolg</returns>
        bool FuehreAus(Operation oper, OKSTRAWerkzeug tool, Fortschrittswaechter progress, Abbruchsignal cancel);

        /// <summary>
        /// Konsistenzprüfung der BatchOperation.
        /// </summary>
        /// <param name="oper">Eine Operation</param>
        /// <param name="tool">der OKSTRA-Werkzeug</param>
        /// <returns>true bei Erfolg</returns>
        bool Pruefe(Operation oper, OKSTRAWerkzeug tool);

        /// <summary>
        /// Kurzbeschreibung der BatchOperation.
        /// </summary>
        /// <param name="oper">Eine Operation</param>
        /// <returns>Beschreibung</returns>
        string Beschreibe(Operation oper);
    }
}
