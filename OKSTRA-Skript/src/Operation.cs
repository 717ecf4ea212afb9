using System;
using Oklabi_NET;
using Version = Oklabi_NET.Version;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Eine Aktions-Klasse für Datenbestandsoperationen.
    /// </summary>
    public class Operation
    {
        /// <summary>
        /// Ein Exekutor zur Operation
        /// </summary>
        private IExekutor exekutor = null;
        /// <summary>
        /// Liste der Skripte, die zur Erstellung des Datenbankschemas genutzt werden.
        /// </summary>
        private System.Collections.Generic.List<string> finalscripts = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Liste der Skripte für die Erstellung von Funktionen und Prozeduren in der Datenbank, die zur Erstellung des Datenbankschemas genutzt werden.
        /// </summary>
        private System.Collections.Generic.List<string> initscripts = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Durchzuführende Aktion,
        /// </summary>
        private Operationsart aktion = Operationsart.Unbekannt;
        /// <summary>
        /// Art der zu migrierenden Daten (Datei oder Datenbank)
        /// </summary>
        private Datenart daten = Datenart.Unbekannt;
        /// <summary>
        /// Dateiformat
        /// </summary>
        private Datenformat format = Datenformat.Unbekannt;
        /// <summary>
        /// Dateikompression
        /// </summary>
        private Datenkompression kompression = Datenkompression.Unbekannt;
        /// <summary>
        /// Protokolldatei
        /// </summary>
        private string protokoll;
        /// <summary>
        /// Datei, aus der zu importieren ist, oder in die der Bestand zu exportieren ist.
        /// </summary>
        private string datei;
        /// <summary>
        /// Datenbank-Host
        /// </summary>
        private string host;
        /// <summary>
        /// Datenbank-Name
        /// </summary>
        private string database;
        /// <summary>
        /// Datenbank-Schema
        /// </summary>
        private string schema;
        /// <summary>
        /// Datenbank-Benutzer
        /// </summary>
        private string user;
        /// <summary>
        /// Datenbank-Passwort des Benutzers.
        /// </summary>
        private string pass;
        /// <summary>
        /// Server-Url
        /// </summary>
        private string serverUrl;
        /// <summary>
        /// Datenbank-Tcp/Ip-Port
        /// </summary>
        private int port = -1;
        /// <summary>
        /// Dimension des Geometrietyps.
        /// </summary>
        private int dimension = -1;
        /// <summary>
        /// Das Koordinatenreferenzsystem.
        /// </summary>
        private eKoordRefSys srs = eKoordRefSys.Unbekannt;
        /// <summary>
        /// Typ der Datei-Zeichenkodierung
        /// </summary>
        private Zeichenkodierung encoding = Zeichenkodierung.Unbekannt;
        /// <summary>
        /// true, wenn Bestand generisch exportier werden soll, ansonsten wird er OKSTRA-spezifisch exportiert.
        /// </summary>
        private bool generisch = true;
        /// <summary>
        /// true, wenn Bestand vereinfacht exportiert werden soll, ansonsten wird er unter Erhalt aller Kreisbögen exportiert.
        /// </summary>
        private bool reduzieren = true;
        /// <summary>
        /// true, wenn Geometrietypen in den Schemadefinitionen durch die generischen Geometrietypen (Point ... GeometryCollection) ersetzt werden.
        /// </summary>
        private bool expressgeo = false;
        /// <summary>
        /// true, wenn Fehler im Datenbankschema überhaupt nicht berücksichtigt werden sollen.
        /// </summary>
        private bool ignoriereschemafehler = false;
        /// <summary>
        /// true, wenn Fehler in den Daten keinen Abbruch des Imports bewirken sollen.
        /// </summary>
        private bool ignoriereladefehler = false;
        /// <summary>
        /// true, wenn die Objektidentifer lokal sind.
        /// </summary>
        private int lokaleId = -1;
        /// <summary>
        /// true, wenn Texte in einem Textpool zentralisiert werden sollen.
        /// </summary>
        private int textPool = -1;
        /// <summary>
        /// Ziel-Datenmodell-Version.
        /// </summary>
        private Version zielVersion;
        /// <summary>
        /// Version der zur Prüfung zu nutzenden Fachbedeutungsliste.
        /// </summary>
        private FblVersion fbv;
        /// <summary>
        /// Konkrete Fachbedeutungsliste
        /// </summary>
        private Fachbedeutungsliste fbliste;
        /// <summary>
        /// Prüfprofil.
        /// </summary>
        private Profil profil;
        /// <summary>
        /// Name der Datei zu einem Profil
        /// </summary>
        private string profildatei;
        /// <summary>
        /// Name des Prüfprofils.
        /// </summary>
        private string profilname;
        /// <summary>
        /// Set while FindeProfil runs, so the Profil getter does not start a second lookup during
        /// it.
        /// </summary>
        bool profilLesend = false;
        /// <summary>
        /// Fortschrittswaechter.
        /// </summary>
        private Fortschrittswaechter progress = null;
        /// <summary>
        /// Korrekturparameter.
        /// </summary>
        private string korrektur;
        /// <summary>
        /// Anzahl der zu nutzenden Threads
        /// </summary>
        private int threads = -99;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Operation() { }

        /// <summary>
        /// Destruktor: gibt interne Ressourcen frei.
        /// </summary>
        ~Operation()
        {
            // Assigning null through the setters releases the held objects via Vernichte. Clearing
            // the fields directly would skip that.
            Profil = null;
            Fbliste = null;
            try
            {
                Fbv = null;
            }
            catch (Exception exc)
            {
                Batch.Melde("Fehler bei Freigabe FBL-Version: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
            }
        }

        /// <summary>
        /// Gibt den Exekutor der Operation.
        /// </summary>
        public IExekutor Exekutor
        {
            // The executor is created on first access and cached. Changing Aktion or Daten
            // afterwards does not replace it.
            get
            {
                if (exekutor == null)
                {
                    // An unknown action gives null. So does Export or Import with any Datenart
                    // other than Datei or Datenbank, for example Service.
                    switch (aktion)
                    {
                        case Operationsart.Check: exekutor = new Pruefer(); break;
                        case Operationsart.Korrektur: exekutor = new Korrigierer(); break;
                        case Operationsart.Export:
                            if (daten == Datenart.Datei)
                                exekutor = new DateiExportierer();
                            else if (daten == Datenart.Datenbank)
                                exekutor = new DbExportierer();
                            break;
                        case Operationsart.Import:
                            if (daten == Datenart.Datei)
                                exekutor = new DateiImportierer();
                            else if (daten == Datenart.Datenbank)
                                exekutor = new DbImportierer();
                            break;
                        case Operationsart.Migration: exekutor = new Migrierer(); break;
                        case Operationsart.Transformation: exekutor = new Transformierer(); break;
                    }
                }
                return exekutor;
            }
        }

        /// <summary>
        /// Gibt die auszuführende Operation.
        /// </summary>
        public Operationsart Aktion
        {
            get { return aktion; }
            set { aktion = value; }
        }

        /// <summary>
        /// Gibt die Datenart:
        /// </summary>
        public Datenart Daten
        {
            get { return daten; }
            set { daten = value; }
        }

        /// <summary>
        /// Protokolldatei
        /// </summary>
        public string Protokoll
        {
            get { return protokoll; }
            set { protokoll = value; }
        }

        /// <summary>
        /// Dateiname
        /// </summary>
        public string Datei
        {
            get { return datei; }
            set { datei = value; }
        }

        /// <summary>
        /// Datenbankhost
        /// </summary>
        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// Dantenbankname
        /// </summary>
        public string Datenbank
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Datenbankschema
        /// </summary>
        public string Schema
        {
            get { return schema; }
            set { schema = value; }
        }

        /// <summary>
        /// Datenbankbenutzerkennung
        /// </summary>
        public string User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Datenbankbenutzerkennwort
        /// </summary>
        public string Pass
        {
            get { return pass; }
            set { pass = value; }
        }

        /// <summary>
        /// Datenbank-Tcp/ip-Port
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// Server-Url
        /// </summary>
        public string ServerUrl
        {
            get { return serverUrl; }
            set { serverUrl = value; }
        }

        /// <summary>
        /// Dimension des Geometrieflusses.
        /// </summary>
        public int Dimension
        {
            get { return dimension; }
            set { dimension = value; }
        }

        /// <summary>
        /// Koordinatenreferenzsystem für Transformationen.
        /// </summary>
        public eKoordRefSys Srs
        {
            get { return srs; }
            set { srs = value; }
        }

        /// <summary>
        /// Wieviele Threads genutzt werden sollten (0/-1: Anzahl der Prozessorkerne *2).
        /// </summary>
        public int Threads
        {
            get { return threads; }
            set { threads = value; }
        }

        /// <summary>
        /// Dateizeichenkodierung.
        /// </summary>
        public Zeichenkodierung Kodierung
        {
            get { return encoding; }
            set { encoding = value; }
        }

        /// <summary>
        /// true, wenn Bestand generisch exportier werden soll, ansonsten wird er OKSTRA-spezifisch exportiert.
        /// </summary>
        public bool Generisch
        {
            get { return generisch; }
            set { generisch = value; }
        }

        /// <summary>
        /// true, wenn Bestand vereinfacht exportiert werden soll, ansonsten wird er unter Erhalt aller Kreisbögen exportiert.
        /// </summary>
        public bool Reduzieren
        {
            get { return reduzieren; }
            set { reduzieren = value; }
        }

        /// <summary>
        /// true, wenn Geometrietypen in den Schemadefinitionen durch die generischen Geometrietypen (Point ... GeometryCollection) ersetzt werden.
        /// </summary>
        public bool ExpressGeo
        {
            get { return expressgeo; }
            set { expressgeo = value; }
        }

        /// <summary>
        /// Ziel-Datenmodell-Version.
        /// </summary>
        public Version ZielVersion
        {
            get { return zielVersion; }
            set { zielVersion = value; }
        }

        /// <summary>
        /// Gibt das Prüfprofil.
        /// </summary>
        public Profil Profil
        {
            get
            {
                // The lookup is lazy. After a failed lookup profil stays null, so the next read
                // searches again and reports again.
                if (profil == null && !profilLesend)
                    FindeProfil();
                return profil;
            }
            set
            {
                // The previous profile is released when it is replaced by null or by a profile
                // with a different identifier. Assigning one with the same identifier keeps it. A
                // failed release is logged, and the assignment still happens.
                if (profil != null && (value == null || profil.GibIdentifizierer() != value.GibIdentifizierer()))
                {
                    try
                    {
                        profil.Vernichte();
                    }
                    catch (Exception exc)
                    {
                        Batch.Melde("Fehler bei Freigabe Profil: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                    }
                }
                profil = value;
            }
        }

        /// <summary>
        /// Dateiname des Prüfprofils.
        /// </summary>
        public string Profildatei
        {
            get { return profildatei; }
            set { profildatei = value; }
        }

        /// <summary>
        /// Name des Prüfprofils.
        /// </summary>
        public string Profilname
        {
            get { return profilname; }
            set { profilname = value; }
        }

        /// <summary>
        /// Korrekturparameter.
        /// </summary>
        public string Korrektur
        {
            // Null becomes "" and the text is lowercased with the current culture, so callers can
            // compare without a null check and without regard to case.
            get { return korrektur == null ? "" : korrektur.ToLower(); }
            set { korrektur = value; }
        }

        /// <summary>
        /// Gibt die FBL-Version.
        /// </summary>
        public FblVersion Fbv
        {
            get { return fbv; }
            set
            {
                // Same release rule as Profil, but here an exception from Vernichte propagates. In
                // that case the old value stays in place.
                if (fbv != null && (value == null || fbv.GibIdentifizierer() != value.GibIdentifizierer()))
                    fbv.Vernichte();
                fbv = value;
            }
        }

        /// <summary>
        /// Gibt die konkrete FBL.
        /// </summary>
        public Fachbedeutungsliste Fbliste
        {
            get
            {
                // The list is created lazily from Fbv. Without an Fbv it stays null, and every
                // read tries again.
                if (fbliste == null)
                    FindeFbliste();
                return fbliste;
            }
            set
            {
                // The old list is released only when it is replaced by null or by a list with a
                // different identifier. Release errors are logged, and the assignment still
                // happens.
                if (fbliste != null && (value == null || value.GibIdentifizierer() != fbliste.GibIdentifizierer()))
                {
                    try
                    {
                        fbliste.Vernichte();
                    }
                    catch (Exception exc)
                    {
                        Batch.Melde("Fehler bei Freigabe Fachbedeutungsliste: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                    }
                }
                fbliste = value;
            }
        }

        /// <summary>
        /// True, wenn OKSTRA-XMl-Format genutzt werden soll (vor LadeOkstraDatei)
        /// </summary>
        public bool XmlFormat
        {
            // An unknown format counts as XML, so XML is the default file format.
            get { return format == Datenformat.XML || format == Datenformat.Unbekannt; }
        }

        /// <summary>
        /// True, wenn CTE-Format genutzt werden soll (vor LadeOkstraDatei)
        /// </summary>
        public bool CteFormat
        {
            get { return format == Datenformat.CTE; }
        }

        /// <summary>
        /// True, wenn Sqlite-Format genutzt werden soll (vor LadeOkstraDatei)
        /// </summary>
        public bool SqliteFormat
        {
            get { return format == Datenformat.SQLite; }
        }

        /// <summary>
        /// True, wenn gzip-Kompression genutzt werden soll (vor LadeOkstraDatei)
        /// </summary>
        public bool Komprimiere
        {
            // Only gz means compression. Unbekannt and Ohne are both uncompressed.
            get { return kompression == Datenkompression.gz; }
        }

        /// <summary>
        /// Das Datenformat
        /// </summary>
        public Datenformat Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Die Datenkompression
        /// </summary>
        public Datenkompression Kompression
        {
            get { return kompression; }
            set { kompression = value; }
        }

        /// <summary>
        /// Ein Fortschrittswaechter zur Anzeige des aktuellen Arbeitsstands.
        /// </summary>
        public Fortschrittswaechter Fortschritt
        {
            get { return progress; }
            set { progress = value; }
        }

        /// <summary>
        /// Skripte, auf die beim Erstellen von Datenbankschemas aufzusetzen ist.
        /// </summary>
        public System.Collections.Generic.List<string> SQLSkripte
        {
            // The list itself is returned and is never null. Callers add scripts to it in place.
            get { return finalscripts; }
        }

        /// <summary>
        /// Skripte, auf die beim Erstellen von Datenbankschemas aufzusetzen ist.
        /// </summary>
        public System.Collections.Generic.List<string> InitSkripte
        {
            get { return initscripts; }
        }


        /// <summary>
        /// Wissen, ob lokale Objektidentifier berücksichtigt werden sollen ...
        /// </summary>
        public int LokaleId
        {
            // An int rather than a bool, with -1 meaning "not set". The executors treat only 1 as
            // true.
            get { return lokaleId; }
            set { lokaleId = value; }
        }

        /// <summary>
        /// Wissen, ob auszuführen ist, dass Texte in einem globalen Schema zusammengefasst werden ...
        /// </summary>
        public int Textpool
        {
            get { return textPool; }
            set { textPool = value; }
        }

        /// <summary>
        /// Wissen, ob Fehler im Datenbankschema ignoriert werden sollen ...
        /// </summary>
        public bool IgnoriereSchemafehler
        {
            get { return ignoriereschemafehler; }
            set { ignoriereschemafehler = value; }
        }

        /// <summary>
        /// Wissen, ob Fehler in den Daten zum Ladeabbruch führen sollen ...
        /// </summary>
        public bool IgnoriereLadefehler
        {
            get { return ignoriereladefehler; }
            set { ignoriereladefehler = value; }
        }

        /// <summary>
        /// Finde ein Profil zu profilname und/oder profildatei
        /// </summary>
        /// <returns>true bei Erfolg</returns>
        protected bool FindeProfil()
        {
            bool errorFree = true;
            // The flag is set before anything that reads Profil and is reset in finally, even when
            // the lookup throws.
            profilLesend = true;
            try
            {
                // A failed lookup always leaves the field null.
                profil = null;
                bool nurProfildateinameAngegeben = false;
                System.IO.FileInfo profildatei = null;
                // A given file must exist, otherwise the search does not run. An existing file is
                // passed to SetzeProfildatei before the profiles are listed.
                if (Profildatei != null)
                {
                    profildatei = new System.IO.FileInfo(Profildatei);
                    if (!profildatei.Exists)
                    {
                        Batch.Melde("Profil-Datei " + Profildatei + " existiert nicht", eMeldTyp.Error);
                        errorFree = false;
                        profildatei = null;
                    }
                    else
                    {
                        nurProfildateinameAngegeben = Profilname == null;
                        Profil.SetzeProfildatei(Profildatei);
                    }
                }
                else
                {
                    // Without a file, the search runs only when a name is set.
                    nurProfildateinameAngegeben = Profilname != null;
                }
                // The single | evaluates both operands. With plain bools it gives the same result
                // as ||.
                if (errorFree && (profildatei != null | nurProfildateinameAngegeben))
                {
                    Profil profilZwischen = null;
                    Enumerator profile = Profil.GibProfile();
                    // With a file, a profile matches on the full path (FileInfo resolves relative
                    // paths) and, if a name is set, on the name. A second match is an error, so
                    // the choice is unique. Without a file, the first profile with the name wins.
                    while (profile.MoveNext())
                    {
                        Profil aktProf = profile.GibObjekt<Profil>();
                        if (profildatei != null)
                        {
                            string profdName = aktProf.GibDateiname();
                            System.IO.FileInfo aktProfDatei = new System.IO.FileInfo(profdName);
                            if (aktProfDatei.FullName.Equals(profildatei.FullName))
                                if (nurProfildateinameAngegeben || aktProf.GibName().Equals(Profilname))
                                    if (profilZwischen == null)
                                        profilZwischen = aktProf;
                                    else
                                    {
                                        Batch.Melde("Profil-Datei " + Profildatei + " enthält mehr als ein Profil" + (nurProfildateinameAngegeben ? " mit Name " + Profilname : ""), eMeldTyp.Error);
                                        profilZwischen = null;
                                        errorFree = false;
                                        break;
                                    }
                        }
                        else if (aktProf.GibName().Equals(Profilname))
                        {
                            profilZwischen = aktProf;
                            break;
                        }
                    }
                    // After an error the field stays null, even if a candidate was found before.
                    if (errorFree && profilZwischen != null)
                    {
                        profil = profilZwischen;
                    }
                    if (errorFree && profil == null)
                    {
                        // The message names whichever of file and name were given, e.g.
                        // "Profildatei: a.xml Profilname: P1".
                        string fehlernachricht = (Profildatei == null ? "" : "Profildatei: " + Profildatei);
                        if (Profilname != null)
                            fehlernachricht += (fehlernachricht.Length == 0 ? "" : " ") + "Profilname: " + Profilname;
                        Batch.Melde("Profil konnte nicht bestimmt werden für " + fehlernachricht, eMeldTyp.Error);
                        errorFree = false;
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions from listing or reading the profiles are logged, and the lookup
                // returns false.
                Batch.Melde("Fehler bei Erzeugung Profil: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                errorFree = false;
            }
            finally
            {
                profilLesend = false;
            }
            return errorFree;
        }

        /// <summary>
        /// Finde eine Fachbedeutungsliste zur fbv.
        /// </summary>
        /// <returns>true bei Erfolg</returns>
        protected bool FindeFbliste()
        {
            bool errorFree = true;
            try
            {
                // Going through the setter releases a previous list whose identifier differs.
                // Without an Fbv the result is null.
                if (Fbv != null)
                    Fbliste = Fachbedeutungsliste.Erzeuge(Fbv);
                else
                    Fbliste = null;
            }
            catch (Exception exc)
            {
                Batch.Melde("Fehler bei Erzeugung Fachbedeutungsliste: " + Ausnahme.GibAusnahmeText(exc), eMeldTyp.Error);
                errorFree = false;
            }
            return errorFree;
        }
    }
}
