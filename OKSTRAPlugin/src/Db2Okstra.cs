/*
 * Loads the tables of a PostgreSQL database, read through Npgsql, into a newly created
 * Datenbestand as a plugin action. FuehreAus opens the connection and determines the data model
 * version. It then reduces the table list to object classes and calls exportiere, which reads each
 * class with exportiereKlasse, then the key-table entries collected in keyMap, and finally lets
 * the importer link everything. Each row is copied into an Objektinformation and turned into
 * importer calls by processNext, setWert and exportiereRelationen, either inline or on worker
 * threads that take rows from a shared queue. The semaphore, the three mutexes, listInfo,
 * mapConnection, m_bSuccess and keyMap are shared between the reading thread and the workers, and
 * UseThreads must be switched off again to stop the workers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Windows.Forms;

using Oklabi_NET;
using OKSTRAWerkzeug;

using Version = Oklabi_NET.Version;

//*************************************************************************

namespace OKSTRAPlugin
{
    /// <summary>
    /// Datenbank in OKSTRA-Datenbestand überführen
    /// </summary>
    //**************************************************************************

    public class Db2Okstra : IPlugin
    {
        public delegate void _Worker();

        /// <summary>
        /// Counts free row slots. It is created with none of its _maxList slots free and then
        /// filled by init. addNext takes one slot per queued row and Worker gives it back after
        /// that row is processed, so at most _maxList rows are queued or in work at any time.
        /// </summary>
        private Semaphore _threadPool;
        /// <summary>
        /// Guards listInfo, mapConnection and m_bSuccess, which the reading thread and the workers
        /// both touch.
        /// </summary>
        private Mutex _ressourceGuard;
        /// <summary>
        /// Guards keyMap inside fillKeyMap. It is null when threads are off, and fillKeyMap then
        /// skips locking.
        /// </summary>
        private Mutex _keytableGuard;
        /// <summary>
        /// Serializes every call into the shared DBImporteur made from processNext and
        /// exportiereRelationen. It is null when threads are off, so those calls then run without a
        /// lock.
        /// </summary>
        private Mutex _importGuard;

        private bool anzeige = false;
        private bool sichtbarkeit = true;
        private object[] parameter = null;
        private object[] ergebnis = null;
        /// <summary>
        /// Number of worker threads. It starts at the processor count and FuehreAus replaces it
        /// with the nr_DbToOKSTRA_threads setting, where a value of 0 or less means no threads.
        /// </summary>
        private int _maxThreads = Environment.ProcessorCount;
        /// <summary>
        /// Capacity of the row queue and of the semaphore, fixed at twice the processor count (8 on
        /// a machine with 4 processors) no matter what _maxThreads later becomes.
        /// </summary>
        private int _maxList = 2 * Environment.ProcessorCount;
        /// <summary>
        /// FIFO queue of rows waiting for a worker: addNext appends at the end and Worker removes
        /// index 0.
        /// </summary>
        private List<Objektinformation> listInfo = null;
        private List<System.Threading.Thread> listThreads = null;
        /// <summary>
        /// Maps each worker's ManagedThreadId to that worker's own database connection. The entry
        /// stays null until the worker takes its first row.
        /// </summary>
        private SortedDictionary<int, DBVerbindung> mapConnection = null;

        /// <summary>
        /// Set by init(false) so that each Worker closes its own connection and leaves its loop the
        /// next time it takes the mutex.
        /// </summary>
        private bool m_bStopThread = false;
        /// <summary>
        /// Current mode, read by exportiere, exportiereKlasse and the statistics message to choose
        /// between queued and inline processing.
        /// </summary>
        private bool m_bUseThreads = false;
        /// <summary>
        /// Cleared by a worker when processing a row throws. exportiereKlasse checks it before each
        /// row and stops reading once it is false.
        /// </summary>
        private bool m_bSuccess = true;
        /// <summary>
        /// When true, exportiereRelationen queries on the connection it is given instead of opening
        /// and closing a connection per object.
        /// </summary>
        private bool m_bReuseConnection = true;
        /// <summary>
        /// Namespace prefix passed to every importer call and used to build the search key in
        /// processNext.
        /// </summary>
        private string NAMESP = "Oklabi";
        /// <summary>
        /// When true, per-class object counts and key-table details are logged.
        /// </summary>
        private bool VERBOSE = false;
        /// <summary>
        /// Holds the last answer of the cancel signal, so FuehreAus can tell a user abort from a
        /// read failure after exportiere returns false.
        /// </summary>
        private bool CANCELLED = false;
        /// <summary>
        /// Encoding name passed to every query. metadata.Verbinde receives it by ref and may change
        /// it, and the version dialog of the old format may replace it.
        /// </summary>
        private string ENCODING = "UTF8";
        /// <summary>
        /// Overwritten with the system chosen in the version dialog of the old format path.
        /// </summary>
        private int SRS = 25832;

        /// <summary>
        /// Maps a key-table class name to a Hashtable whose keys are the key values found in loaded
        /// rows. exportiere later loads only those rows of each key table, and FuehreAus clears the
        /// map at the start of every run.
        /// </summary>
        private Hashtable keyMap = new Hashtable();
        /// <summary>
        /// Created anew in each FuehreAus. It provides table name mapping, the format flag, the
        /// version and the batch user settings.
        /// </summary>
        private DBMetadaten metadata = null;
        /// <summary>
        /// Lookup table for WandleSRS, built on the first call.
        /// </summary>
        private Hashtable srsMap = null;

        /// <summary>
        /// Value shape chosen in setWert: ohne for single-valued properties, liste for ordered
        /// multi-valued ones and menge for unordered multi-valued ones.
        /// </summary>
        private enum Aggregation { ohne, menge, liste }

        /// <summary>
        /// Instanziert die Klasse ohne Threads
        /// </summary>
        public Db2Okstra()
        {
            Sichtbarkeit = true;
            Anzeige = anzeige;
            // With false, init creates nothing here, because no pool and no threads exist yet.
            init(false);
        }
        /// <summary>
        /// Instanziert die Klasse mit oder ohne Threads
        /// </summary>
        public Db2Okstra(bool bUseThreads)
        {
            Sichtbarkeit = true;
            Anzeige = anzeige;
            // Passing true starts the workers at once, with _maxThreads still equal to the
            // processor count.
            init(bUseThreads);
        }

        /// <summary>
        /// Switches worker mode on or off and is also reached through the UseThreads setter.
        /// Switching on creates the semaphore and mutexes once, starts workers if none run, and
        /// then fills the semaphore. Switching off stops and aborts the workers, closes their
        /// connections and drops all synchronization objects, which makes the null checks in
        /// processNext, exportiereRelationen and fillKeyMap skip locking.
        /// </summary>
        private void init(bool bUseThreads)
        {
            m_bUseThreads = bUseThreads;
            if (m_bUseThreads)
            {
                if (_threadPool == null)
                {
                    // Starts with no free slot. The Release below makes all _maxList slots
                    // available only after the workers exist.
                    _threadPool = new Semaphore(0, _maxList);
                    _ressourceGuard = new Mutex();
                    _keytableGuard = new Mutex();
                    _importGuard = new Mutex();
                }
                if (listThreads == null)
                {
                    m_bStopThread = false;
                    // Each worker gets a map entry before it starts, so Worker can read and
                    // overwrite mapConnection by its thread id without ever adding a key.
                    mapConnection = new SortedDictionary<int, DBVerbindung>();

                    listInfo = new List<Objektinformation>(_maxList);
                    listThreads = new List<Thread>(_maxThreads);
                    for (int i = 0; i < _maxThreads; i++)
                    {
                        Thread thrd = new Thread(new ThreadStart(Worker));
                        mapConnection.Add(thrd.ManagedThreadId, null);
                        listThreads.Add(thrd);
                        thrd.Start();
                    }
                }
                try
                {
                    // On a repeated switch-on the semaphore is usually already full, so Release
                    // throws SemaphoreFullException. The exception is caught and ignored, which
                    // keeps the slot count at _maxList.
                    _threadPool.Release(_maxList);
                }
                catch (SemaphoreFullException e) { string msg = e.Message; }
            }
            else
            {
                if (listThreads != null)
                {
                    m_bStopThread = true;
                    // Workers check the flag whenever they take the mutex, and idle workers sleep
                    // 500 ms between checks. This pause lets them close their own connections and
                    // leave before the loop below closes whatever is left and aborts the threads.
                    Thread.Sleep(500);
                    // Threads beenden
                    foreach (Thread thrd in listThreads)
                    {
                        try
                        {
                            // Closes any connection a worker has not closed itself, clears its
                            // entry, and then aborts the thread.
                            DBVerbindung v = mapConnection[thrd.ManagedThreadId];
                            if (v != null)
                            {
                                v.SchließePG();
                                mapConnection[thrd.ManagedThreadId] = null;
                            }
                            thrd.Abort();
                        }
                        catch (ThreadAbortException e) { string msg = e.Message; }
                    }
                    listThreads.Clear();
                    listThreads = null;
                    mapConnection.Clear();
                    mapConnection = null;
                }
                if (_threadPool != null)
                {
                    try
                    {
                        // Gives back any slots still taken before the semaphore is dropped. When
                        // all slots are already free, the resulting SemaphoreFullException is
                        // ignored.
                        _threadPool.Release(_maxList);
                    }
                    catch (SemaphoreFullException e) { string msg = e.Message; }
                    _threadPool = null;
                }
                _ressourceGuard = null;
                _keytableGuard = null;
                _importGuard = null;
                // Reset so that a later switch-on starts workers that do not stop at once.
                m_bStopThread = false;
            }
        }

        /// <summary>
        /// Setting this property runs init, so it actually starts or stops the worker threads
        /// rather than only recording a flag.
        /// </summary>
        public bool UseThreads
        {
            get { return m_bUseThreads; }
            set { init(value); }
        }

        /// <summary>
        /// Lädt die Daten der Datenbank gemäß Parameter in einen neuen Datenbestand.
        /// </summary>
        /// <param name="bs">hier nicht verwendet</param>
        /// <param name="parms">hier nicht verwendet, die Parameter werden über die Eigenschaft Parameter übergeben</param>
        /// <param name="fortschr">Der Fortschrittswächter wird genutzt um dem Benutzer Rückmeldung zu geben, wie weit die Aktion bereits fortgeschritten ist.</param>
        /// <param name="cancel">Abbruchsignal</param>
        //---------------------------------------------------------------------------------
        public ArrayList FuehreAus(Datenbestand bs, string[] parms, Fortschrittswaechter fortschr, Abbruchsignal cancel)
        {
            // Never reassigned, so every return of FuehreAus gives null. The loaded Datenbestand
            // is handed back through Ergebnis instead.
            ArrayList ar = null;

            // Interactive runs take the thread count from the settings here. Batch runs do it
            // further down, after the control parameters have been read, because the user settings
            // there can override it.
            if (!OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)
            {
                _maxThreads = Umgebung.GibEinstellung<int>(eEinstellung.nr_DbToOKSTRA_threads); 
                UseThreads = (_maxThreads > 0);
                if (UseThreads)
                {
                    // Reset before loading so that a failure flag left from an earlier run does
                    // not stop reading at the first row.
                    m_bSuccess = true;
                    //sonst brauchen wir beim Erzeugen zu viel Speicher
                    if (!Umgebung.GibEinstellung<bool>(eEinstellung.nr_DBKompakteErzeugung))
                        Umgebung.SetzeEinstellung<bool>(eEinstellung.nr_DBKompakteErzeugung, true);
                }
            }
            // May be replaced by the batch progress watcher in the batch path.
            Fortschrittswaechter progress = fortschr;
            Datenbestand best = null;
            // Parameter layout: index 1, or failing that index 2, may hold a Datenbestand; index 3
            // a Profil; index 4 the OKSTRAWerkzeug; index 5 a base name for the log file. Each
            // entry is used only when its runtime type matches exactly, so a subclass instance is
            // ignored.
            if (Parameter != null && Parameter.Length > 1 && Parameter[1] != null &&
                   Parameter[1].GetType() == typeof(Datenbestand))
                best = (Datenbestand)Parameter[1];
            if (best == null && Parameter != null && Parameter.Length > 2 && Parameter[2] != null &&
                   Parameter[2].GetType() == typeof(Datenbestand))
                best = (Datenbestand)Parameter[2];
            Profil prof = null;
            if (Parameter != null && Parameter.Length > 3 && Parameter[3] != null &&
                   Parameter[3].GetType() == typeof(Profil))
                prof = (Profil)Parameter[3];
            OKSTRAWerkzeug.OKSTRAWerkzeug b = null;
            if (Parameter != null && Parameter.Length > 4 && Parameter[4] != null &&
                   Parameter[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
                b = (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
            KopierProtokollant p = null;
            string protoFile = null;
            if (Parameter != null && Parameter.Length > 5 && Parameter[5] != null &&
                   Parameter[5].GetType() == typeof(string))
            {
                // A non-empty base name such as "lauf" becomes "lauf-db2okstra.log". A blank one
                // stays empty, and no log is opened from this parameter.
                protoFile = ((string)Parameter[5]).Trim();
                if (protoFile.Length > 0)
                    protoFile += "-db2okstra.log";
            }

            // Fresh metadata and an empty keyMap for each run, so key sets and settings from an
            // earlier load do not carry into this one.
            metadata = new DBMetadaten();
            metadata.DbSchema = "";
            keyMap.Clear();

            Ergebnis = null;
            DBVerbindung dbConnection = null;
            // Kept so the log can show how many connections were open before the run next to the
            // count at the end.
            int initOpenCount = DBVerbindung.OpenCount;

            try
            {
                if (protoFile != null && protoFile.Length > 0)
                    p = new KopierProtokollant(protoFile);

                if (!OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)
                {
                    // Interactive path: takes the configured connection and opens it. On failure
                    // the user is told whether the login dialog was cancelled or the connection
                    // failed, and the method returns before loading; the finally block still
                    // closes the connection.
                    dbConnection = DBVerbindung.GibPGVerbindung;
                    if (dbConnection != null)
                        dbConnection.Verbose = VERBOSE;
                    if (dbConnection == null ||
                         !dbConnection.PGÖffne(true, true))
                    {
                        if (dbConnection != null && dbConnection.DialogAbgebrochen)
                        {
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Abbruch bei Verbindung mit der Datenbank.", "Fehler",
                                                                        MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                            Umgebung.Melde(-1, "Abbruch bei Verbindung mit der Datenbank.", eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                        }
                        else
                        {
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Verbindung mit der Datenbank.", "Fehler",
                                                                        MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                            Umgebung.Melde(-1, "Fehler bei Verbindung mit der Datenbank, Abbruch der Aktion.", eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                        }
                        return ar;
                    }
                    // Without a log file from Parameter, one is placed in the directory of the
                    // nr_Ausnahmedatei setting. Its name is built from server and database name
                    // plus the suffix returned by Okstra2Db.GibDateiZeitstempel. Any exception
                    // here is reported, and the load continues without a log.
                    if (p == null)
                    {
                        try
                        {
                            var fn = Umgebung.GibEinstellung<string>(eEinstellung.nr_Ausnahmedatei);
                            if (fn != null)
                            {
                                FileInfo fi = new FileInfo(fn);
                                if (fi.Directory.Exists)
                                {
                                    protoFile = fi.DirectoryName + @"\" + dbConnection.Servername + "+" +
                                                dbConnection.Datenbankname + Okstra2Db.GibDateiZeitstempel("-", "-db2okstra.log");

                                    if (protoFile != null && protoFile.Length > 0)
                                        p = new KopierProtokollant(protoFile);
                                }
                            }
                        }
                        catch (Exception ex) { string msg = ex.Message; Umgebung.Melde(-1, "Entladeprotokoll für Datenbank konnte nicht angelegt werden.", eMeldTyp.FEHLER, eProtokollTyp.KEINE); }

                    }
                    if (b != null)
                        Umgebung.Melde(-1, b.OklabiVersionString(), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
                    Umgebung.Melde(-1, "Bereite Datenabzug vor...", eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE_ZEITMARKEN);
                    Umgebung.Melde(-1, "Bereite Datenabzug vor... " + DateTime.Now.ToString(),
                                        eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
                }
                else
                {
                    // Missing or unreadable control parameters are only shown to the user; the run
                    // is not stopped here.
                    if (b == null || b.BatchParameter == null)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Steuerparameter fehlen für Datenbankimport",
                                                      "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                    }
                    else if (!metadata.LiesSteuerparameter(b.BatchParameter))
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Probleme bei Interpretation der Steuerparameter für Datenbankimport",
                                                                      "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                    }
                    _maxThreads = Umgebung.GibEinstellung<int>(eEinstellung.nr_DbToOKSTRA_threads);
                    // Anzahl geänderter Threads wurde evtl angegeben in Db-Einstellungen
                    List<string> vl = metadata.GibBenutzerEinstellung("threads");
                    if (vl != null && vl.Count > 0)
                    {
                        try
                        {
                            int i = int.Parse(vl[vl.Count - 1]);
                            if (i < 0)
                            {
                                _maxThreads = 0;
                            }
                            else if (i > 0)
                            {
                                _maxThreads = Math.Min(i, 64);
                            }
                        }
                        catch (Exception e) { string msg = e.Message; }
                    }
                    // Applies the final count through init. Switching threads on also forces
                    // compact generation, as in the interactive path.
                    UseThreads = _maxThreads > 0;
                    if (UseThreads)
                    {
                        m_bSuccess = true;
                        if (!Umgebung.GibEinstellung<bool>(eEinstellung.nr_DBKompakteErzeugung))
                            Umgebung.SetzeEinstellung<bool>(eEinstellung.nr_DBKompakteErzeugung, true);
                    }

                    // Batch connections are built from the metadata read from the control
                    // parameters. A null result ends the run before any loading.
                    dbConnection = DBVerbindung.ErzeugePGVerbindung(metadata);
                    if (dbConnection == null)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Verbindung mit der Datenbank.", "Fehler",
                                                                        MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                        Umgebung.Melde(-1, "Fehler bei Verbindung mit der Datenbank, Abbruch.", eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                        return ar;
                    }
                    if (b != null && b.BatchFortschritt != null)
                        progress = b.BatchFortschritt;
                }
                // Reads the database metadata. This decides the format flag and the version, and
                // it may change ENCODING.
                metadata.Verbinde(dbConnection, ref ENCODING);
                // Old format: the version comes from a dialog listing the versions found in the
                // intermediate table, and the dialog also sets SRS and ENCODING. Every listed
                // Version is destroyed afterwards, once best has been created from the chosen one.
                if (metadata.AltesFormat)
                {
                    ArrayList sl = metadata.gibVersionen(dbConnection, dbConnection.Zwischentabelle, ENCODING);
                    if (sl.Count > 0)
                    {
                        DBAuswahl dialog = new DBAuswahl(dbConnection.Beschreibung, false, b);
                        dialog.SetzeVersionen(sl);

                        dialog.ShowDialog();
                        Version vers = dialog.GewählteVersion;
                        SRS = (int)dialog.GewähltesSRS;
                        ENCODING = dialog.GewählteKodierung;
                        dialog = null;
                        // Without a choice, best keeps any Datenbestand passed in Parameter, and
                        // loading below proceeds only if that is not null.
                        if (vers == null)
                        {
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Es ist keine Version ausgewählt. Es können keine Daten geladen werden.",
                                                                         "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                        }
                        else
                        {
                            best = Datenbestand.Erzeuge(vers);
                            Ergebnis = new object[] { new OKSTRAWerkzeug.Datenquelle(best, dbConnection.Beschreibung) };
                        }
                        IEnumerator en = sl.GetEnumerator();
                        while (en.MoveNext())
                        {
                            vers = (Version)en.Current;
                            vers.Vernichte();
                        }
                    }
                }
                else
                {
                    // New format: the version is taken from the metadata, and a data set of that
                    // version is created and published through Ergebnis before loading starts.
                    if (metadata.OkstraVersion == null)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Es wurde keine Version identifiziert. Es können keine Daten geladen werden.",
                                                                      "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                    }
                    else
                    {
                        best = Datenbestand.Erzeuge(metadata.OkstraVersion);
                        Ergebnis = new object[] { new OKSTRAWerkzeug.Datenquelle(best, dbConnection.Beschreibung) };
                        // FBL-Version
                        var fblv = metadata.Fachbedeutungslistenversion;
                        // A stored domain list version is decoded and set on the new data set. A
                        // failure only shows a warning, and the load goes on without it.
                        if (fblv != null)
                        {
                            try
                            {
                                var fv = DBMetadaten.DekodiereFblVersion(fblv);
                                if (fv != null)
                                {
                                    best.SetzeFbl(Fachbedeutungsliste.Erzeuge(fv));
                                    fv.Vernichte();
                                }
                            }
                            catch (Exception e)
                            {
                                string msg = e.Message;
                                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Fachbedeutungslistenversion " + fblv + " konnte nicht gesetzt werden.",
                                                                              "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                            }
                        }
                    }
                }
                if (best != null)
                {
                    // alle Tabellen aus Datenbank-Connection holen
                    // bereinigen um bekannte Nicht-Objektarten
                    SortedList outputKlassen = metadata.AltesFormat ?
                                                metadata.gibObjektarten(dbConnection, best.GibVersion(), dbConnection.Zwischentabelle, false, ENCODING) :
                                                metadata.GibObjektarten(ENCODING, false);
                    // The structure check uses the table list as read, before the non-class tables
                    // are removed below. The intermediate table must be among them, or the
                    // metadata must report an intermediate table view.
                    bool zwischentabellenNamenGefunden = false;
                    if (outputKlassen.ContainsKey(dbConnection.Zwischentabelle) || metadata.HatZwischentabellensicht)
                    {
                        zwischentabellenNamenGefunden = true;
                    }
                    // Every name in this list that appears among the keys is removed from the
                    // class list, so exportiere never reads these tables as object classes.
                    string[] schmutzliste = new string[] { dbConnection.Zwischentabelle, DBVerbindung.Metadaten, DBVerbindung.Kopfdaten, DBVerbindung.VonNach, DBVerbindung.Namen,
                            "_fb_", "_zwtab_typ_", dbConnection.Zwischentabelle + "_data" };
                    foreach (string verworfen in schmutzliste)
                    {
                        if (outputKlassen.ContainsKey(verworfen))
                        {
                            outputKlassen.Remove(verworfen);
                        }
                    }
                    if (!zwischentabellenNamenGefunden)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Datenbank hat keine gültige Struktur. Es können keine Daten geladen werden.",
                                                                      "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                        Umgebung.Melde(-1, "Die Datenbank hat keine gültige Struktur. Es können keine Daten geladen werden, Abbruch.",
                                           eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                    }
                    else
                    {
                        // Factor applied to the connection timeout just before loading.
                        int dtFaktor = Umgebung.GibEinstellung<int>(eEinstellung.nr_DBZeitfaktor);

                        Umgebung.Melde(-1, "Beginne Laden der Daten " + DateTime.Now.ToString(), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
                        // Logs the connection description, the timeout factor, the thread count
                        // when threads are on, and the open connection counts now and at the
                        // start.
                        Umgebung.Melde(-1, dbConnection.Beschreibung + ", Datenbank-Timeoutfaktor: " + dtFaktor.ToString() +
                                            (m_bUseThreads ? ", Threads: " + _maxThreads.ToString() : "") +
                                            ", Offene Verbindungen: " + DBVerbindung.OpenCount.ToString() +
                                            ", initial: " + initOpenCount.ToString(),
                                            eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);


                        // The sorted class names become the order in which exportiere reads the
                        // classes.
                        string[] sl = new string[outputKlassen.Count];
                        outputKlassen.Keys.CopyTo(sl, 0);
                        if (progress != null)
                            progress.Melde(0, eFortTyp.START);

                        // Scales the timeout of the reading connection for the long queries; for
                        // example, 30 with a factor of 4 gives 120.
                        dbConnection.Timeout = dbConnection.Timeout * dtFaktor;
                        bool success = exportiere(dbConnection, best, sl, progress, cancel);

                        if (!success)
                        {
                            // CANCELLED separates a user abort from a read error, which is
                            // reported with a request to check the log.
                            if (CANCELLED)
                            {
                                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Das Laden von Daten aus der Datenbank wurde vom Benutzer abgebrochen.",
                                                                              "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                                Umgebung.Melde(-1, "Das Laden von Daten aus der Datenbank wurde vom Benutzer abgebrochen.", eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                            }
                            else
                                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Es gab Probleme beim Laden von Daten aus der Datenbank. " +
                                                                              "Bitte überprüfen Sie das Protokoll.",
                                                                              "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                        }
                        // Statistics are written even after a failed or cancelled load, covering
                        // whatever was imported up to that point.
                        writeStatistik(best);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the steps above is shown and logged, and the finally block
                // still cleans up.
                string text = "Fehler beim Laden von Daten aus der Datenbank. Die Meldung lautet:\n" + Ausnahme.GibAusnahmeText(e);
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(text, "Fehler", MessageBoxButtons.OK,
                                                              MessageBoxIcon.Error, DialogResult.No);
                Umgebung.Melde(-1, text, eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE);
            }
            finally
            {
                // Cleanup runs on every path, including the early returns after connection
                // failures.
                try
                {
                    if (p != null) p.Vernichte();
                }
                catch (Exception e) { string msg = e.Message; }

                if (dbConnection != null)
                    dbConnection.SchließePG();
                dbConnection = null;
                if (progress != null)
                    progress.Melde(0, eFortTyp.ENDE);
                Umgebung.Melde(-1, "", eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE_ZEITMARKEN);
                Umgebung.Melde(-1, "Laden der Daten beendet " + DateTime.Now.ToString() +
                                ", Offene Verbindungen: " + DBVerbindung.OpenCount.ToString() +
                                ", Maximum offene Verbindungen: " + DBVerbindung.MaxOpenCount.ToString(),
                                eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
                // Stops the worker threads started for this run, so they close their own
                // connections. Without this, the threads would keep running after the action ends.
                UseThreads = false; // Thread doch beenden
            }

            return ar;
        }
        //------------------------------------------------------------------------

        public string Kategorie
        {
            get { return "Datenbank"; }
        }
        public string Beschreibung
        {
            get { return "laden"; }
        }
        public string Gruppe
        {
            get { return "Datenbank"; }
        }
        public string[] Untergruppen
        {
            get { return new string[] { "in Bestand" }; }
        }
        public bool Multibestand
        {
            get { return false; }
        }
        public bool Anzeige
        {
            get { return anzeige; }
            set { anzeige = value; }
        }
        public bool Sichtbarkeit
        {
            get { return sichtbarkeit; }
            set { sichtbarkeit = value; }
        }
        /// <summary>
        /// Input array read by FuehreAus; see the index layout there.
        /// </summary>
        public object[] Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }
        /// <summary>
        /// Set to null at the start of each run and to a one-element array holding the Datenquelle
        /// once a data set has been created.
        /// </summary>
        public object[] Ergebnis
        {
            get { return ergebnis; }
            set { ergebnis = value; }
        }

        //-------------------------------------------------------------------------
        private sealed class Objektinformation
        {
            /// <summary>
            /// Starts as the reading connection. Worker replaces it with the worker's own
            /// connection before processing the row.
            /// </summary>
            private DBVerbindung verb = null;
            private string statement = "";
            private string version = "";
            private Datenbestand bestand = null;
            private DBImporteur importeur = null;
            private Objektart oArt = null;
            private Eigenschaft[] eArr = null;
            private object[] vArr = null;
            private int count = 0;
            private Hashtable properties = null;

            /// <summary>
            /// Copies the current row's values out of the reader with GetValue, so the row can be
            /// handled later on a worker thread after the reader has moved on. Only the first
            /// anzahlSpalten entries of eArray are copied. The properties table is shared by
            /// reference among all rows of one class.
            /// </summary>
            public Objektinformation(DBVerbindung v, string stmt, string vers, Datenbestand best, DBImporteur imp, Objektart oa, Eigenschaft[] eArray,
                                     Npgsql.NpgsqlDataReader rs, int anzahlSpalten, ref Hashtable p)
            {
                verb = v;
                statement = stmt;
                version = vers;
                bestand = best;
                importeur = imp;
                oArt = oa;
                count = anzahlSpalten;
                properties = p;

                eArr = new Eigenschaft[anzahlSpalten];
                vArr = new object[anzahlSpalten];
                for (int i = 0; i < anzahlSpalten; i++)
                {
                    eArr[i] = eArray[i];
                    vArr[i] = rs.GetValue(i);
                }
            }
            public int Count { get { return count; } }
            public string Statement { get { return statement; } }
            public string Version { get { return version; } }
            public DBVerbindung Verbindung { get { return verb; } set { verb = value; } }
            public Datenbestand Bestand { get { return bestand; } }
            public DBImporteur Importeur { get { return importeur; } }
            public Objektart OA { get { return oArt; } }
            public Hashtable Properties { get { return properties; } }

            /// <summary>
            /// Both accessors return null for indices at or beyond Count.
            /// </summary>
            public Eigenschaft getProperty(int i)
            {
                return i < count ? eArr[i] : null;
            }
            public object getValue(int i)
            {
                return i < count ? vArr[i] : null;
            }
        }

        //-------------------------------------------------------------------------
        private void addNext(Objektinformation info)
        {
            // Anzahl bearbeiteter Objekte im Vorhinein begrenzen
            // das Einlesen der Daten kann schneller gehen, wenn viel Speicher zur Verfügung steht, als die Verarbeitung der Daten
            _threadPool.WaitOne();
            // eindeutiger Prozess mit gemeinsamem Zugriff auf gemeinsame Resourcen
            _ressourceGuard.WaitOne();
            // The slot is taken before the mutex. A reader blocked on a full queue therefore does
            // not hold the mutex that Worker needs to take rows out and free slots.
            listInfo.Add(info);
            _ressourceGuard.ReleaseMutex();
        }
        // Takes every slot of the semaphore once and gives them back, which returns only when no
        // row is queued or still being processed by a worker.
        private void waitForWorkers()
        {
            // Must only be called from the reading thread while it holds no slot. With _maxList 8
            // it takes 8 slots one at a time as workers give them back, then releases all 8
            // together so that queuing can resume.
            for (int k = 0; k < _maxList; k++)
                _threadPool.WaitOne();
            _threadPool.Release(_maxList);
        }
        // Threads
        private void Worker()
        {
            // Each pass takes the mutex and checks the stop flag. It then either takes the oldest
            // queued row or sleeps 500 ms when the queue is empty. The mutex is released before
            // processing, so rows are processed in parallel, and only the queue, the connection
            // map and the success flag are touched under it.
            while (true)
            {
                _ressourceGuard.WaitOne();

                if (m_bStopThread)
                {
                    DBVerbindung v = mapConnection[Thread.CurrentThread.ManagedThreadId];
                    if (v != null)
                    {
                        v.SchließePG();
                        mapConnection[Thread.CurrentThread.ManagedThreadId] = null;
                    }
                    _ressourceGuard.ReleaseMutex();
                    break;
                }
                if (listInfo.Count > 0)
                {
                    Objektinformation info = listInfo[0];
                    listInfo.RemoveAt(0);
                    int tid = Thread.CurrentThread.ManagedThreadId;
                    DBVerbindung v = mapConnection[tid];
                    // The first row a worker takes opens that worker's own connection, built from
                    // the reading connection. The worker keeps this connection until it sees the
                    // stop flag.
                    if (v == null)
                    {
                        v = DBVerbindung.ErzeugePGVerbindung(info.Verbindung);
                        mapConnection[tid] = v;
                    }
                    info.Verbindung = v;
                    _ressourceGuard.ReleaseMutex();
                    try
                    {
                        processNext(info);
                    }
                    catch (Exception e)
                    {
                        // The message names the class and, when set, the class query and the
                        // timeout of the connection that processed the row.
                        string text = "Fehler beim Lesen der Klasse " + info.OA.GibName() + ", Meldung: \"" + Ausnahme.GibAusnahmeText(e);
                        if (info.Statement.Length > 0)
                            text += "\" Letze SQL-Abfrage: \"" + info.Statement + (info.Verbindung != null ? "\" mit Timeout: " + info.Verbindung.Timeout.ToString() : "\"");
                        Umgebung.Melde(-1, text, eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE);
                        // eindeutiger Prozess mit gemeinsamem Zugriff auf gemeinsame Resourcen
                        _ressourceGuard.WaitOne();
                        m_bSuccess = false;
                        _ressourceGuard.ReleaseMutex();
                    }
                    // The slot is returned whether processing succeeded or threw, which is what
                    // lets addNext and waitForWorkers go on.
                    _threadPool.Release();
                }
                else
                {
                    _ressourceGuard.ReleaseMutex();
                    Thread.Sleep(500);
                }
            }
        }
        private eKoordRefSys WandleSRS(string prs, string cs)
        {
            // The table is filled once, on the first call.
            if (srsMap == null)
            {
                srsMap = new Hashtable(16);
                srsMap.Add ("DHDN@@@3GK2".ToLower(),      eKoordRefSys.DHDN3GK2);
                srsMap.Add ("DHDN@@@3GK3".ToLower(),      eKoordRefSys.DHDN3GK3);
                srsMap.Add ("DHDN@@@3GK4".ToLower(),      eKoordRefSys.DHDN3GK4);
                srsMap.Add ("DHDN@@@3GK5".ToLower(),      eKoordRefSys.DHDN3GK5);
                srsMap.Add ("42-83@@@3GK3".ToLower(),     eKoordRefSys.SK42_3GK3);
                srsMap.Add ("42-83@@@3GK4".ToLower(),     eKoordRefSys.SK42_3GK4);
                srsMap.Add ("42-83@@@3GK5".ToLower(),     eKoordRefSys.SK42_3GK5);
                srsMap.Add ("42-83@@@6GK2".ToLower(),     eKoordRefSys.SK42_6GK2);
                srsMap.Add ("42-83@@@6GK3".ToLower(),     eKoordRefSys.SK42_6GK3);
                srsMap.Add ("WGS84@@@LATLON".ToLower(),   eKoordRefSys.WGS84_LATLON);
                srsMap.Add ("WGS84@@@LATLONH".ToLower(),  eKoordRefSys.WGS84_LATLONH);
                srsMap.Add ("ETRS89@@@LATLON".ToLower(),  eKoordRefSys.ETRS89_LATLON);
                srsMap.Add ("ETRS89@@@LATLONH".ToLower(), eKoordRefSys.ETRS89_LATLONH);
                srsMap.Add ("ETRS89@@@UTM31".ToLower(),   eKoordRefSys.ETRS89_UTM31);
                srsMap.Add ("ETRS89@@@UTM32".ToLower(),   eKoordRefSys.ETRS89_UTM32);
                srsMap.Add ("ETRS89@@@UTM33".ToLower(),   eKoordRefSys.ETRS89_UTM33);
                srsMap.Add ("RD@@@AMERSFOORT".ToLower(),  eKoordRefSys.RD_AMERSFOORT);
            }
            // Builds the key from lowercased prs and cs joined by "@@@", with null parts counting
            // as empty. For example, ("ETRS89", "UTM32") gives "etrs89@@@utm32" and ETRS89_UTM32,
            // and any unknown pair gives UNDEFINIERT.
            string k = (prs == null ? "" : prs.ToLower()) + "@@@"  + (cs == null ? "" : cs.ToLower());
            if (srsMap.ContainsKey (k))
                return (eKoordRefSys)srsMap[k];
            return eKoordRefSys.UNDEFINIERT;
        }
        //----------------------------------------------------------------------------------------
        private int gibObjektanzahl(DBVerbindung verb, string[] klassen, string version)
        {
            // Sums SELECT COUNT(*) over the tables of the given classes, using a connection of its
            // own. The total is only the 100 % mark for progress. An unparsable count adds 0, and
            // key-table rows loaded later are not counted.
            int anzahl = 0;
            DBVerbindung con = null;
            Npgsql.NpgsqlDataReader rs = null;
            try
            {
                con = DBVerbindung.ErzeugePGVerbindung(verb);

                foreach (string k in klassen)
                {
                    // The table name is the class name plus the version suffix, lowercased and
                    // then mapped through gibTabelle.
                    string stmt = "SELECT COUNT(*) FROM " + gibTabelle((k + version).ToLower()) + ";";
                    rs = con.PGDatenLesen(stmt, ENCODING);
                    string cnt = "?";
                    int n = 0;
                    if (rs.HasRows)
                    {
                        while (rs.Read())
                        {
                            object[] os = new object[rs.FieldCount];
                            int m = rs.GetValues(os);
                            if (m > 0)
                            {
                                cnt = os[0].ToString();
                                try
                                {
                                    n = int.Parse(cnt);
                                }
                                catch (Exception e)
                                { string msg = e.Message; n = 0; }
                            }
                        }
                        anzahl += n;
                    }
                    if (!rs.IsClosed)
                        rs.Close();
                    rs = null;

                }
                // wenn wir Schwierigkeiten haben die Fortschrittsanzeige kurz vor 100% noch nicht abzuschließen,
                // dann liegt es evtl daran, dass die connection das select noch ausgibt und offen ist.
                con.SchließePG();
                // Setting con to null keeps the finally block from closing it a second time.
                con = null;
            }
            finally
            {
                if (rs != null && !rs.IsClosed)
                    rs.Close();
                if (con != null)
                    con.SchließePG();
            }
            return anzahl;
        }
        //------------------------------------------------------------------------

        /// <summary>
        /// Liest die Objektarten und anschließend die Schlüsseltabellen aus der Datenbank in den Datenbestand.
        /// Diese Methode darf die übergebene Verbindung nicht schließen
        /// </summary>
        /// <param name="outputKlassen">Auflistung der Objektartnamen, die geladen werden sollen.</param>
        /// <param name="progress">Fortschrittswächter, darf null sein.</param>
        /// <returns>false bei Abbruch oder Fehler beim Lesen einer Objektart</returns>
        //-----------------------------------------------------------------------------------------------------------------------------
        protected bool exportiere(DBVerbindung verb, Datenbestand db, string[] outputKlassen, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            Version vers = null;
            DBImporteur importeur = null;
            bool abbruch;

            try
            {
                vers = db.GibVersion();
                importeur = DBImporteur.Erzeuge(db);
                // Old-format tables carry the version text without dots as a suffix, so version
                // text "1.018" gives "_1018". New-format tables have no suffix.
                string vString = metadata.AltesFormat ? "_" + vers.GibText().Replace(".", "") : "";
                int i = 0, len = outputKlassen.Length;

                // Progress: Anzahl Klassen wird um Anzahl Schlüsseltabellen korrigiert
                int anzahlGesamt = gibObjektanzahl(verb, outputKlassen, vString); ;
                int anzahlAktuell = 0;
                foreach (string oname in outputKlassen)
                {
                    i++;
                    if (progress != null)
                    {
                        // The Objektart is looked up only to report its display name.
                        Objektart oa = Objektart.Gib(oname, vers);
                        Umgebung.Melde(-1, "Bearbeite Objektart " + oa.GibName(), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE_ZEITMARKEN);
                    }
                    if (cancel != null)
                    {
                        // Checked before each class. An abort returns false, and the finally block
                        // still waits for the workers and destroys the importer.
                        CANCELLED = abbruch = cancel.Empfange();
                        if (abbruch)
                        {
                            return false;
                        }
                    }
                    // Objektart exportieren ohne Schlüsseltabellen
                    if (!exportiereKlasse(verb, oname, db, importeur, vers, vString, null,
                                         ref anzahlAktuell, anzahlGesamt, progress, cancel))
                    {
                        // A failed class stops the whole load. Later classes, key tables and
                        // Verflechte are skipped.
                        return false;
                    }
                    if (VERBOSE && db.GibAnzahlObjekte(oname) > 0)
                    { // Schlüsseltabellen nicht hier, sondern erst am Ende melden, da diese erst ganz hinten ausgegeben werden
                        Umgebung.Melde(-1, "Anzahl Objekte '" + oname + "': " + db.GibAnzahlObjekte(oname), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
                    }
                }
                // Key tables are loaded only for keys that processed objects put into keyMap.
                // Queued rows therefore have to be worked off first: the wait ends when no row is
                // queued or in processing.
                if (m_bUseThreads)
                {
                    waitForWorkers();
                }
                len += this.keyMap.Count;
                // Each entry gives one key table. Its rows are limited to the collected keys by
                // passing the key set to exportiereKlasse.
                IDictionaryEnumerator ito = this.keyMap.GetEnumerator();
                while (ito.MoveNext())
                {
                    i++;
                    string s = (string)ito.Key;
                    Hashtable schluesselSet = (Hashtable)ito.Value;
                    if (progress != null)
                    {
                        Objektart oa = Objektart.Gib(s, vers);
                        Umgebung.Melde(-1, "Bearbeite Schlüsseltabelle " + oa.GibName(), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE_ZEITMARKEN);
                    }
                    if (cancel != null)
                    {
                        CANCELLED = abbruch = cancel.Empfange();
                        if (abbruch)
                        {
                            return false;
                        }
                    }
                    // Schlüsseltabelle exportieren
                    if (!exportiereKlasse(verb, s, db, importeur, vers, vString, schluesselSet,
                                          ref anzahlAktuell, anzahlGesamt, progress, cancel))
                    {
                        return false;
                    }
                    if (VERBOSE && db.GibAnzahlObjekte(s) > 0)
                    {
                        Umgebung.Melde(-1, "Anzahl Schlüsseltabellen-Objekte '" + s + "': " + db.GibAnzahlObjekte(s), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
                    }
                }
                // Verflechte below works on everything imported so far, so the queue is drained
                // again, and rows still in processing are awaited, before it runs.
                if (m_bUseThreads)
                {
                    waitForWorkers();
                }
                Umgebung.Melde(-1, "Nachbehandlung Datenbestand... ", eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE_ZEITMARKEN);
                // Reached only when all classes and key tables were read without abort or failure.
                importeur.Verflechte();
            }
            catch (Ausnahme eAllg)
            {
                // An Ausnahme is only reported here, and the method then returns true.
                Umgebung.Melde(-1, Ausnahme.GibAusnahmeText(eAllg), eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE);
            }
            finally
            {
                // wir wollen nicht riskieren, evtl noch bis zum Ende des Programmlaufs durchzuschleifen, um alle Threads zu beenden
                if (m_bUseThreads)
                {
                    // Workers still use importeur, so queued rows and rows in processing are
                    // awaited before importeur is destroyed below.
                    waitForWorkers();
                }
                try
                {
                    if (importeur != null)
                    {
                        // The importer is destroyed on every path, after the wait above.
                        importeur.Vernichte();
                    }
                }
                catch (Ausnahme e) {
                    Umgebung.Melde(-1, Ausnahme.GibAusnahmeText(e), eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE); }
            }
            return true;
        }

        //------------------------------------------------------------------------

        /// <summary>
        /// Liest eine Objektart bzw. die verwendeten Einträge einer Schlüsseltabelle aus der Datenbank in den Datenbestand.
        /// Diese Methode darf die übergebene Verbindung nicht schließen
        /// </summary>
        /// <param name="klassenname">Name der Objektart</param>
        /// <param name="schluesselSet">Schlüssel, die aus einer Schlüsseltabelle geladen werden sollen, sonst null</param>
        /// <param name="progress">Fortschrittswächter, darf null sein.</param>
        /// <returns>false bei Abbruch oder Fehler</returns>
        private bool exportiereKlasse(DBVerbindung verb, string klassenname, Datenbestand best, DBImporteur imp, Version v, string version, Hashtable schluesselSet,
                                ref int anzahlAktuell, int anzahlGesamt, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            // Reads one table in three queries: a count, one row to learn the column names, and
            // then all rows with a column list that converts geometry to EWKT. Each row is
            // processed inline or queued for the workers. Returns false on cancel, on an
            // exception, or when a worker has reported a failure.
            bool allesOk = true;
            string table = gibTabelle(klassenname + version);

            DBVerbindung con = null;
            Npgsql.NpgsqlDataReader rs = null;
            string stmt = "";

            try
            {
                string addstmt = "";
                // For a key table the rows are limited to the collected keys; keys A and B add "
                // where oid in ('A','B')". A null or empty key set reads the whole table.
                if (schluesselSet != null && schluesselSet.Count > 0)
                {
                    addstmt = " where oid in (" + buildOidString(schluesselSet) + ")";
                }
                // Uses a connection of its own, closed in finally, so the passed connection stays
                // open as required.
                con = DBVerbindung.ErzeugePGVerbindung(verb);
                // Anzahl der Objekte feststellen
                //-------------------------------
                stmt = "SELECT count(*) from " + table + addstmt;
                rs = con.PGDatenLesen(stmt, ENCODING);
                string cnt = "?";
                int n = 0;
                if (rs.HasRows)
                {
                    while (rs.Read())
                    {
                        object[] os = new object[rs.FieldCount];
                        int m = rs.GetValues(os);
                        if (m > 0)
                        {
                            cnt = os[0].ToString();
                            try
                            {
                                n = int.Parse(cnt);
                            }
                            catch (Exception e) { string msg = e.Message; n = 0; }
                        }
                    }
                }
                // The reader is closed before the next query on the same connection.
                if (!rs.IsClosed)
                    rs.Close();
                // Only an exact count of "0" skips the table. When no count row came back, cnt
                // stays "?" and the table is still read.
                if (cnt != "0")
                {
                    // One row is enough to learn the column names and the column count from the
                    // reader.
                    stmt = "SELECT * from " + table + addstmt + " LIMIT 1";
                    rs = con.PGDatenLesen(stmt, ENCODING);
                    Objektart oa = Objektart.Gib(klassenname, v);
                    int poid = oa.GibOID();
                    string objArtName = oa.GibName();
                    ArrayList eMoegl = oa.GibEigenschaften(true);
                    int anzahlSpalten = rs.FieldCount;
                    string spalten = "";
                    // Maps each column to a property and builds the column list for the real
                    // query.
                    Eigenschaft[] eArr = getEigenschaftenFromMetadata(anzahlSpalten, rs, eMoegl, ref spalten);
                    if (!rs.IsClosed)
                        rs.Close();

                    // The full query uses the built column list, so geometry arrives as EWKT text.
                    stmt = "SELECT " + spalten + " from " + table + addstmt;
                    rs = con.PGDatenLesen(stmt, ENCODING);
                    int anzahlObjekte = 0;
                    // Holds the non-implicit, non-artificial properties by name.
                    // exportiereRelationen accepts only roles found here, and the same table
                    // serves every row of this class.
                    Hashtable properties = new Hashtable();
                    ArrayList l = oa.GibEigenschaften(true);
                    for (int j = 0; j < l.Count; j++)
                    {
                        Eigenschaft e = (Eigenschaft)l[j];
                        if (e != null && !e.IstImplizit() && !e.IstKuenstlich())
                        {
                            properties[e.GibName()] = e;
                        }
                    }
                    while (rs.Read())
                    {
                        anzahlObjekte++;
                        anzahlAktuell++;
                        if (progress != null)
                        {
                            // Percent of all rows read so far, rounded: 250 of 1000 gives 25.5,
                            // which truncates to 25. Key-table rows are not part of anzahlGesamt,
                            // so the value is capped at 100.
                            int percent = (int)(100.0 * anzahlAktuell/anzahlGesamt + 0.5);
                            progress.Melde(Math.Min(percent, 100), eFortTyp.RELATIV);
                            // Tables with fewer than 100 rows report every row; larger ones report
                            // every 47th row.
                            if (n < 100 || anzahlObjekte % 47 == 0)
                            {
                                Umgebung.Melde(-1,   string.Format("Bearbeite Objektart {0} ({1:d} von {2})", objArtName, anzahlObjekte, cnt),
                                              eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE_ZEITMARKEN);
                            }
                        }
                        if (cancel != null)
                        {
                            // The assignment inside the condition also stores the answer in
                            // CANCELLED. The reader and this method's connection are closed before
                            // returning.
                            if (CANCELLED = cancel.Empfange())
                            {
                                if (rs != null && !rs.IsClosed)
                                    rs.Close();
                                rs = null;
                                if (con != null)
                                    con.SchließePG();
                                con = null;
                                return false;
                            }
                        }
                        // Workers report failure through m_bSuccess. Reading stops at the next row
                        // once it is false, and the method then returns false.
                        if (m_bUseThreads)
                        {
                            _ressourceGuard.WaitOne();
                            allesOk = m_bSuccess;
                            _ressourceGuard.ReleaseMutex();
                            if (!allesOk)
                                break;
                        }
                        // Passes verb, not con, because con is still busy with the open reader.
                        // Relation queries therefore run on the passed connection, or on a
                        // worker's own connection once Worker swaps it in.
                        Objektinformation info = new Objektinformation(verb, stmt, version, best, imp, oa, eArr, rs, anzahlSpalten, ref properties);
                        if (m_bUseThreads)
                        {
                            addNext(info);
                        }
                        else
                        {
                            processNext(info);
                        }
                    }
                    stmt = "";
                }
            }
            catch (Exception e)
            {
                // Any exception marks the class as failed and is logged with the last query and
                // the connection timeout.
                allesOk = false;
                string text = "Fehler beim Lesen der Klasse " + klassenname + ", Meldung: \"" + Ausnahme.GibAusnahmeText(e);
                if (stmt.Length > 0)
                    text += "\" Letze SQL-Abfrage: \"" + stmt + (con != null ? "\" mit Timeout: " + con.Timeout.ToString() : "\"");
                Umgebung.Melde(-1, text, eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE);
            }
            finally
            {
                // Closes whatever the early cancel return or an exception left open.
                if (rs != null && !rs.IsClosed)
                    rs.Close();
                if (con != null)
                    con.SchließePG();
            }
            return allesOk;
        }

        private bool processNext(Objektinformation info)
        {
            // Turns one row into importer calls. The oid column sets the object id, and every
            // other column is converted by setWert and either stored as an attribute or linked to
            // a key table. Afterwards the intermediate table supplies the row's relations. Returns
            // false when the relations could not be read cleanly.
            bool allesOk = true;
            AnyType id = null;
            AnyType wert = null;
            string idWert = "";
            string objektId = "";
            int poid = info.OA.GibOID();
            string objArtName = info.OA.GibName();
            Fachobjekt obj = null;
            string suchKennung = "";
            for (int i = 0; i < info.Count; i++)
            {
                Eigenschaft e = info.getProperty(i);
                object o = info.getValue(i);
                // A column without a property, such as the oid, only sets the id when its value is
                // a string. For example, class OID 123 and oid "abc" give id "123.abc" and search
                // key "Oklabi.123.abc".
                if (e == null)
                {
                    // ist oid
                    if (o.GetType().Equals(typeof(string)))
                    {
                        idWert = (string)o;
                        objektId = poid.ToString() + "." + idWert;
                        id = AnyType.Erzeuge(objektId);
                        suchKennung = NAMESP + "." + objektId;
                    }
                    continue;
                }
                string eName = e.GibName();
                bool bKey = false;
                Objektart assoz = e.GibAssoziation();
                // Properties that point to a key table are linked to key-table entries rather than
                // stored as values.
                if (assoz != null && assoz.IstSchluesseltabelle())
                {
                    bKey = true;
                }
                // The previous wert is passed in and comes back unchanged for a null column value.
                wert = setWert(e, o, bKey, assoz, wert);
                // Only values converted after the id is known are handed to the importer.
                if (wert != null && id != null)
                {
                    // Auf den Import gleichzeitiger Zugriff mehrerer Threads auf gleiches Objekt könnte Probleme verursachen
                    if (!bKey)
                    {
                        if (_importGuard != null) _importGuard.WaitOne();
                        try
                        {
                            // Plain value: stored as attribute eName of the object identified by
                            // id.
                            info.Importeur.Uebernimm(NAMESP, id, objArtName, eName, wert, false, true);
                        }
                        finally
                        {
                            if (_importGuard != null) _importGuard.ReleaseMutex();
                        }
                    }
                    else if (!wert.IstMehrwertig())
                    {
                        if (_importGuard != null) _importGuard.WaitOne();
                        try
                        {
                            // Single key: one link to the key-table entry named by wert.
                            info.Importeur.Verknuepfe(NAMESP, id, objArtName, eName,
                                                    NAMESP, wert, assoz.GibName(), true);
                        }
                        finally
                        {
                            if (_importGuard != null) _importGuard.ReleaseMutex();
                        }
                    }
                    else
                    {
                        // Multi-valued key: one link per element, each wrapped in a temporary
                        // AnyType that is destroyed after use. The mutex is held for the whole
                        // list.
                        Enumerator en = null;
                        if (_importGuard != null) _importGuard.WaitOne();
                        try
                        {
                            string assozName = assoz.GibName();
                            en = wert.GibEnumerator();
                            while (!en.IstBeendet())
                            {
                                string text = en.GibObjekt<string>();
                                AnyType any = AnyType.Erzeuge( text );
                                info.Importeur.Verknuepfe(NAMESP, id, objArtName, eName,
                                                            NAMESP, any, assozName, true);
                                any.Vernichte();
                                en.Weiter();
                            }
                        }
                        finally
                        {
                            if (en != null)
                                en.Vernichte();
                            if (_importGuard != null) _importGuard.ReleaseMutex();
                        }
                    }
                    // Each imported value is destroyed after import, so the next column starts
                    // with no value.
                    wert.Vernichte();
                    wert = null;
                }
            }
            // Relations are queried on info.Verbindung, which is the worker's own connection when
            // threads are on and the passed connection otherwise.
            if (!exportiereRelationen(info.Verbindung, info.Version, idWert, objArtName, info.OA, info.Importeur, id, info.Properties))
            {
                allesOk = false;
            }
            // If the object is found in the data set by its search key, its reference flag is
            // cleared and its Fachkennung property is removed.
            if (obj == null && suchKennung.Length > 0)
            {
                obj = info.Bestand.Suche(suchKennung);
                if (obj != null)
                {
                    obj.SetzeReferenz(false);
                    obj.Loesche("Fachkennung");
                }
            }
            if (id != null)
            {
                id.Vernichte();
                id = null;
            }
            return allesOk;
        }

        //-------------------------------------------------------------------------
        private bool ValueIsNull(object val)
        {
            // Treats both a null reference and DBNull.Value from the reader as a missing value.
            return val == null || val.Equals(System.DBNull.Value);
        }
        /// <summary>
        /// Converts one column value into an AnyType according to the property type. For a null or
        /// DBNull value the passed wert is returned unchanged. Casts expect the exact CLR type
        /// delivered by the reader, e.g. int for INTEGER, Int64 for GANZE_ZAHL, double for REAL and
        /// float for FLIESSKOMMAZAHL. Any other type throws InvalidCastException, which ends the
        /// row in processNext.
        /// </summary>
        private AnyType setWert(Eigenschaft e, object val, bool bKey, Objektart assoz, AnyType wert)
        {
            eTyp typ = e.GibTyp();
            // An ordered multi-valued property gives liste, which creates ordered aggregates
            // below. An unordered one gives menge, and a single-valued one gives ohne.
            Aggregation agg = e.IstMehrwertig() ? (e.IstGeordnet() ? Aggregation.liste : Aggregation.menge) : Aggregation.ohne;
            // OKSTRA-Schüsseltabellen
            if (bKey)
            {
                // Each key value is recorded in keyMap so that its key-table row is loaded later.
                // The value itself becomes "assocOID.key", so key-table OID 45 and key "01" give
                // "45.01".
                if (!ValueIsNull(val))
                {
                    if (VERBOSE)
                        Umgebung.Melde(-1, "Schlüsseltab " + assoz.GibName() + "   zu " + e.GibName() + "   OID: " + e.GibOID().ToString(), eMeldTyp.DETAIL, eProtokollTyp.KEINE);
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                string keyValue = transcode((string)val);
                                fillKeyMap(assoz.GibName(), keyValue);
                                    wert = AnyType.Erzeuge(assoz.GibOID().ToString() + "." + keyValue);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                object o = val;
                                string[] sl = null;
                                if (o != null)
                                {
                                    // A multi-valued key column may arrive as a single string,
                                    // which is treated as a one-element list. Any other value must
                                    // be a string array, or the cast throws.
                                    if (o.GetType().Equals(typeof(string)))
                                    {
                                        sl = new string[] { (string)o };
                                    }
                                    else
                                    {
                                        sl = (string[])o;
                                    }
                                }
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        string keyValue = transcode(sl[i++]);
                                        fillKeyMap(assoz.GibName(), keyValue);
                                        // The first element creates the aggregate with the right
                                        // ordering, and later elements are added to it.
                                        if (i == 1)
                                            wert = AnyType.Erzeuge(assoz.GibOID().ToString() + "." + keyValue, agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<string>(assoz.GibOID().ToString() + "." + keyValue);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.GEOMETRIE)
            {
                if (!ValueIsNull(val))
                {
                    // Geometry arrives as EWKT from st_asewkt, for example "SRID=25832;POINT(1
                    // 2)". The part before ';' splits at '=' into "SRID" and "25832", which gives
                    // ETRS89_UTM32, and gmt keeps "POINT(1 2)". Without a prefix, or with an
                    // unknown or unparsable SRID, the system stays UNDEFINIERT.
                    string gmt = (string)val;
                    int i = gmt.IndexOf(";");
                    eKoordRefSys refsys = eKoordRefSys.UNDEFINIERT;
                    if (i > 0)
                    {
                        string[] smt = gmt.Substring(0,i).Split("=".ToCharArray());
                        if (smt.Length == 2)
                        {
                            try
                            {
                                refsys = gibEKoordRefSysZuSrid(int.Parse(smt[1]));
                            }
                            catch (Exception e1) {  string msg = Ausnahme.GibAusnahmeText(e1); }
                        }
                        gmt = gmt.Substring(i + 1);
                    }
                    Geometrie g = null;
                    eEinheitTyp einheit = e.GibEinheit();
                    // The unit of the property picks the geometry type, with the E and B units of
                    // each kind mapped alike. Any other unit is only reported and gives no value.
                    if (einheit == eEinheitTyp.EPUNKT || einheit == eEinheitTyp.BPUNKT)
                    {
                        g = Geometrie.Erzeuge(eGeoTyp.PUNKT, refsys, gmt);
                    }
                    else if (einheit == eEinheitTyp.ELINIE || einheit == eEinheitTyp.BLINIE)
                    {
                        g = Geometrie.Erzeuge(eGeoTyp.STRECKE, refsys, gmt, eLinientyp.Direkt);
                    }
                    else if (einheit == eEinheitTyp.EFLAECHE || einheit == eEinheitTyp.BFLAECHE)
                    {
                        g = Geometrie.Erzeuge(eGeoTyp.FLAECHE, refsys, gmt);
                    }
                    else if (einheit == eEinheitTyp.EKOERPER || einheit == eEinheitTyp.BKOERPER)
                    {
                        g = Geometrie.Erzeuge(eGeoTyp.KOERPER, refsys, gmt);
                    }
                    else
                    {
                        Umgebung.Melde(-1, "sonstige, nicht implementierte Geomtrie: " + gmt, eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                    }
                    if (g != null)
                    {
                        wert = AnyType.Erzeuge(g);
                    }
                }
            }
            else if (typ == eTyp.KURZTEXT)
            {
                if (!ValueIsNull(val))
                {

                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                // Single texts pass through transcode to repair mis-decoded
                                // characters, and list elements below do the same.
                                string erg = transcode((string)val);
                                wert = AnyType.Erzeuge(erg);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                // Multi-valued texts must arrive as a string array, or the cast
                                // throws.
                                string[] sl = (string[])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        string erg = transcode(sl[i++]);
                                        if (i == 1)
                                            wert = AnyType.Erzeuge(erg, agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<string>(erg);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.INTEGER)
            {
                if (!ValueIsNull(val))
                {
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                int num = (int)val;
                                wert = AnyType.Erzeuge(num);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                int[] sl = (int[])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        if (i == 0)
                                            wert = AnyType.Erzeuge(sl[i++], agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<int>(sl[i++]);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.REAL)
            {
                if (!ValueIsNull(val))
                {
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                double num = (double)val;
                                wert = AnyType.Erzeuge(num);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                double[] sl = (double[])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        if (i == 0)
                                            wert = AnyType.Erzeuge(sl[i++], agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<double>(sl[i++]);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.BOOLEAN)
            {
                if (!ValueIsNull(val))
                {
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                // The value is created as false and then set, giving a boolean
                                // AnyType that holds the column value.
                                bool value = (bool)val;
                                wert = AnyType.Erzeuge(false);
                                wert.Setze<bool>(value);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                bool[] sl = (bool[])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        if (i == 0)
                                            wert = AnyType.Erzeuge(sl[i++], agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<bool>(sl[i++]);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.DATUMZEIT)
            {
                if (!ValueIsNull(val))
                {
                    // Only the parts matching the unit are kept. DATUM keeps year, month and day;
                    // ZEIT keeps hour, minute and second with year, month and day 0; any other
                    // unit gives all zeros.
                    int y = 0, m = 0, d = 0, h = 0, mm = 0, s = 0;
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                Datum wertd;
                                if (val.GetType().Equals(typeof(DateTime)))
                                {
                                    DateTime dt = (DateTime)val;
                                    if (e.GibEinheit() == eEinheitTyp.DATUM)
                                    {
                                        y = dt.Year;
                                        m = dt.Month;
                                        d = dt.Day;
                                    }
                                    else if (e.GibEinheit() == eEinheitTyp.ZEIT)
                                    {
                                        h = dt.Hour;
                                        mm = dt.Minute;
                                        s = dt.Second;
                                    }
                                }
                                else
                                {
                                    DateTime dt = (DateTime)val;
                                    if (e.GibEinheit() == eEinheitTyp.DATUM)
                                    {
                                        y = dt.Year;
                                        m = dt.Month;
                                        d = dt.Day;
                                    }
                                    else if (e.GibEinheit() == eEinheitTyp.ZEIT)
                                    {
                                        h = dt.Hour;
                                        mm = dt.Minute;
                                        s = dt.Second;
                                    }
                                }
                                    wertd = Datum.Erzeuge(y, m, d, h, mm, s, 0);
                                    wert = AnyType.Erzeuge(wertd);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                DateTime[] psl = null;
                                DateTime[] sl = null;
                                int max = 0;
                                if (val != null)
                                {
                                    if (val.GetType().Equals(typeof(DateTime[])))
                                    {
                                        sl = (DateTime[])val;
                                        max = sl.Length;
                                    }
                                    else
                                    {
                                        psl = (DateTime[])val;
                                        max = psl.Length;
                                    }
                                }
                                // An empty aggregate is created first, so an empty array still
                                // yields an empty set or list. The first element then replaces it
                                // with an aggregate holding that date.
                                wert = AnyType.Erzeuge(agg == Aggregation.liste);
                                if (max > 0)
                                {
                                    int i = 0;
                                    while (i < max)
                                    {
                                        y = 0; m = 0; d = 0; h = 0; mm = 0; s = 0;
                                        Datum wertd;
                                        if (sl != null)
                                        {
                                            DateTime dt = sl[i++];
                                            if (e.GibEinheit() == eEinheitTyp.DATUM)
                                            {
                                                y = dt.Year;
                                                m = dt.Month;
                                                d = dt.Day;
                                            }
                                            else if (e.GibEinheit() == eEinheitTyp.ZEIT)
                                            {
                                                h = dt.Hour;
                                                mm = dt.Minute;
                                                s = dt.Second;
                                            }
                                        }
                                        else
                                        {
                                            DateTime dt = psl[i++];
                                            if (e.GibEinheit() == eEinheitTyp.DATUM)
                                            {
                                                y = dt.Year;
                                                m = dt.Month;
                                                d = dt.Day;
                                            }
                                            else if (e.GibEinheit() == eEinheitTyp.ZEIT)
                                            {
                                                h = dt.Hour;
                                                mm = dt.Minute;
                                                s = dt.Second;
                                            }
                                        }
                                        wertd = Datum.Erzeuge(y, m, d, h, mm, s, 0);
                                        if (i == 1)
                                            wert = AnyType.Erzeuge(wertd, agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<Datum>(wertd);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.FLIESSKOMMAZAHL)
            {
                if (!ValueIsNull(val))
                {
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                float num = (float)val;
                                wert = AnyType.Erzeuge(num);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                float[] sl = (float[])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        if (i == 0)
                                            wert = AnyType.Erzeuge(sl[i++], agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<float>(sl[i++]);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.GANZE_ZAHL)
            {
                if (!ValueIsNull(val))
                {
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                Int64 num = (Int64)val;
                                wert = AnyType.Erzeuge(num);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                Int64[] sl = (Int64[])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        if (i == 0)
                                            wert = AnyType.Erzeuge(sl[i++], agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<Int64>(sl[i++]);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (typ == eTyp.BINAERDATEN)
            {
                if (!ValueIsNull(val))
                {
                    switch (agg)
                    {
                        case Aggregation.ohne:
                        default:
                            {
                                // Binary columns arrive as a char array, whose text
                                // EingabeKonverter.Dekodiere turns into Binaerdaten.
                                Binaerdaten bd = EingabeKonverter.Dekodiere(new string((char[])val));
                                wert = AnyType.Erzeuge(bd);
                            }
                            break;
                        case Aggregation.menge:
                        case Aggregation.liste:
                            {
                                char[][] sl = (char[][])val;
                                if (sl != null)
                                {
                                    int i = 0;
                                    while (i < sl.Length)
                                    {
                                        if (i == 0)
                                            wert = AnyType.Erzeuge(EingabeKonverter.Dekodiere(new string(sl[i++])), agg == Aggregation.liste);
                                        else
                                            wert.FuegeHinzu<Binaerdaten>(EingabeKonverter.Dekodiere(new string(sl[i++])));
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                // Other property types are only reported, and the passed wert is returned.
                Umgebung.Melde(-1, e.GibName() + " mit Typ " + Umgebung.GibTextZuWert(eAufzaehlungen.eTyp, (int)typ) +
                            " nicht implementiert.", eMeldTyp.FEHLER, eProtokollTyp.KEINE);
            }
            return wert;
        }

        /// <summary>
        /// Korrigiert Texte, deren UTF-8-Bytes als ISO-8859-1 gelesen wurden, wenn die Kodierung UTF-8 ist
        /// </summary>
        private string transcode(string sVal)
        {
            // Null and empty strings are returned unchanged.
            if (sVal == null || sVal.Length == 0)
                return sVal;
            // Applies only when ENCODING, uppercased, equals "UTF-8". The text is left unchanged
            // unless it contains one of the listed sequences; then the whole string is turned back
            // into ISO-8859-1 bytes and decoded as UTF-8.
            if (ENCODING.ToUpper() == "UTF-8")
            {
                string[] uml = new string[] { "Ã¤", "Ã¶", "Ã¼", "Ã„", "Ã–", "Ãœ", "ÃŸ", "Â§", "â‚¬", "Â²", "Â³" };
                for (int i = 0; i < uml.Length; i++)
                {
                    if (sVal.Contains(uml[i]))
                    {
                        Encoding utf8 = Encoding.GetEncoding("UTF-8");
                        Encoding latin = Encoding.GetEncoding("iso-8859-1");
                        return utf8.GetString(latin.GetBytes(sVal));
                    }
                }
            }
            return sVal;
        }

        private bool exportiereRelationen(DBVerbindung verb, string version, string oid, string objArtName,
                        Objektart oa, DBImporteur imp, AnyType id, Hashtable properties)
        {
            // Reads the intermediate-table rows for one object, ordered by seqnr, and links the
            // object to each target through its role. A row is skipped when its role is not in
            // properties, when the target class is neither the required class nor has it as a
            // superclass, or when the inverse property is ordered. Unknown roles and wrong targets
            // are collected into one message and make the result false.
            bool allesOk = true;
            // alleRollenBekannt turns false at the first unknown role, falscheZielobjekteBelegt
            // turns true at the first unfit target.
            bool alleRollenBekannt = true;
            bool falscheZielobjekteBelegt = false;
            string unbekannteRollen = null;
            string verlangteZielart = "";
            string falscheZiele = "";
            string trenner = "";
            Npgsql.NpgsqlDataReader rs = null;
            // Quotes in the oid and the class name are doubled for the SQL literals, so oid "a'b"
            // becomes 'a''b'. The source is compared in lowercase.
            string stmt = "SELECT role,rid,seqnr,source,target FROM " + gibTabelle("zwischentab" + version) +
                            " WHERE id= '" + oid.Replace("'", "''") + "' AND lower(source) = '" + objArtName.ToLower().Replace("'", "''") + "' ORDER BY seqnr";
            DBVerbindung con = null;
            try
            {
                // A reused connection is not closed in finally; only a connection opened here is.
                if (m_bReuseConnection)
                {
                    con = verb;
                }
                else
                {
                    con = DBVerbindung.ErzeugePGVerbindung(verb);
                }
                    rs = con.PGDatenLesen(stmt, ENCODING);

                    while (rs.Read())
                    {
                        // Columns are read by position as role, rid, source and target. seqnr only
                        // orders the rows.
                        string role = rs.GetString(0);
                        string rid = rs.GetString(1);
                        string qsource = rs.GetString(3);  // ist objArtName
                        string qtarget = rs.GetString(4);
                        //das funktioniert nur, wenn properties vorher nach superclassen umgeformt ist.
                        Eigenschaft eig = null;
                        Objektart assoziation = null;

                        bool wirdExportiert = true;
                        // A role missing from properties is recorded, clears the required class,
                        // and keeps the row from being linked.
                        if (!properties.ContainsKey(role))
                        {
                            if (unbekannteRollen == null)
                                unbekannteRollen = role;
                            else unbekannteRollen += "," + role;
                            verlangteZielart = "";
                            alleRollenBekannt = false;
                            wirdExportiert = false;
                        }
                        else
                        {
                            eig = (Eigenschaft)properties[role];
                            assoziation = eig.GibAssoziation();
                            verlangteZielart = assoziation == null ? "" : assoziation.GibName();
                        }
                        // The target class is looked up in the version of the source class.
                        Objektart targetKlass = Objektart.Gib(qtarget, oa.GibVersion());
                        string targetName = targetKlass.GibName();
                        // With no required class, as for an unknown role or a property without
                        // association, the target check is skipped.
                        if (verlangteZielart.Length > 0 && verlangteZielart != targetName)
                        {
                            // Superklassen der Zielobjektart prüfen
                            ArrayList supers = new ArrayList();
                            // A target whose superclasses include the required class is accepted;
                            // any other mismatch is recorded as a wrong target.
                            Navigator.GibSuperklassen(targetKlass, ref supers);
                            if (!supers.Contains(verlangteZielart))
                            {
                                falscheZiele += trenner + qtarget + "(verlangt:" + verlangteZielart + ")";
                                trenner = ", ";
                                falscheZielobjekteBelegt = true;
                                wirdExportiert = false;
                            }
                        }
                        // Relationen, deren Inverse geordnet ist, werden von der Gegenseite übernommen
                        if (wirdExportiert && eig != null && !eig.IstGeordnet() && assoziation != null)
                        {
                            string inverse = eig.GibInverse();

                            Eigenschaft inverseEig = inverse.Length > 0 ? Eigenschaft.Gib(inverse, assoziation) : null;
                            if (inverseEig != null && inverseEig.IstGeordnet())
                                wirdExportiert = false;
                        }
                        if (wirdExportiert)
                        {
                            // The target id is the target class OID plus rid, so class OID 7 and
                            // rid "x1" give "7.x1".
                            string target = targetKlass.GibOID().ToString() + "." + rid;
                            // Auf den Import gleichzeitiger Zugriff mehrerer Threads auf gleiches Objekt könnte Probleme verursachen
                            if (_importGuard != null) _importGuard.WaitOne();
                            try
                            {
                                imp.Verknuepfe(NAMESP, id, objArtName, role,
                                                NAMESP, AnyType.Erzeuge(target), targetName, true);
                            }
                            finally
                            {
                                if (_importGuard != null) _importGuard.ReleaseMutex();
                            }
                        }
                     }
            }
            catch (Exception e)
            {
                // A query or importer exception ends the loop for this object and makes the result
                // false.
                allesOk = false;
                Umgebung.Melde(-1, Ausnahme.GibAusnahmeText(e), eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE);
            }
            finally
            {
                if (rs != null && !rs.IsClosed)
                    rs.Close();
                if (!m_bReuseConnection && con != null)
                    con.SchließePG();
            }
            // Problems are reported once per object, not once per row.
            if (!alleRollenBekannt || falscheZielobjekteBelegt)
            {
                string meldung = "Probleme beim Auslesen von Relationen zum Fachobjekt mit der OID " + oid + ", Objektart " + oa.GibName();
                if (!alleRollenBekannt && unbekannteRollen != null)
                    meldung += ", falsche Eigenschaftsnamen: " + unbekannteRollen;
                if (falscheZielobjekteBelegt && falscheZiele != null)
                    meldung += ", falsche Zielobjektart(en): " + falscheZiele;
                Umgebung.Melde(-1, meldung, eMeldTyp.ALLGEMEIN, eProtokollTyp.KEINE);
                allesOk = false;
            }
            return allesOk;
        }

        private string buildOidString(Hashtable schluesselSet)
        {
            // Joins the keys of the set as quoted, comma-separated SQL literals with quotes
            // doubled. Keys A and O'B give 'A','O''B' in the enumeration order of the Hashtable,
            // and a null set gives an empty string.
            StringBuilder selectOidInString = new StringBuilder();
            bool kommaNachVorn = true;

            if (schluesselSet != null)
            {
                IDictionaryEnumerator ien = schluesselSet.GetEnumerator();
                while (ien.MoveNext())
                {
                    string aValue = ((string)ien.Key).Replace("'", "''");   // Wert der Schlüsseltabelle
                    if (!kommaNachVorn)
                    {
                        selectOidInString.Append(",'").Append(aValue).Append("'");
                    }
                    else
                    {
                        kommaNachVorn = false;
                        selectOidInString.Append("'").Append(aValue).Append("'");
                    }
                }
            }
            return selectOidInString.ToString();
        }

        /// <summary>
        /// Ordnet den Spalten der Ergebnisliste die Eigenschaften zu und baut die Spaltenliste für die Abfrage
        /// </summary>
        /// <param name="anzahlSpalten">Anzahl Spalten</param>
        /// <param name="rs">Ergebnisliste</param>
        /// <param name="eList">Liste der Eigenschaften der Objektart</param>
        /// <param name="spalten">Spaltenliste für die Abfrage</param>
        /// <returns>Zuordnung der Spalten zu den Eigenschaften, null für die oid und unbekannte Spalten.</returns>
        private Eigenschaft[] getEigenschaftenFromMetadata(int anzahlSpalten, Npgsql.NpgsqlDataReader rs, ArrayList eList, ref string spalten)
        {
            spalten = "";
            Eigenschaft[] eArr = new Eigenschaft[anzahlSpalten];
            for (int i = 0; i < anzahlSpalten; i++)
            {
                string qName = rs.GetName(i);
                string cName = qName.ToLower();
                // A name that Okstra2Db.EscapeName changes is reported and matched under the
                // escaped name, while the query still uses the original column name.
                string sname = Okstra2Db.EscapeName(cName, false);
                if (sname != cName)
                {
                    Umgebung.Melde(-1, "Spaltenname in Datenbank " + cName + " wurde geändert in " + sname, eMeldTyp.FEHLER, eProtokollTyp.KEINE);
                    cName = sname;
                }
                if (spalten.Length > 0)
                    spalten += ",";
                eArr[i] = null;
                // The oid column keeps a null property, which processNext reads as the id column.
                if (cName.Equals("oid"))
                {
                    spalten += qName;
                    continue;
                }
                // A column ending in "_geom" is matched without the suffix and read as EWKT under
                // that shorter name. For example, "lage_geom" gives property "lage" and
                // "st_asewkt(lage_geom) as lage".
                if (cName.EndsWith("_geom"))
                {
                    cName = cName.Replace("_geom", "");
                    foreach (Eigenschaft e in eList)
                    {
                        if (e.GibName().ToLower().Equals(cName))
                        {
                            eArr[i] = e;
                            break;
                        }
                    }
                    spalten += "st_asewkt(" + qName + ") as " + qName.Replace("_geom", "");
                    continue;
                }
                bool bGefunden = false;
                foreach (Eigenschaft e in eList)
                {
                    if (e.GibName().ToLower().Equals(cName))
                    {
                        eArr[i] = e;
                        bGefunden = true;
                        break;
                    }
                }
                // Geometry-typed properties without the suffix are also wrapped in st_asewkt.
                // Unmatched columns are selected as they are and keep a null property.
                if (bGefunden)
                {
                    if (eArr[i] != null && eArr[i].GibTyp() == eTyp.GEOMETRIE)
                        spalten += "st_asewkt(" + qName + ")";
                    else
                        spalten += qName;
                }
                else
                    spalten += qName;
            }
            return eArr;
        }

        private void fillKeyMap(string assozName, string schluessel)
        {
            // Under the key-table mutex, adds the key to the set for assozName and creates the set
            // on first use. A duplicate key is kept once, so two rows with key "01" add one entry.
            if (_keytableGuard != null) _keytableGuard.WaitOne();
            if (keyMap.ContainsKey(assozName))
            { // Achtung: wenn A.X = B.Y und auch B.X = A.Y existieren, dann wollen wir trotzdem nur aus jeder Schlüsseltabelle einen Eintrag haben.
                Hashtable keyList = (Hashtable)keyMap[assozName];
                if (!keyList.ContainsKey(schluessel))
                    keyList.Add(schluessel, true);
                else if (VERBOSE)
                {
                    Umgebung.Melde(-1, "Schlüssel schon in Liste für Schlüsseltabelle " + assozName + " enthalten.", eMeldTyp.DETAIL, eProtokollTyp.KEINE);
                }
            }
            else
            {
                Hashtable keyList = new Hashtable();
                keyList.Add(schluessel, true);
                keyMap.Add(assozName, keyList);
            }
            if (_keytableGuard != null) _keytableGuard.ReleaseMutex();
        }

        private string gibTabelle(string tab)
        {
            // Without metadata the name is returned unchanged; otherwise the metadata maps it to
            // the actual table name.
            return metadata == null ? tab : metadata.GibTabelle(tab);
        }

        public static void writeStatistik(Datenbestand bestand)
        {
            // Lists each loaded class with its object count and then prints the version and the
            // sum. In a version with geometry model modelling, classes that are geometry model
            // classes are left out of both the list and the sum.
            if (bestand == null)
                return;
            ArrayList oExport = bestand.GibObjektarten();
            Umgebung.Melde(-1, "Es wurden " + oExport.Count + " Objektarten geladen.", eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
            Umgebung.Melde(-1, String.Format("{0,-50}{1}","Objektart","Häufigkeit"), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
            Version vers = bestand.GibVersion();
            bool totalSummeGeometriemodellzähler = vers.GibModellierung() == eModellierung.GEOMETRIEMODELL;
            int summe = 0, geom = 0;
            foreach (string tmp in oExport)
            {
                int n = bestand.GibAnzahlObjekte(tmp);
                string s;
                if (totalSummeGeometriemodellzähler)
                {
                    Objektart oa = Objektart.Gib(tmp, vers);
                    if ( oa.IstGeometriemodell())
                    {
                        geom += n;
                        continue;
                    }
                    else
                        summe += n;
                }
                else
                    summe += n;
                // The class name is padded to 50 characters, followed by the count.
                s = String.Format("{0,-50}{1:D}", tmp, n);
                Umgebung.Melde(-1, s, eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
            }
            Umgebung.Melde(-1, String.Format("{0,-30}{1}", "Datenmodellversion", vers.GibText(true)), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);
            Umgebung.Melde(-1, String.Format("{0,-30}{1:D}", "Erzeugte Objekte", summe), eMeldTyp.KEINE_MELDUNG, eProtokollTyp.KEINE);

        }

        private static eKoordRefSys gibEKoordRefSysZuSrid(int srid)
        {
            // Maps the SRID taken from an EWKT prefix to the coordinate system enum; any other id
            // gives UNDEFINIERT.
            eKoordRefSys K;
            switch (srid)
            {
                case 31466: K = eKoordRefSys.DHDN3GK2; break;
                case 31467: K = eKoordRefSys.DHDN3GK3; break;
                case 31468: K = eKoordRefSys.DHDN3GK4; break;
                case 31469: K = eKoordRefSys.DHDN3GK5; break;
                case 4326: K = eKoordRefSys.WGS84_LATLON; break;
                case 4979: K = eKoordRefSys.WGS84_LATLONH; break;
                case 4258: K = eKoordRefSys.ETRS89_LATLON; break;
                case 4937: K = eKoordRefSys.ETRS89_LATLONH; break;
                case 25832: K = eKoordRefSys.ETRS89_UTM32; break;
                case 25833: K = eKoordRefSys.ETRS89_UTM33; break;
                case 28992: K = eKoordRefSys.RD_AMERSFOORT; break;
                case 2397: K = eKoordRefSys.SK42_3GK3; break;
                case 2398: K = eKoordRefSys.SK42_3GK4; break;
                case 2399: K = eKoordRefSys.SK42_3GK5; break;
                case 28462: K = eKoordRefSys.SK42_6GK2; break;
                case 28463: K = eKoordRefSys.SK42_6GK3; break;
                default: K = eKoordRefSys.UNDEFINIERT; break;
            }
            return K;
        }
    }
}
