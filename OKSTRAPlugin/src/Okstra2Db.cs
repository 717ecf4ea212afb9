/*
 * Transfers a Datenbestand into a PostgreSQL database through Npgsql, driven by FuehreAus.
 * FuehreAus takes its inputs from parms and from the slots of the Parameter array, and can read a
 * control file or batch parameters. It then opens a connection, takes the transfer options from a
 * DBAuswahl dialog, and runs the checking, metadata, ID, transfer, index and script steps in a
 * fixed order, stopping at the first one that reports failure. The optional worker pool is built
 * and torn down by init, which the UseThreads setter calls. That pool shares a semaphore, four
 * mutexes, a connection map keyed by managed thread id, a set of active thread ids and the queue
 * listInfo. Wait4Threads2Finish and ActiveThreads poll that shared state, and the finally block of
 * FuehreAus always sets UseThreads to false, restores the Undo setting and closes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using global::Npgsql;
using OKSTRAWerkzeug;
using Oklabi_NET;

namespace OKSTRAPlugin
{
    /// <summary>
    ///   Plugin zur Übertragung von Indormationen zu Datenobjekten aus fremden in OKSTRA-Datenbanken.
    /// </summary>
    public partial class Okstra2Db : IPlugin
    {
        /// <summary>
        /// Das Feld anzeige.
        /// </summary>
        private bool anzeige = false;

        /// <summary>
        /// Das Feld sichtbarkeit.
        /// </summary>
        private bool sichtbarkeit = true;

        /// <summary>
        /// Das Feld parameter.
        /// </summary>
        private object[] parameter = null;

        /// <summary>
        /// Das Feld ergebnis.
        /// </summary>
        private object[] ergebnis = null;

        /// <summary>
        /// Das Feld _threadPool.
        /// </summary>
        private Semaphore _threadPool;

        /// <summary>
        /// Das Feld _ressourceGuard.
        /// </summary>
        private Mutex _ressourceGuard;

        /// <summary>
        /// Das Feld _keytableGuard.
        /// </summary>
        private Mutex _keytableGuard;

        /// <summary>
        /// Das Feld _importGuard.
        /// </summary>
        private Mutex _importGuard;

        /// <summary>
        /// Das Feld _threadGuard.
        /// </summary>
        private Mutex _threadGuard;

        /// <summary>
        /// Das Feld _maxThreads.
        /// </summary>
        private int _maxThreads = Environment.ProcessorCount;

        /// <summary>
        /// Das Feld _maxList.
        /// </summary>
        private int _maxList = 2 * Environment.ProcessorCount;

        /// <summary>
        /// Das Feld listInfo.
        /// </summary>
        private List<Objektinformation> listInfo = null;

        /// <summary>
        /// Das Feld listThreads.
        /// </summary>
        private List<Thread> listThreads = null;

        /// <summary>
        /// Das Feld mapConnection.
        /// </summary>
        private SortedDictionary<int, DBVerbindung> mapConnection = null;

        /// <summary>
        /// Das Feld setActive.
        /// </summary>
        private HashSet<int> setActive = null;

        /// <summary>
        /// Das Feld m_bStopThread.
        /// </summary>
        private bool m_bStopThread = false;

        /// <summary>
        /// Das Feld m_bUseThreads.
        /// </summary>
        private bool m_bUseThreads = false;

        /// <summary>
        /// Das Feld m_bSuccess.
        /// </summary>
        private bool m_bSuccess = true;

        /// <summary>
        /// Das Feld metadata.
        /// </summary>
        private DBMetadaten metadata = null;

        /// <summary>
        /// Das Feld profil.
        /// </summary>
        private Oklabi_NET.Profil profil = null;

        /// <summary>
        /// Das Feld PROFIL_EXT.
        /// </summary>
        private bool PROFIL_EXT = false;

        /// <summary>
        /// Das Feld VERBOSE.
        /// </summary>
        private bool VERBOSE = false;

        /// <summary>
        /// Das Feld STRICT.
        /// </summary>
        private bool STRICT = false;

        /// <summary>
        /// Das Feld GEOMETRY.
        /// </summary>
        private bool GEOMETRY = true;

        /// <summary>
        /// Das Feld GEOMGENERIC.
        /// </summary>
        private bool GEOMGENERIC = false;

        /// <summary>
        /// Das Feld EXPRESSGEOM.
        /// </summary>
        private bool EXPRESSGEOM = true;

        /// <summary>
        /// Das Feld RESET.
        /// </summary>
        private bool RESET = true;

        /// <summary>
        /// Das Feld CANCELLED.
        /// </summary>
        private bool CANCELLED = false;

        /// <summary>
        /// Das Feld TRANSACTION_ACTIVE.
        /// </summary>
        private bool TRANSACTION_ACTIVE = true;

        /// <summary>
        /// Das Feld TRANSACTION_OUTER.
        /// </summary>
        private bool TRANSACTION_OUTER = true;

        /// <summary>
        /// Das Feld PRIMARY_KEY.
        /// </summary>
        private bool PRIMARY_KEY = true;

        /// <summary>
        /// Das Feld MAKE_KEY_INDEX.
        /// </summary>
        private bool MAKE_KEY_INDEX = true;

        /// <summary>
        /// Das Feld MAKE_GEO_INDEX.
        /// </summary>
        private bool MAKE_GEO_INDEX = true;

        /// <summary>
        /// Das Feld ENCODING.
        /// </summary>
        private string ENCODING = "UTF8";

        /// <summary>
        /// Das Feld SRS.
        /// </summary>
        private int SRS = 25832;

        /// <summary>
        /// Das Feld TRANSFORM.
        /// </summary>
        private bool TRANSFORM = true;

        /// <summary>
        /// Das Feld objektartListe.
        /// </summary>
        private SortedList objektartListe = null;

        /// <summary>
        /// Das Feld objektartSpalten.
        /// </summary>
        private SortedList objektartSpalten = null;

        /// <summary>
        /// Das Feld keytableSpalten.
        /// </summary>
        private SortedList keytableSpalten = null;

        /// <summary>
        /// Das Feld indexListe.
        /// </summary>
        private ArrayList indexListe = null;

        /// <summary>
        /// Das Feld enumEntries.
        /// </summary>
        private SortedList enumEntries = null;

        /// <summary>
        /// Das Feld blocked.
        /// </summary>
        private Hashtable blocked = null;

        /// <summary>
        /// Das Feld maxName.
        /// </summary>
        private int maxName = 63;

        /// <summary>
        /// Das Feld useInternalId.
        /// </summary>
        private bool useInternalId = false;

        /// <summary>
        /// Das Feld useTextPool.
        /// </summary>
        private bool useTextPool = false;

        /// <summary>
        /// Das Feld transactionCount.
        /// </summary>
        private int transactionCount = 10;

        /// <summary>
        /// Das Feld fachbedListe.
        /// </summary>
        private Fachbedeutungsliste fachbedListe = null;

        /// <summary>
        /// Das Feld eBuLa.
        /// </summary>
        private eBundesland eBuLa = eBundesland.Hessen;

        /// <summary>
        /// Das Feld fb_bundesland_id.
        /// </summary>
        private int fb_bundesland_id = 16;

        /// <summary>
        /// Das Feld collectIndexes.
        /// </summary>
        private StringBuilder collectIndexes = new StringBuilder();

        /// <summary>
        /// Das Feld collectConstraints.
        /// </summary>
        private StringBuilder collectConstraints = new StringBuilder();

        /// <summary>
        /// Das Feld ohneGeometrie.
        /// </summary>
        private SortedList<string, Objektart> ohneGeometrie = null;

        /// <summary>
        /// Das Feld multigeometrieProps.
        /// </summary>
        private List<string> multigeometrieProps = null;

        /// <summary>
        /// Das Feld USE_PREPARED.
        /// </summary>
        private bool USE_PREPARED = false;

        /// <summary>
        /// Das Feld insertZwTab.
        /// </summary>
        private NpgsqlCommand insertZwTab = null;

        /// <summary>
        /// Das Feld insertOa.
        /// </summary>
        private NpgsqlCommand insertOa = null;

        /// <summary>
        /// Das Feld updateOa.
        /// </summary>
        private NpgsqlCommand updateOa = null;

        /// <summary>
        /// Das Feld parameters.
        /// </summary>
        private SortedList<string, NpgsqlParameter> parameters = null;

        /// <summary>
        /// Das Feld reservedNames.
        /// </summary>
        private static HashSet<string> reservedNames;

        /// <summary>
        /// Das Feld srsMap.
        /// </summary>
        private static Hashtable srsMap = null;

        /// <summary>
        /// Das Feld infoCapacity.
        /// </summary>
        private static int infoCapacity;

        /// <summary>
        /// Initialisiert soe Plugin 
        /// </summary>
        public Okstra2Db()
        {
            // The default constructor starts the plugin visible and not displayed, and copies the
            // two identifier and text-pool settings from the environment.
            this.Sichtbarkeit = true;
            this.Anzeige = false;
            this.useInternalId = Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.BenutzeLokaleObjektIdentifikatoren);
            this.useTextPool = Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.PoolVolltexteinschränkungen);
            // init(false) on a new instance only clears the guard references and the stop flag,
            // because no thread list or semaphore exists yet, so the plugin starts sequential.
            this.init(false);
        }

        /// <summary>
        /// Initialisiert soe Plugin 
        /// </summary>
        /// <param name="meta">Die Metadaten zur Aufgabe</param>
        /// <param name="oaListe">Objektartliste für Zwischentabelle</param>
        /// <param name="prof">Das Profil oder null</param>
        /// <param name="bProfExt">true, wenn nur gewählte Profilobjektarten entladen werden sollen</param>
        /// <param name="bTransOuter">äußere Transaktion</param>
        /// <param name="enc">Ausgabeencoding</param>
        /// <param name="srs">standardmäßiger Lagebezug</param>
        public Okstra2Db(DBMetadaten meta, SortedList oaListe, Profil prof, bool bProfExt, bool bTransOuter, string enc, int srs)
        {
            // meta may be null; the identifier counter of the metadata is only seeded when
            // metadata is present, with the fixed value below.
            this.metadata = meta;
            if (this.metadata != null)
            {
                this.metadata.NächsteKennung = -4711L;
            }

            this.objektartListe = oaListe;
            this.profil = prof;
            this.PROFIL_EXT = bProfExt;
            this.TRANSACTION_OUTER = bTransOuter;
            this.ENCODING = enc;
            this.SRS = srs;
            // FuehreAus reads these two settings again at the start of every run, so the values
            // taken here only last until the first transfer.
            this.useInternalId = Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.BenutzeLokaleObjektIdentifikatoren);
            this.useTextPool = Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.PoolVolltexteinschränkungen);
            this.init(false);
        }

        /// <summary>
        /// Initialisiert die statischen Felder.
        /// </summary>
        static Okstra2Db()
        {
            // reservedNames holds exactly one entry, and infoCapacity is fixed at 20 for all
            // instances.
            reservedNames = new HashSet<string>();
            reservedNames.Add("offset");
            infoCapacity = 20;
        }

        /// <summary>
        /// Erzeugt einen aktuellen Dateizeitstempel
        /// </summary>
        /// <param name="pre">Vorsatz für den Zeitstempel</param>
        /// <param name="post">Nachsatz für den Zeitstempel</param>
        /// <returns>der Dateizeitstempel</returns>
        public static string GibDateiZeitstempel(string pre, string post)
        {
            // The stamp is year_month_day_hour_minute_second with underscores and no colons, so it
            // can go into a file name and such names sort by time. The fixed de-DE culture keeps
            // the calendar and digits independent of the machine's current culture. FuehreAus
            // calls it with "-" and "-okstra2db.log", turning a base name "export" into
            // "export-<stamp>-okstra2db.log".
            return pre + System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss", new CultureInfo("de-DE")) + post;
        }

        /// <summary>
        /// Auskunft über die Expressgeometrie
        /// </summary>
        public bool ExpressGeometrie
        {
            get
            {
                return this.EXPRESSGEOM;
            }

            set
            {
                this.EXPRESSGEOM = value;
            }
        }

        /// <summary>
        /// Initialisiert die Arbeitsgegenstände.
        /// </summary>
        /// <param name="bUseThreads">Threads benutzen</param>
        private void init(bool bUseThreads)
        {
            // The flag is stored before any work, so UseThreads reports the requested mode even
            // when the teardown below is still running.
            this.m_bUseThreads = bUseThreads;

            if (this.m_bUseThreads)
            {
                // The semaphore and the four mutexes are created once and then reused by later
                // init(true) calls, until an init(false) call drops them.
                if (this._threadPool == null)
                {
                    // The initial count of zero means no slot is free until the Release further
                    // down. The maximum of _maxList caps how many slots can ever be open at once.
                    this._threadPool = new Semaphore(0, this._maxList);
                    this._ressourceGuard = new Mutex();
                    this._keytableGuard = new Mutex();
                    this._importGuard = new Mutex();
                    this._threadGuard = new Mutex();
                }

                if (this.listThreads == null)
                {
                    // A null thread list marks "no workers yet". The stop flag, the connection
                    // map, the active-id set and the queue are all created fresh, with the queue
                    // capacity set to _maxList.
                    this.m_bStopThread = false;
                    this.mapConnection = new SortedDictionary<int, DBVerbindung>();
                    this.setActive = new HashSet<int>();
                    this.listInfo = new List<Objektinformation>(this._maxList);

                    // Thread-Erzeugung
                    this.listThreads = new List<Thread>(this._maxThreads);
                    // The worker count is read from _maxThreads only here. If threads already
                    // exist, a later change to _maxThreads has no effect until a teardown and a
                    // new init(true). Each thread's id is added to mapConnection with a null
                    // connection before Start, so the key exists before the thread runs.
                    for (int i = 0; i < this._maxThreads; i++)
                    {
                        Thread t = new(new ThreadStart(this.Worker));
                        this.mapConnection.Add(t.ManagedThreadId, null);
                        this.listThreads.Add(t);
                        t.Start();
                    }
                }

                // Anzahl der Semaphor-Freigaben ist die Anzahl der Tasks pro Relation
                try
                {
                    // Release(_maxList) succeeds only while the current count is zero, because any
                    // free slot plus _maxList would exceed the maximum. In that case
                    // SemaphoreFullException is thrown, it is caught, and the count stays
                    // unchanged. A repeated init(true) therefore only reopens slots once all of
                    // them are taken.
                    this._threadPool.Release(this._maxList);
                }
                catch (SemaphoreFullException e)
                {
                    string msg = e.Message;
                }
            }
            else
            {
                // Threads zwangsbeenden
                if (this.listThreads != null)
                {
                    // The teardown first polls for idle workers with 100 trips of 500 ms each.
                    // Because trips is pre-decremented, that is at most 99 checks, so the wait
                    // ends after about 49.5 seconds at most.
                    int trips = 100;
                    int wait = 500;
                    int running = this.Wait4Threads2Finish(trips, wait);

                    // The stop flag is set only after that wait. A fixed 500 ms pause follows
                    // before connections are closed and threads are aborted.
                    this.m_bStopThread = true;
                    Thread.Sleep(500);

                    foreach (Thread th in this.listThreads)
                    {
                        try
                        {
                            // Every thread id was added to the map when the thread was created, so
                            // the lookup finds an entry. A non-null entry is a connection that is
                            // still held; it is closed and its entry cleared before the abort.
                            var con = this.mapConnection[th.ManagedThreadId];
                            if (con != null)
                            {
                                con.SchließePG();
                                this.mapConnection[th.ManagedThreadId] = null;
                            }

                            th.Abort();
                        }
                        catch (ThreadAbortException e)
                        {
                            string s = e.Message;
                        }
                    }

                    // Setting listThreads to null is what makes ActiveThreads and
                    // Wait4Threads2Finish report 0 from now on. The connection map and the active
                    // set are dropped along with it.
                    this.listThreads.Clear();
                    this.listThreads = null;
                    this.mapConnection.Clear();
                    this.mapConnection = null;
                    this.setActive = null;
                }

                // Releasing the slots before dropping the reference lets any thread still blocked
                // on the semaphore proceed. If the count is already at its maximum, the exception
                // is caught and the reference is dropped anyway.
                if (this._threadPool != null)
                {
                    try
                    {
                        this._threadPool.Release(this._maxList);
                    }
                    catch (SemaphoreFullException e)
                    {
                        string msg = e.Message;
                    }

                    this._threadPool = null;
                }

                // Clearing the guards and the stop flag returns the plugin to the state of a new
                // instance. The next init(true) then creates new synchronisation objects.
                this._ressourceGuard = null;
                this._keytableGuard = null;
                this._importGuard = null;
                this._threadGuard = null;
                this.m_bStopThread = false;
            }
        }

        /// <summary>
        /// Wartet bis Tasks beendet sind.
        /// </summary>
        /// <param name="trips">Anzahl der Wartezyklen</param>
        /// <param name="sleep">Wartezeit bei jedem Zyklus in Millisekunden</param>
        /// <returns>Anzahl der Tasks, die noch gestartet sind</returns>
        public int Wait4Threads2Finish(int trips, int sleep)
        {
            // Without a thread list the plugin runs sequentially, and the method answers 0 at once
            // without waiting.
            if (this.listThreads != null)
            {
                // running starts at 1 only so that the loop is entered. Example: trips 3 and sleep
                // 10 give exactly two checks, at trips 2 and 1, with a sleep after each check that
                // still finds work, so the call blocks for at most 20 ms.
                int running = 1;
                // Because trips is pre-decremented, a value of 1 or less performs no check and
                // returns 1 unchanged. A result above zero means workers were still active when
                // the trips ran out. Objects still queued for the workers count as running.
                while (running > 0 && --trips > 0)
                {
                    // Queued but not yet started entries in listInfo are added to the busy
                    // workers, so a run counts as finished only when both numbers are zero.
                    running = this.ActiveThreads + this.listInfo.Count;
                    if (running > 0)
                    {
                        Thread.Sleep(sleep);
                    }
                }

                return running;
            }

            // disabled
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gibt die Anzahl der arbeitenden Threads zurück (annähernd)
        /// </summary>
        /// <value>Anzahl der arbeitenden Threads</value>
        public int ActiveThreads
        {
            get
            {
                // Each thread id is looked up under _threadGuard, but the lock is taken and
                // released per thread rather than around the whole loop. A worker can therefore
                // change state between two lookups, and the total is a snapshot.
                if (this.listThreads != null)
                {
                    int running = 0;
                    foreach (var th in this.listThreads)
                    {
                        // WaitOne blocks until the mutex is acquired; its boolean result is
                        // discarded.
                        _ = this._threadGuard.WaitOne();
                        if (this.setActive.Contains(th.ManagedThreadId))
                        {
                            ++running;
                        }

                        this._threadGuard.ReleaseMutex();
                    }

                    return running;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gibt Auskunft über die Parallelisierung der Datenübertragung.
        /// </summary>
        /// <value>true, wenn Threads aktiv und verweden sind, false, wenn das Programm sequenziell bearbeitet wird</value>
        public bool UseThreads
        {
            get
            {
                return this.m_bUseThreads;
            }

            set
            {
                // The setter does more than store the flag. true builds or reopens the pool, and
                // false waits for the workers and then tears everything down. Assigning false when
                // already sequential only clears the guards again.
                this.init(value);
            }
        }

        /// <summary>
        /// Führt die Übertragung des Datenbestandes in die Datenbank aus.
        /// </summary>
        /// <returns>die Ergebnisliste</returns>
        public ArrayList FuehreAus(Datenbestand bs, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            // In interactive mode the thread count comes from the environment setting, and 0 or
            // less means sequential. Batch mode decides this later from the control parameters.
            // Whenever threads are switched on, the database-connection setting is forced to true.
            if (!OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)
            {
                this._maxThreads = Oklabi_NET.Umgebung.GibEinstellung<int>(eEinstellung.MaximaleAnzahlThreads);
                this.UseThreads = this._maxThreads > 0;
                if (this.UseThreads)
                {
                    this.m_bSuccess = true;
                    if (!Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.VerbindungZurDatenbankAktiv))
                    {
                        Oklabi_NET.Umgebung.SetzeEinstellung<bool>(eEinstellung.VerbindungZurDatenbankAktiv, true);
                    }
                }
            }

            // These settings are re-read on every run, so changes made between runs take effect.
            // The batch path below may still override them.
            this.useInternalId = Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.BenutzeLokaleObjektIdentifikatoren);
            this.useTextPool = Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.PoolVolltexteinschränkungen);

            // CANCELLED is cleared at the start of each run, and the finally block reports it if
            // it is set again during the run.
            this.CANCELLED = false;

            ArrayList ergebnis = null;
            Datenbestand bestand = bs;
            // Only the first entry of parms counts. Any text containing "profil", in any case,
            // means no profile dialog, and the profile must then come from the Parameter array or
            // the batch tool. This check only ever switches PROFIL_EXT on; otherwise the value
            // from the constructor or an earlier run stays.
            string par = (parms != null && parms.Length > 0) ? parms[0] : "";
            bool profileDialogNeeded = par == null || par.Length == 0 || par.ToLower().IndexOf("profil") < 0;
            if (par != null && par.ToLower().IndexOf("nur mit profil-eigenschaften") >= 0)
            {
                this.PROFIL_EXT = true;
            }

            // Any first parameter containing "steuerdatei" selects the control-file path
            // interactively, or the batch-parameter path in batch mode.
            bool skriptDialogNeeded = par != null && par.ToLower().IndexOf("steuerdatei") >= 0;

            // Objekt mit dem DBMS Wissen
            object[] param = this.Parameter;
            // The type checks compare exact types with GetType(), so a subclass of Datenbestand in
            // a slot is ignored. Slot 1 replaces bs whenever it holds one, while slot 2 is only
            // used when bs was null and slot 1 supplied nothing.
            if (param != null && param.Length > 1 && param[1] != null && param[1].GetType() == typeof(Datenbestand))
            {
                bestand = (Datenbestand)param[1];
            }

            if (bestand == null && param != null && param.Length > 2 && param[2] != null && param[2].GetType() == typeof(Datenbestand))
            {
                bestand = (Datenbestand)param[2];
            }

            // vorgegebenes Profil und Werkzeug
            this.profil = null;
            if (param != null && param.Length > 3 && param[3] != null && param[3].GetType() == typeof(Oklabi_NET.Profil))
            {
                this.profil = (Oklabi_NET.Profil)param[3];
            }

            OKSTRAWerkzeug.OKSTRAWerkzeug werkz = null;
            // The tool from slot 4 is needed for the file dialog, the batch parameters, the batch
            // profile and the version message. Without it, the interactive control-file path ends
            // because no file can be chosen.
            if (param != null && param.Length > 4 && param[4] != null && param[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
            {
                werkz = (OKSTRAWerkzeug.OKSTRAWerkzeug)param[4];
            }

            // Protokoll
            KopierProtokollant protkl = null;
            string protFile = null;
            // The log base name is trimmed. An empty result leaves protFile empty, so no copy
            // logger is created later.
            if (param != null && param.Length > 5 && param[5] != null && param[5].GetType() == typeof(string))
            {
                protFile = ((string)param[5]).Trim();
                if (protFile.Length > 0)
                {
                    protFile += GibDateiZeitstempel("-", "-okstra2db.log");
                }
            }

            // Without a data set the pool is torn down through the UseThreads setter before
            // returning. This return lies outside the try, so the finally block does not run here.
            if (bestand == null)
            {
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Kein Datenbestand zur Übertragung vorhanden. Der Vorgang wird abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                this.UseThreads = false;
                return ergebnis;
            }

            // The Undo setting is saved before the try, so the finally block can restore it on
            // every later exit path.
            bool saveEinstellung = Umgebung.GibEinstellung<bool>(eEinstellung.UndoAktiv);
            string fileName = "";
            // Each run starts with fresh metadata, replacing anything passed to the constructor,
            // and with an empty schema name.
            this.metadata = new DBMetadaten();
            this.metadata.UseInternalId = this.useInternalId;
            this.metadata.UseTextPool = this.useTextPool;
            this.metadata.DbSchema = "";

            // die Verbindung
            DBVerbindung verb = null;
            Oklabi_NET.Version okVersion = null;
            if (skriptDialogNeeded)
            {
                // Steuerdatei
                if (!OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)
                {
                    if (werkz != null)
                    {
                        // If the tool is missing or the user chooses nothing, fileName stays empty
                        // and the run ends with a message.
                        fileName = werkz.WähleDateiAus("(Steuerdatei)", "Steuer-Dateien (*.settings)|*.settings", "", false);
                    }

                    if (fileName == null || fileName.Length == 0)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Keine Steuerdatei ausgewählt. Der Vorgang wird abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                        this.UseThreads = false;

                        // das Plugin ist fertig
                        return ergebnis;
                    }

                    // lies Steuerparameter
                    if (!this.metadata.LiesSteuerdatei(fileName))
                    {
                        _ = OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Probleme bei Interpretation der Steuerdatei. Bitte prüfen Sie das Protokoll.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);

                        // das Plugin ist dennoch nicht abgebrochen
                    }
                }

                // Batch
                else
                {
                    // Missing batch parameters are reported, but the run continues. The connection
                    // step below then ends it, because no connection can be built from empty
                    // metadata.
                    if (werkz == null || werkz.BatchParameter == null)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Steuerparameter fehlen für Datenbankexport", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                    }
                    else
                    if (!this.metadata.LiesSteuerparameter(werkz.BatchParameter))
                    {
                        _ = OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Probleme bei Interpretation der Steuerparameter für Datenbankexport", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);

                        // das Plugin ist dennoch nicht abgebrochen
                    }

                    // The last "threads" entry overrides the setting. A negative value becomes 0
                    // (sequential), and a positive value is capped at 64, so "128" gives 64. "0"
                    // or a value that cannot be parsed keeps the setting's value.
                    this._maxThreads = Oklabi_NET.Umgebung.GibEinstellung<int>(eEinstellung.MaximaleAnzahlThreads);
                    List<string> liste = this.metadata.GibBenutzerEinstellung("threads");
                    if (liste != null && liste.Count > 0)
                    {
                        try
                        {
                            int maxThreads = int.Parse(liste[liste.Count - 1]);
                            if (maxThreads < 0)
                            {
                                this._maxThreads = 0;
                            }
                            else
                            if (maxThreads > 0)
                            {
                                this._maxThreads = Math.Min(maxThreads, 64);
                            }
                        }
                        catch (Exception e)
                        {
                            string m = e.Message;
                        }
                    }

                    this.UseThreads = this._maxThreads > 0;
                    if (this.UseThreads)
                    {
                        this.m_bSuccess = true;
                        if (!Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.VerbindungZurDatenbankAktiv))
                        {
                            Oklabi_NET.Umgebung.SetzeEinstellung<bool>(eEinstellung.VerbindungZurDatenbankAktiv, true);
                        }
                    }

                    // For "lokal" and "textpool" only the last entry counts, and only the exact
                    // text "true" enables the option; any other text disables it.
                    liste = this.metadata.GibBenutzerEinstellung("lokal");
                    if (liste != null && liste.Count > 0)
                    {
                        this.useInternalId = liste[liste.Count - 1] == "true";
                    }

                    liste = this.metadata.GibBenutzerEinstellung("textpool");
                    if (liste != null && liste.Count > 0)
                    {
                        this.useTextPool = liste[liste.Count - 1] == "true";
                    }

                    // A batch profile is only taken when slot 3 supplied none. When the tool has
                    // no batch profile, the profile name in the metadata is cleared as well.
                    if (this.profil == null && werkz != null)
                    {
                        this.profil = werkz.BatchProfil;
                        if (this.profil == null)
                        {
                            this.metadata.Profilname = null; // explizite Löschung
                        }
                    }
                }

                // The last "profil" entry, lower-cased, counts as yes for "1", "t", "j", "ja" or
                // "true". Such a value removes the need for a profile dialog.
                List<string> zeilen = this.metadata.GibBenutzerEinstellung("profil");
                if (zeilen != null && zeilen.Count > 0)
                {
                    string a = zeilen[zeilen.Count - 1].ToLower();
                    if (a == "1" || a == "t" || a == "j" || a == "ja" || a == "true")
                    {
                        profileDialogNeeded = false;
                    }
                }
            }

            // When no dialog is wanted, a profile must already be present; otherwise the run ends
            // here, outside the try.
            if (!profileDialogNeeded && this.profil == null)
            {
                _ = OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Kein Profil ausgewählt. Der Vorgang wird abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                this.UseThreads = false;

                // das Plugin ist fertig
                return ergebnis;
            }

            // gelagertes Profil
            if (profileDialogNeeded && this.profil != null)
            {
                this.profil = null; // explizite Löschung
            }

            // Every return inside this try passes through the finally block, so each early exit
            // still stops the threads, restores Undo and closes the connection.
            try
            {
                if (protFile != null && protFile.Length > 0)
                {
                    protkl = new KopierProtokollant(protFile);
                }

                // Undo deaktivieren
                Umgebung.SetzeEinstellung(eEinstellung.UndoAktiv, false);

                if (skriptDialogNeeded)
                {
                    // The control-file path builds the connection from the metadata and copies its
                    // server, database, port, user and password into DBParameter. A null result
                    // falls through to the default connection below.
                    verb = DBVerbindung.ErzeugePGVerbindung(this.metadata);
                    if (verb != null)
                    {
                        verb.DBParameter.IstAbgebrochen = false;
                        verb.DBParameter.Server = verb.Servername;
                        verb.DBParameter.Datenbank = verb.Datenbankname;
                        verb.DBParameter.Portnummer = verb.Portnummer;
                        verb.DBParameter.Benutzername = verb.Benutzername;
                        verb.DBParameter.Passwort = verb.Passwort;
                    }
                }

                // Interactive mode falls back to the shared connection opened through PGÖffne, and
                // a failure is reported as either a cancelled dialog or an error. Batch mode has
                // no fallback and ends the run.
                if (verb == null)
                {
                    if (!OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)
                    {
                        verb = DBVerbindung.GibPGVerbindung;
                        verb.Verbose = this.VERBOSE;
                        if (!verb.PGÖffne(true, false))
                        {
                            if (verb.DialogAbgebrochen)
                            {
                                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Abbruch bei Verbindung mit der Datenbank.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                            }
                            else
                            {
                                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Verbindung mit der Datenbank.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                            }

                            return ergebnis;
                        }
                    }
                    else
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Verbindung mit der Datenbank.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                        return ergebnis;
                    }
                }

                if (werkz != null)
                {
                    Oklabi_NET.Umgebung.Melde(-1, werkz.OklabiVersionString(), eMeldTyp.fortsetzen, eProtokollTyp.normal);
                }

                Oklabi_NET.Umgebung.Melde(-1, "Bereite Datenübertragung vor...", eMeldTyp.fortsetzen, eProtokollTyp.nichts);
                Oklabi_NET.Umgebung.Melde(-1, "Beginne Vorbereitung der Datenübertragung " + System.DateTime.Now.ToString(), eMeldTyp.fortsetzen, eProtokollTyp.normal);
                // The status line reports the timeout factor, the ID source, the compact relation
                // storage and the threading mode with its thread count.
                int k = Oklabi_NET.Umgebung.GibEinstellung<int>(eEinstellung.FaktorDbServerZeitlimit);
                string meld = verb.Beschreibung + " Datenbank-Timeoutfaktor " + k.ToString() +
                    ", verwende " + ((Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.BenutzeLokaleObjektIdentifikatoren)) ? "lokale OKLABI" : "Datenbank") +
                    "-Identifikatoren " + ((Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.PoolVolltexteinschränkungen)) ? "mit kompakter" : "ohne kompakte") +
                    " Speicherung von Relationen, " + ((!m_bUseThreads) ? "sequenzielle" : "parallele") + " Übertragung" + ((m_bUseThreads) ? " mit " + this._maxThreads.ToString() + " Threads" : "");
                Oklabi_NET.Umgebung.Melde(-1, meld, eMeldTyp.fortsetzen, eProtokollTyp.normal);

                // The connection is told whether the transfer is parallel before any table work
                // starts.
                verb.UseThreads = this.m_bUseThreads;

                if (progress != null)
                {
                    progress.Melde(0, eFortTyp.Anfang);
                }

                // The dimension is saved before Verbinde and written back if Verbinde changed it,
                // so the value from the control file wins over what the database holds. Verbinde
                // may also change ENCODING through the ref argument.
                int dim = this.metadata.Dimension;
                bool hatTabellen = this.metadata.Verbinde(verb, ref this.ENCODING);
                if (dim != this.metadata.Dimension)
                {
                    this.metadata.Dimension = dim;
                }

                List<string> encodings = this.metadata.GibBenutzerEinstellung("encoding");
                if (encodings != null && encodings.Count > 0)
                {
                    // The last "encoding" entry, lower-cased, overrides both the constructor value
                    // and what Verbinde returned.
                    this.ENCODING = encodings[encodings.Count - 1].ToLower();
                }

                // die alte Version, nur bei alten Steuerdateien
                Oklabi_NET.Version oldVer = hatTabellen ? this.metadata.OkstraVersion : null;

                // die aktuelle Fachbedeutungsliste und Version
                ArrayList versionen = null;
                // okVersion is the version of the data set. The finally block disposes it.
                okVersion = bestand.GibVersion();
                string aktVerString = okVersion.GibText();
                bool hatZwischentabelle = this.metadata.HatZwischentabelle || this.metadata.HatZwischentabellensicht;
                // In the old format the stored versions of the intermediate table are scanned. If
                // any of them has the same text as the data set's version, the intermediate table
                // counts as present. Each stored version object is disposed right after its
                // comparison.
                if (this.metadata.AltesFormat)
                {
                    // OKSTRA-Version der Zwischentabelle
                    versionen = this.metadata.gibVersionen(verb, verb.Zwischentabelle, this.ENCODING);
                    if (versionen.Count > 0)
                    {
                        IEnumerator iter = versionen.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            Oklabi_NET.Version elem = (Oklabi_NET.Version)iter.Current;
                            if (elem.GibText() == aktVerString)
                            {
                                hatZwischentabelle = true;
                            }

                            elem.Vernichte();
                        }
                    }
                }

                // alle unterstützten OKSTRA-Versionen
                versionen = new ArrayList();
                // The dialog is offered only the data set's own version.
                versionen.Add(okVersion);
                DBAuswahl auswahl = new(verb.Beschreibung, true, werkz);
                auswahl.SetzeVersionen(versionen);
                auswahl.Dimension = this.metadata.Dimension;
                // The dialog is filled from the metadata in both modes. In batch mode it is never
                // shown, so those filled-in values are read back unchanged.
                auswahl.Befülle(this.metadata);

                // In batch mode no dialog is shown, and the values filled in from the metadata are
                // used as they are.
                if (!OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)
                {
                    _ = auswahl.ShowDialog();
                    // After the dialog the version list is removed from it again.
                    auswahl.SetzeVersionen(null);

                    if (auswahl.IstAbgebrochen)
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Datenübertragung wird auf Wunsch des Benutzers abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);

                        // das Plugin ist fertig
                        return ergebnis;
                    }
                }
                // The dimension, SRS, encoding, geometry options and overwrite flag are taken from
                // the dialog. The outer transaction simply follows the overwrite choice.
                this.metadata.Dimension = auswahl.Dimension;

                // gewähltes SRS
                this.SRS = (int)auswahl.GewähltesSRS;

                // gewählte Kodierung
                this.ENCODING = auswahl.GewählteKodierung;

                // weitere Parameter
                this.GEOMGENERIC = auswahl.GenerischeGeometrie;
                this.EXPRESSGEOM = auswahl.ExpressGeometrie;
                this.RESET = auswahl.Überschreiben;
                this.TRANSACTION_OUTER = this.RESET;

                // Protokoll für Datenbank-SQL
                if (auswahl.Protokollieren)
                {
                    string fName = auswahl.Protokolldatei;
                    System.IO.FileInfo fInfo = new(fName);
                    if (fInfo.Exists)
                    {
                        if (OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Protokolldatei existiert bereits. Wollen Sie die vorhandene Datei überschreiben?", "Protokoll überschreiben?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
                        {
                            return ergebnis;
                        }
                    }

                    verb.Protokoll = new System.IO.StreamWriter(fName, false, System.Text.Encoding.Default);
                }

                // Ausführung der beiden optionalen Skripte
                if (!this.BearbeiteSkripte(ref verb, false))
                {
                    return ergebnis;
                }

                // Zwischentabelle
                if (!this.PruefeZwischentabelle(ref verb, hatZwischentabelle, okVersion))
                {
                    return ergebnis;
                }

                // alle sonstigen
                if (!this.PruefeTabellen(ref verb))
                {
                    return ergebnis;
                }

                // Datentabellen
                if (!this.PruefeDatentabellen(ref verb, progress))
                {
                    return ergebnis;
                }

                // aktuelle Fachbedeutungsliste bzw. -version wenn vorhanden
                string fbVerString = "";
                FblVersion fbVersion = null;
                // The Fachbedeutungsliste is built only when none exists yet, from the data set's
                // list version. gibBundesland sets both the state enum and its id through the out
                // parameter.
                if (this.fachbedListe == null)
                {
                    try
                    {
                        fbVersion = bestand.GibFblVersion();
                        if (fbVersion != null)
                        {
                            fbVerString = fbVersion.GibText();
                            this.fachbedListe = Fachbedeutungsliste.Erzeuge(fbVersion);
                            this.eBuLa = this.gibBundesland(this.fachbedListe, out this.fb_bundesland_id);
                            fbVersion.Vernichte();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure here does not end the run; the transfer continues without a
                        // Fachbedeutungsliste.
                        string m = e.Message;
                        this.fachbedListe = null;
                    }
                }

                // In the old format the object types are read under the stored version, if there
                // are tables, before the metadata switches to the data set's version and to the
                // new format. Schreibe then stores the current version.
                this.metadata.OkstraVersion = (oldVer != null) ? oldVer : okVersion;
                if (this.metadata.AltesFormat)
                {
                    this.objektartListe = this.metadata.gibObjektarten(verb, this.metadata.OkstraVersion, verb.Zwischentabelle, true, this.ENCODING);
                }

                this.metadata.OkstraVersion = okVersion;
                this.metadata.AltesFormat = false;
                this.metadata.Profilname = (this.profil == null) ? null : this.profil.GibName();
                // The list version is only recorded when overwriting and when a version text was
                // found.
                this.metadata.Fachbedeutungslistenversion = (this.RESET && fbVerString.Length > 0) ? fbVerString : null;

                // die Metadaten lagern
                this.metadata.Schreibe(this.ENCODING, this.RESET);

                if (!this.metadata.HatNamentabelle)
                {
                    // A negative result from PGDatenÄndern means the statement failed. The name
                    // table and the Fachbedeutungen table are created only when missing, and a
                    // failed creation ends the run.
                    long ergebnis1 = verb.PGDatenÄndern(ErzeugeNamentabelle(this.metadata, this.metadata.OkstraVersion, this.ENCODING));
                    if (ergebnis1 < 0)
                    {
                        Oklabi_NET.Umgebung.Melde(-1, "Fehler beim Anlegen der Namentabelle. Es werden keine Daten übertragen", eMeldTyp.fortsetzen, eProtokollTyp.normal);
                        return ergebnis;
                    }
                }

                if (!this.metadata.HatFachbedeutungentabelle)
                {
                    long ergebnis2 = verb.PGDatenÄndern(ErzeugeFachbedeutungenTabelle(this.metadata, this.metadata.OkstraVersion, this.ENCODING));
                    if (ergebnis2 < 0)
                    {
                        Oklabi_NET.Umgebung.Melde(-1, "Fehler beim Anlegen der Fachbedeutungentabelle. Es werden keine Daten übertragen", eMeldTyp.fortsetzen, eProtokollTyp.normal);
                        return ergebnis;
                    }
                }

                // The table and view names are read after those creations, so the following steps
                // see the new tables.
                this.metadata.LiesTabellennamen(this.ENCODING);
                this.metadata.LiesSichtnamen(this.ENCODING);

                // Tabellen bestücken
                if (!this.korrigiereTabellen(verb))
                {
                    return ergebnis;
                }

                // globale IDs, fehlende ID erzeugen
                if (!this.useInternalId && !this.BestimmeObjektIds(ref verb, bestand, progress))
                {
                    return ergebnis;
                }

                // alle Datensätze eintragen
                if (!this.UebertrageDatenbestand(ref verb, auswahl, bestand, okVersion, progress, cancel))
                {
                    return ergebnis;
                }

                // The pool is stopped right after the transfer. This waits for queued and running
                // work, so index creation and the final scripts run sequentially on the main
                // connection.
                if (this.m_bUseThreads)
                {
                    this.UseThreads = false;
                }

                // Basis-Indizes bzw. mehrdimensionale Index erzeugen
                if (!this.ErstelleIndizes(ref verb, progress, cancel))
                {
                    return ergebnis;
                }

                // Ausführung der beiden optionalen Skripte
                if (!this.BearbeiteSkripte(ref verb, true))
                {
                    return ergebnis;
                }
            }
            catch (Exception ex)
            {
                // For an Ausnahme its own message text is used, and its stack trace is appended
                // unless it is empty or the fixed "no stack trace" text.
                bool istAusnahme = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme));
                string s = (istAusnahme) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
                string st = null;
                if (istAusnahme)
                {
                    st = (ex as Ausnahme).GibStackTrace();
                    if (st.Length > 0 && st != "Kein StackTrace vorhanden.")
                    {
                        s += "\nAufruf in: " + st;
                    }
                }

                Oklabi_NET.Umgebung.Melde(-1, s, eMeldTyp.fehler, eProtokollTyp.normal);
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Schreiben von Daten in die Datenbank. Die Meldung lautet:\n" + s, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
            }
            finally
            {
                // Threads stoppen
                this.UseThreads = false;

                // The logger and the list are disposed in their own try, so a failure there cannot
                // skip the restoration steps that follow.
                try
                {
                    if (protkl != null)
                    {
                        protkl.Vernichte();
                    }

                    if (this.fachbedListe != null)
                    {
                        this.fachbedListe.Vernichte();
                        this.fachbedListe = null;
                    }
                }
                catch (Exception ex)
                {
                    string m = ex.Message;
                }

                // The state id returns to the field's initial value, so the next run starts from
                // the same default.
                this.fb_bundesland_id = 16;

                // The Undo setting is restored to the value saved before the run.
                Umgebung.SetzeEinstellung<bool>(eEinstellung.UndoAktiv, saveEinstellung);

                if (okVersion != null)
                {
                    okVersion.Vernichte();
                    okVersion = null;
                }

                // überflüssig
                this.insertZwTab = null;
                this.insertOa = null;
                this.updateOa = null;
                this.parameters = null;

                // Schließe die Verbindung zur Datenbank.
                if (verb != null)
                {
                    // The SQL log is closed and detached before the connection itself is closed,
                    // on every path that created a connection.
                    if (verb.Protokoll != null)
                    {
                        verb.Protokoll.Close();
                    }

                    verb.Protokoll = null;

                    // die Verbindung muss immer geschlossen werden
                    verb.SchließePG();
                }

                verb = null;

                // The progress end is reported even after an abort or an exception, matching the
                // start reported earlier.
                if (progress != null)
                {
                    progress.Melde(0, eFortTyp.Ende);
                }

                Oklabi_NET.Umgebung.Melde(-1, "", eMeldTyp.fortsetzen, eProtokollTyp.nichts);

                // CANCELLED is set during the run; here it only triggers the warning dialog and
                // the log entry.
                if (this.CANCELLED)
                {
                    string msg = "Das Entladen von Daten in die Datenbank wurde abgebrochen.";
                    _ = OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(msg, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                    Oklabi_NET.Umgebung.Melde(-1, msg, eMeldTyp.fehler, eProtokollTyp.normal);
                }

                Oklabi_NET.Umgebung.Melde(-1, "Datenübertragung beendet " + System.DateTime.Now.ToString(), eMeldTyp.fortsetzen, eProtokollTyp.normal);
            }

            return ergebnis;
        }

        /// <summary>
        /// Führt die gelagerten Skripte vor bzw. nach der Datenübertragung aus.
        /// </summary>
        /// <param name="verb">die Datenbankverbindung</param>
        /// <param name="bPostfix">true für die Skripte nach der Übertragung, false für die Skripte davor</param>
        /// <returns>false, wenn ein Skript fehlgeschlagen ist</returns>
        private bool BearbeiteSkripte(ref DBVerbindung verb, bool bPostfix)
        {
            // After a cancellation no scripts run, and the method reports success, so the caller's
            // flow is not ended here.
            if (!this.CANCELLED)
            {
                // Scripts before the transfer come from "initscript" and those after it from
                // "sqlscript". " vor" or " nach" is joined to the word "gelagert…", so two initial
                // scripts are reported as "Führe 2 vorgelagerte Skripte aus".
                List<string> skripte = this.metadata.GibBenutzerEinstellung(bPostfix ? "sqlscript" : "initscript");
                string zeitpunkt = bPostfix ? " nach" : " vor";
                if (skripte != null && skripte.Count > 0)
                {
                    string art = (skripte.Count == 1) ? "gelagertes Skript" : "gelagerte Skripte";
                    Oklabi_NET.Umgebung.Melde(-1, "Führe " + skripte.Count.ToString() + zeitpunkt + art + " aus " + System.DateTime.Now.ToString(), eMeldTyp.fortsetzen, eProtokollTyp.normal);
                    string vorsatz = "Führe" + zeitpunkt + art + " aus: (Skript ";
                    string nachsatz = " von " + skripte.Count.ToString() + ")";
                    int nummer = 0;
                    // Each stored entry is sent as one statement batch, in list order. Example:
                    // with three scripts where the second fails, the third never runs, the error
                    // names number 2, and false makes FuehreAus end the run.
                    foreach (string skript in skripte)
                    {
                        nummer++;
                        Oklabi_NET.Umgebung.Melde(-1, vorsatz + nummer.ToString() + nachsatz, eMeldTyp.fortsetzen, eProtokollTyp.nichts);
                        long rc = verb.PGDatenÄndern(skript);
                        if (rc < 0)
                        {
                            _ = OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Ausführung des" + zeitpunkt + "gelagerten Skriptes mit der laufenden Nummer " + nummer.ToString() + ". Bitte untersuchen Sie das Protokoll.", "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                            return false;
                        }
                    }
                }
            }

            // true is also returned when no scripts are configured for this point.
            return true;
        }
    }
}
