/*
 * Manages one PostgreSQL connection through Npgsql, plus process-wide counters of open
 * connections. A static mutex guards those counters and also serializes writes to the SQL log. The
 * constructor is private, so instances come from the static members: GibPGVerbindung gives an
 * unconnected object, ErzeugePGVerbindung copies settings from another instance or reads them from
 * DBMetadaten user settings, and PGÖffne takes them from the shared DBParameter dialog. Opening
 * always ends in ÖffnePGVerbindung, which builds the NpgsqlConnection once and then opens it. The
 * command methods go through the PGVerbindung property, which reopens a closed connection, and
 * each one first closes the previous reader, so only one reader is live per instance.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using System.Data;
using System.Threading;

using Npgsql;
using Oklabi_NET;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
    /// datenbankverbindung zum postgresql server

    public class DBVerbindung
    {
        /// Verwaltung der offenen Verbindungen

        // Verwendung thread-safe
        // Mutex.ReleaseMutex() darf auch bei Fehlern nicht vergessen werden!

        private static Mutex _connectionGuard;
        /// <summary>
        /// Counts connections opened by ÖffnePGVerbindung minus those closed by SchließePG, summed
        /// over all instances; it only changes while _connectionGuard is held.
        /// </summary>
        private static int _open_count;
        /// <summary>
        /// Highest value _open_count has reached; it is never lowered.
        /// </summary>
        private static int _max_open_count;


        /// datenbank

        private bool pg_initialisiert;
        /// <summary>
        /// Built on first open and then reused for the life of the instance; it stays null while
        /// server, database, user or password is empty, because Verbinde returns null for those.
        /// </summary>
        private Npgsql.NpgsqlConnection pgVerbindung = null;
        private String pg_server = "";
        private String pg_datenbank = "";
        private String pg_schema = "";
        private int pg_port = 5432;
        private String pg_username = "";
        private String pg_password = "";
        /// <summary>
        /// The one reader handed out by PGDatenLesen; every command method closes it first, so a
        /// caller's reader is closed as soon as another statement runs on this instance.
        /// </summary>
        private NpgsqlDataReader pg_datenleser = null;
        private NpgsqlTransaction pg_transaktion = null;
        /// <summary>
        /// Set by BeginneTransaktion and cleared by Commit or Rollback; while it is true, modify
        /// and delete commands are bound to pg_transaktion.
        /// </summary>
        private Boolean pg_transaktionAktiv = false;
        /// <summary>
        /// PGInitialisiere gives this format '.' as its decimal separator, which makes it a
        /// culture-independent format for numeric SQL literals.
        /// </summary>
        private System.Globalization.NumberFormatInfo pg_dbZahlenFormat = new System.Globalization.NumberFormatInfo();
        /// <summary>
        /// Message of the last failed operation; each successful operation resets it to empty.
        /// </summary>
        private String pg_fehlermeldung = "";


        /// datenbankparameter

        static private DBParameter db_parameter = null;


        /// datenbankobjekte

        private Boolean bVerbose = false;
        /// <summary>
        /// When true, each SQL log line is prefixed with the managed thread id.
        /// </summary>
        private Boolean bUseThreads = false;

        /// <summary>
        /// Applied as CommandTimeout, in seconds, to every command run by the Daten methods.
        /// </summary>
        private int timeout = 300;

        /// <summary>
        /// When set, Protokolliere writes every statement that runs on this instance to this
        /// writer.
        /// </summary>
        private System.IO.StreamWriter protokoll = null;
        private DBMetadaten metadaten = null;


        /// tabellennamen-konstanten

        static private String reltab = "zwischentab";
        /// <summary>
        /// Fixed table names, exposed through the static properties at the end of the class.
        /// </summary>
        static private String fbtable = "_fb_";
        static private String names = "_namen_";
        static private String metadata = "_metadaten_";
        static private String metadata_alt = "metadaten";
        static private String oidgen = "_oidgen_";
        static private String header = "_kopfdaten_";
        static private String fromto = "_vonnach_";


        /// private my datenbankverbindung

        static DBVerbindung()
        {
            // One DBParameter is shared by all instances, so values entered or stored for one open
            // are what PGÖffne(false) uses next.
            db_parameter = new DBParameter();  // default

            // This one mutex guards the open counters, test opens and log writes for the whole
            // process.
            _connectionGuard = new Mutex();
            _open_count = 0;
            _max_open_count = 0;
        }

        /// <summary>
        /// Private, so instances are only made by GibPGVerbindung, ErzeugePGVerbindung or
        /// PGÖffneNeu.
        /// </summary>
        private DBVerbindung()
        {
        }

        /// <summary>
        /// Holds the message of the last failure on this instance; it is empty after a success.
        /// </summary>
        public String LetztePGFehlermeldung
        {
            get { return pg_fehlermeldung; }
        }

        public Boolean Verbose
        {
            get { return bVerbose; }
            set { bVerbose = value; }
        }

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Process-wide count, not per instance.
        /// </summary>
        public static int OpenCount
        {
            get { return DBVerbindung._open_count; }
        }

        public static int MaxOpenCount
        {
            get { return DBVerbindung._max_open_count; }
        }

        public System.IO.StreamWriter Protokoll  // SQL-Protokoll
        {
            get { return protokoll; }
            // Assigning closes the previous writer first. ErzeugePGVerbindung and PGÖffneNeu hand
            // the same writer to new instances, so assigning on one instance also closes the
            // writer the others hold. AutoFlush sends each statement to the stream at once.
            set { if (protokoll != null) { protokoll.Close(); } protokoll = value; if (protokoll != null) { protokoll.AutoFlush = true; } }
        }

        
        public DBMetadaten DBMetadaten  // Metadaten
        {
            get
            {
                // Created on first access and bound back to this connection, so the getter returns
                // null only after null was assigned.
                if (metadaten == null)
                {
                    metadaten = new DBMetadaten();
                    metadaten.Verbindung = this;
                }
                return metadaten;
            }
            set { metadaten = value; }
        }

        
        /// <summary>
        /// Returns the static instance shared by all connections.
        /// </summary>
        public DBParameter DBParameter  // Verbindungsparameter
        {
            get { return db_parameter; }
        }

        public String Beschreibung
        {
            get
            {
                // A null or whitespace name shows as "<unbekannt>", and the schema part is left
                // out when it is empty or "public"; for example database "x", server "h" and
                // schema "public" give "Datenbank x, Server h".
                return
                    "Datenbank " + (pg_datenbank != null && pg_datenbank.Trim().Length > 0 ? pg_datenbank : "<unbekannt>") +
                    ", Server " + (pg_server != null && pg_server.Trim().Length > 0 ? pg_server : "<unbekannt>") +
                    (pg_schema != null && pg_schema.Trim().Length > 0 && pg_schema != "public" ? ", Schema " + pg_schema : "");
            }
        }
        
        public String Servername
        {
            get { return pg_server; }
        }

        public String Datenbankname
        {
            get { return pg_datenbank; }
        }

        public int Portnummer
        {
            get { return pg_port; }
        }

        public String Benutzername
        {
            get { return pg_username; }
        }

        public String Passwort
        {
            get { return pg_password; }
        }

        public String Schema
        {
            get { return pg_schema; }
        }

        public Boolean UseThreads
        {
            get { return bUseThreads; }
            set { bUseThreads = value; }
        }


        /// öffentliche Methoden

        public static DBVerbindung GibPGVerbindung  // eine unverbundene DB-Verbindung
        {
            get
            {
                // Each access creates a new, unopened instance with empty settings and port 5432.
                return new DBVerbindung();
            }
        }

        /// <summary>
        /// Copies the settings, flags, metadata and log writer of v into a new instance; the
        /// metadata and writer objects are shared, not duplicated. With v null an empty instance is
        /// returned.
        /// </summary>
        public static DBVerbindung ErzeugePGVerbindung(DBVerbindung v)
        {
            DBVerbindung verb = new DBVerbindung();
            if (v != null)
            {
                verb.metadaten = v.metadaten;
                verb.pg_server = v.pg_server;
                verb.pg_datenbank = v.pg_datenbank;
                verb.pg_schema = v.pg_schema;
                verb.pg_port = v.pg_port;
                verb.pg_username = v.pg_username;
                verb.pg_password = v.pg_password;
                verb.bVerbose = v.bVerbose;
                verb.Timeout = v.Timeout;
                if (v.protokoll != null)
                    verb.protokoll = v.protokoll;
                verb.UseThreads = v.UseThreads;
                // Only checks whether a connection object exists, not its state, so a closed
                // original also leads to an open here.
                if (v.pgVerbindung != null) //offene Verbindung im Original
                {
                    // This opens with the fields copied above; the result is ignored.
                    verb.PGÖffne(verb.pg_server, verb.pg_datenbank, verb.pg_port, verb.pg_username, verb.pg_password);  //keine Dialog, tut dennoch die meiste Arbeit
                }
            }
            return verb;
        }

        /// <summary>
        /// Builds and opens a connection from the user settings in meta, using the last entry of
        /// each list. Returns null for null meta, for any missing server, datenbank, port, user or
        /// password entry, or when opening fails.
        /// </summary>
        public static DBVerbindung ErzeugePGVerbindung(DBMetadaten meta)
        {
            if (meta == null)
                return null;
            DBVerbindung verb = new DBVerbindung();
            verb.metadaten = meta;
            verb.pg_schema = meta.DbSchema;

            // bNeu turns false at the first missing setting and stays false, so all later settings
            // are skipped; for example, with no "port" entry the port stays 5432, user and
            // password are not read, and null is returned.
            bool bNeu = true;
            List<String> l;

            l = meta.GibBenutzerEinstellung("server");
            if (bNeu && l != null && l.Count > 0) { verb.pg_server = l[l.Count - 1]; } else bNeu = false;
            l = meta.GibBenutzerEinstellung("datenbank");
            if (bNeu && l != null && l.Count > 0) { verb.pg_datenbank = l[l.Count - 1]; } else bNeu = false;
            l = meta.GibBenutzerEinstellung("port");
            if (bNeu && l != null && l.Count > 0)
            {
                // A non-numeric port falls back to 5432 instead of failing.
                try { verb.pg_port = int.Parse(l[l.Count - 1]); }
                catch (Exception e) { String s = e.Message; verb.pg_port = 5432; }
            }
            else bNeu = false;
            l = meta.GibBenutzerEinstellung("user");
            if (bNeu && l != null && l.Count > 0) { verb.pg_username = l[l.Count - 1]; } else bNeu = false;
            l = meta.GibBenutzerEinstellung("password");
            if (bNeu && l != null && l.Count > 0) { verb.pg_password = l[l.Count - 1]; } else bNeu = false;
            l = meta.GibBenutzerEinstellung("verbose");
            // Compared in lower case: "1", "t", "j", "ja" or "true" switch verbose output on, and
            // any other value switches it off.
            if (bNeu && l != null && l.Count > 0) { String s = l[l.Count - 1].ToLower(); verb.bVerbose = s == "1" || s == "t" || s == "j" || s == "ja" || s == "true"; }
            else verb.Verbose = false;

            // Because || short-circuits, the open is only attempted once every required setting
            // was found.
            if (!bNeu || !(verb.ÖffnePGVerbindung(verb.pg_server, verb.pg_datenbank, verb.pg_port, verb.pg_username, verb.pg_password)))
                verb = null;
            else if (OKSTRAWerkzeug.OKSTRAWerkzeug.IstBatch)  // konfigurierte Parameter in Datenbank-Dialog übernehmen
            {
                // In batch mode the working settings are stored in the shared DBParameter, so
                // later PGÖffne(false) calls open with the same values.
                DBVerbindung.db_parameter.Server = verb.pg_server;
                DBVerbindung.db_parameter.Datenbank = verb.pg_datenbank;
                DBVerbindung.db_parameter.Schema = verb.pg_schema;
                DBVerbindung.db_parameter.Portnummer = verb.pg_port;
                DBVerbindung.db_parameter.Benutzername = verb.pg_username;
                DBVerbindung.db_parameter.Passwort = verb.pg_password;
            }
            return verb;
        }

        /// <summary>
        /// Null until a first open has built the connection object.
        /// </summary>
        public NpgsqlConnection GibPGSqlConnection
        {
            get { return pgVerbindung; }
        }

        public NpgsqlTransaction Transaktion
        {
            get { return pg_transaktion; }
        }

        public System.Globalization.NumberFormatInfo PGDBZahlenFormat
        {
            get { return pg_dbZahlenFormat; }
        }

        /// <summary>
        /// Opens with the given values and shows no dialog; returns false on failure.
        /// </summary>
        public bool PGÖffne(String server, String datenbank, int port, String user, String pass)
        {
            return ÖffnePGVerbindung(server, datenbank, port, user, pass);
        }

        /// <summary>
        /// The arguments are copied into the shared dialog only when ask is true, so they appear
        /// pre-filled; with ask false they are ignored, and the open uses whatever DBParameter
        /// already holds.
        /// </summary>
        public bool PGÖffne(bool ask, String server, String datenbank, int port, String user, String pass)
        {
            if (ask)
            {
                db_parameter.Server = server;
                db_parameter.Datenbank = datenbank;
                db_parameter.Portnummer = port;
                db_parameter.Benutzername = user;
                db_parameter.Passwort = pass;
            }

            return PGÖffne(ask);
        }

        public bool PGÖffne(bool ask)
        {
            return PGÖffne(ask, true);
        }

        /// <summary>
        /// bRead sets the dialog's read mode; PGÖffne(ask) always passes true.
        /// </summary>
        public bool PGÖffne(bool ask, bool bRead)
        {
            db_parameter.Lesemodus = bRead;
            if (ask) db_parameter.ShowDialog();

            // Unless the dialog reports cancellation, all six settings, schema included, are taken
            // from DBParameter before opening.
            if (!db_parameter.IstAbgebrochen)
            {
                pg_server = db_parameter.Server;
                pg_datenbank = db_parameter.Datenbank;
                pg_schema = db_parameter.Schema;
                pg_port = db_parameter.Portnummer;
                pg_username = db_parameter.Benutzername;
                pg_password = db_parameter.Passwort;
                return PGÖffne(pg_server, pg_datenbank, pg_port, pg_username, pg_password);
            }
            else return false;
        }

        /// <summary>
        /// Reads the cancel state of the shared dialog, so it reflects the last dialog use by any
        /// instance.
        /// </summary>
        public Boolean DialogAbgebrochen
        {
            get { return db_parameter.IstAbgebrochen; }
        }

        /// <summary>
        /// Closes the reader and, unless the connection is already closed, the connection,
        /// decrementing the shared counter under the mutex. The connection object is kept, so
        /// PGVerbindung or ÖffnePGVerbindung can reopen it.
        /// </summary>
        public void SchließePG()
        {
            if (pgVerbindung != null)
            {
                SchließePGDatenLeser();
                if (pgVerbindung.State != ConnectionState.Closed)
                {
                    _connectionGuard.WaitOne();
                    pgVerbindung.Close();
                    _open_count--;
                    _connectionGuard.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Closes verb, drops its connection object, then opens a new instance with the same server
        /// settings and carries over its log writer, metadata and flags. A null verb, or one that
        /// never built a connection, is returned unchanged.
        /// </summary>
        public static DBVerbindung PGÖffneNeu(DBVerbindung verb)
        {
            if (verb != null && verb.pgVerbindung != null)
            {
                verb.SchließePG();
                // With the field null, later use of the old instance through PGVerbindung only
                // warns and gets null instead of reopening.
                verb.pgVerbindung = null;
                DBVerbindung d = new DBVerbindung();
                d.PGÖffne(verb.pg_server, verb.pg_datenbank, verb.pg_port, verb.pg_username, verb.pg_password);
                if (verb.protokoll != null)
                    d.protokoll = verb.protokoll;
                d.metadaten = verb.metadaten;
                d.bVerbose = verb.bVerbose;
                d.Timeout = verb.Timeout;
                d.UseThreads = verb.UseThreads;
                return d;
            }
            else return verb;
        }

        /// <summary>
        /// Opens and closes a separate connection to check the values, leaving this instance's
        /// connection and the open counter untouched. An empty string or a port of 0 or less fails
        /// without connecting, and every failure shows a dialog message.
        /// </summary>
        public Boolean TesteVerbindung(String server, String datenbank, int port, String user, String pass)
        {
            String meld = "Test der Verbindung mit '" + datenbank + "' auf dem Server '" + server + "' ist fehlgeschlagen.";
            if (server != "" && datenbank != "" && port > 0 && user != "" && pass != "")
            {
                NpgsqlConnection nConn = Verbinde(server, datenbank, port, user, pass);
                if (nConn != null)
                {
                    // The test open runs while holding the mutex, so it waits for, and then
                    // blocks, other opens and log writes.
                    _connectionGuard.WaitOne();
                    try
                    {
                        nConn.Open();
                        nConn.Close();
                        pg_fehlermeldung = "";
                        // The finally block still releases the mutex on this early return.
                        return true;

                    }
                    catch (Exception e)
                    {
                        pg_fehlermeldung = e.Message;
                        meld += e.ToString();
                    }
                    finally
                    {
                        _connectionGuard.ReleaseMutex();
                    }
                }
            }
            Umgebung.Melde(-1, meld, eMeldTyp.Dialog);
            return false;
        }

        public void BeginneTransaktion()
        {
            // Closes any pending reader so the connection is free for the BEGIN.
            SchließePGDatenLeser();
            if (pg_transaktionAktiv)
            {
                // Transactions are not nested: a second begin only warns and leaves the running
                // transaction in place.
                Umgebung.Melde(-1, "DBVerbindung: die Transaktion muss mit Commit oder Rollback beendet werden bevor eine neue begonnen wird!", eMeldTyp.Warnung);
            }
            else
            {
                Protokolliere("Begin;");

                try
                {
                    // Goes through PGVerbindung, which reopens a closed or broken connection
                    // first.
                    pg_transaktion = PGVerbindung.BeginTransaction();
                    pg_transaktionAktiv = true;
                    pg_fehlermeldung = "";
                }
                catch (Exception ex)
                {
                    pg_fehlermeldung = ex.Message;
                    // On failure the flag stays false, so later modifications run without a
                    // transaction.
                    Umgebung.Melde(-1, "DBVerbindung: BeginneTransaktion() fehlgeschlagen! " + ex.ToString(), eMeldTyp.Fehler);
                }
            }
        }

        public void Commit()
        {
            SchließePGDatenLeser();
            // The log gets "Commit;" even when no transaction is active.
            Protokolliere("Commit;");

            // Commits only when a transaction is active but always resets the state afterwards; if
            // Commit throws, the exception propagates and the state stays set.
            if (pg_transaktionAktiv && pg_transaktion != null)
                pg_transaktion.Commit();
            pg_transaktionAktiv = false;
            pg_transaktion = null;
        }

        public void Rollback()
        {
            SchließePGDatenLeser();
            // Logged as an SQL comment, not as a statement, so replaying the log does not roll
            // anything back.
            Protokolliere("-- Rollback");

            if (pg_transaktionAktiv && pg_transaktion != null)
                pg_transaktion.Rollback();
            pg_transaktionAktiv = false;
            pg_transaktion = null;
        }

        public NpgsqlDataReader PGDatenLesen(string sql)
        {
            // Defaults to UTF8 as the client encoding.
            return PGDatenLesen(sql, "UTF8");
        }

        /// <summary>
        /// Runs sql and returns the open reader, which this instance still tracks: the next command
        /// on this instance closes it. On failure it returns null and records the message.
        /// </summary>
        public NpgsqlDataReader PGDatenLesen(string sql, string encoding)
        {
            SchließePGDatenLeser();
            pg_datenleser = null;
            NpgsqlCommand befehl = null;
            Protokolliere(sql);

            try
            {
                // A non-empty encoding puts a SET client_encoding statement in front of sql in the
                // same command text; with null or empty encoding sql is sent unchanged, as NextOid
                // in FoIdentifizierer does.
                befehl = new NpgsqlCommand((encoding != null && encoding.Length > 0 ? "SET client_encoding = '" + encoding + "'; " + sql : sql), PGVerbindung);
                befehl.CommandTimeout = timeout;
                pg_datenleser = befehl.ExecuteReader(CommandBehavior.Default);
                pg_fehlermeldung = "";
            }
            catch (Exception ex)
            {
                pg_fehlermeldung = ex.Message;
                Umgebung.Melde(-1, "DBVerbindung: DatenLesen(string) fehlgeschlagen! " + ex.ToString(), eMeldTyp.Fehler);
                return null;
            }
            return pg_datenleser;
        }

        /// <summary>
        /// Runs a non-query, inside the active transaction if there is one, and returns the
        /// affected row count, or -1 on failure.
        /// </summary>
        public int PGDatenÄndern(string sql)
        {
            int i = 0;
            SchließePGDatenLeser();
            pg_datenleser = null;
            NpgsqlCommand befehl = null;
            Protokolliere(sql);

            try
            {
                if (!pg_transaktionAktiv)
                    befehl = new NpgsqlCommand(sql, PGVerbindung);
                else
                    befehl = new NpgsqlCommand(sql, PGVerbindung, pg_transaktion);

                befehl.CommandTimeout = timeout;
                i = befehl.ExecuteNonQuery();
                // ExecuteNonQuery reports -1 for statements without a row count; turning that into
                // 0 leaves -1 meaning failure only.
                if (i < 0) i = 0;
                pg_fehlermeldung = "";
            }
            catch (Exception ex)
            {
                pg_fehlermeldung = ex.Message;
                Umgebung.Melde(-1, "DBVerbindung: DatenÄndern(string) fehlgeschlagen! " + ex.ToString() + "\n" + sql, eMeldTyp.Fehler);
                i = -1;
            }
            befehl = null;
            return i;
        }
        
        /// <summary>
        /// The command is created with no transaction and the default timeout;
        /// PGDatenÄndern(NpgsqlCommand) sets both each time it runs the command.
        /// </summary>
        public NpgsqlCommand GetStatement(string sql)
        {
            return new NpgsqlCommand(sql, PGVerbindung);
        }

        /// <summary>
        /// Runs a prepared command and binds or unbinds the active transaction on every call, so
        /// one command can be reused inside and outside transactions. Returns the row count, 0 when
        /// there is none, or -1 on failure.
        /// </summary>
        public int PGDatenÄndern(NpgsqlCommand befehl)
        {
            int i = 0;
            SchließePGDatenLeser();
            pg_datenleser = null;
            // The command text is written to the log as an SQL comment line.
            Protokolliere("--" + befehl.CommandText);

            try
            {
                if (!pg_transaktionAktiv)
                    befehl.Transaction = null;
                else
                    befehl.Transaction = pg_transaktion;

                befehl.CommandTimeout = timeout;
                i = befehl.ExecuteNonQuery();
                if (i < 0) i = 0;
                pg_fehlermeldung = "";
            }
            catch (Exception ex)
            {
                pg_fehlermeldung = ex.Message;
                Umgebung.Melde(-1, "DBVerbindung: DatenÄndern(string) fehlgeschlagen! " + ex.ToString() + "\n" + befehl.CommandText, eMeldTyp.Fehler);
                i = -1;
            }
            return i;
        }

        /// <summary>
        /// Same flow as PGDatenÄndern(string), but on failure i keeps 0, so the result alone does
        /// not tell a failure from a delete of no rows; LetztePGFehlermeldung does.
        /// </summary>
        public int PGDatenLöschen(string sql)
        {
            int i = 0;
            SchließePGDatenLeser();
            pg_datenleser = null;
            NpgsqlCommand befehl = null;
            Protokolliere(sql);

            try
            {
                if (!pg_transaktionAktiv)
                    befehl = new NpgsqlCommand(sql, PGVerbindung);
                else
                    befehl = new NpgsqlCommand(sql, PGVerbindung, pg_transaktion);

                befehl.CommandTimeout = timeout;
                i = befehl.ExecuteNonQuery();
                if (i < 0) i = 0;
                pg_fehlermeldung = "";
            }
            catch (Exception ex)
            {
                pg_fehlermeldung = ex.Message;
                Umgebung.Melde(-1, "DBVerbindung: DatenLöschen(string) fehlgeschlagen! " + ex.ToString() + "\n" + sql, eMeldTyp.Fehler);
            }
            return i;
        }


        /// private Methoden

        private void Protokolliere(String stmt)
        {
            // Writes are serialized with the same mutex as opens, so lines from different threads
            // never mix.
            if (protokoll != null)
            {
                _connectionGuard.WaitOne();
                try
                {
                    if (stmt != null)
                    {
                        if (UseThreads)
                            protokoll.Write("/* Thread " + Thread.CurrentThread.ManagedThreadId.ToString() + "*/ ");
                        protokoll.WriteLine(stmt);
                    }
                }
                catch (Exception ex)
                {
                    Umgebung.Melde(-1, "Fehler beim Schreiben ins SQL-Protokoll: " + ex.Message, eMeldTyp.Warnung);
                    // After a write error, logging stops for this instance by dropping the
                    // reference; the writer itself is not closed.
                    protokoll = null;
                }
                finally
                {
                    _connectionGuard.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Runs once per instance: it sets the decimal separator and builds the connection object
        /// if none exists yet.
        /// </summary>
        private void PGInitialisiere(String server, String datenbank, int port, String user, String pass)
        {
            pg_initialisiert = true;
            pg_dbZahlenFormat.NumberDecimalSeparator = ".";
            if (pgVerbindung == null)
                pgVerbindung = PGVerbinde(server, datenbank, port, user, pass);
        }

        /// <summary>
        /// Builds an unopened connection from a keyword string; returns null when server, database,
        /// user or password is empty.
        /// </summary>
        private NpgsqlConnection Verbinde(String server, String datenbank, int port, String user, String pass)
        {
            if (server == "" || datenbank == "" || user == "" || pass == "")
                return null;

            // The password is wrapped in single quotes and any quote inside it is doubled; for
            // example pa'ss becomes Password='pa''ss'.
            String strCon = "Server=" + server + ";Database=" + datenbank + ";Port=" + port + ";User Id=" + user + ";Password='" + pass.Replace("'", "''") + "'";
            NpgsqlConnection nConn = new NpgsqlConnection(strCon);
            return nConn;
        }

        /// <summary>
        /// Stores the values in the fields before building, so reopening and Beschreibung use these
        /// values.
        /// </summary>
        private NpgsqlConnection PGVerbinde(String server, String datenbank, int port, String user, String pass)
        {
            pg_server = server;
            pg_datenbank = datenbank;
            pg_port = port;
            pg_username = user;
            pg_password = pass;
            return Verbinde(pg_server, pg_datenbank, pg_port, pg_username, pg_password);
        }

        /// <summary>
        /// Used by every command method. With no connection object it warns and returns null. A
        /// closed or broken connection is reopened with the stored settings, and an exception is
        /// thrown if that fails.
        /// </summary>
        private NpgsqlConnection PGVerbindung
        {
            get
            {
                if (pgVerbindung == null)
                {
                    Umgebung.Melde(-1, "Die DB-Verbindung muss vor der Benutzung explizit geöffnet werden!", eMeldTyp.Warnung);
                    return pgVerbindung;
                }
                if (pgVerbindung.State == ConnectionState.Broken || pgVerbindung.State == ConnectionState.Closed)
                {
                    if (!this.ÖffnePGVerbindung(pg_server, pg_datenbank, pg_port, pg_username, pg_password))
                        throw new Exception("Verbindung zur Postgres-Datenbank fehlgeschlagen.");
                }
                return pgVerbindung;
            }
        }

        /// <summary>
        /// Shared open path: the first call initializes the instance, and an existing connection
        /// object is reused even when different arguments are passed. Each successful Open
        /// increments the shared counter and raises the maximum if needed.
        /// </summary>
        private bool ÖffnePGVerbindung(String server, String datenbank, int port, String user, String pass)
        {
            if (!pg_initialisiert)
            {
                PGInitialisiere(server, datenbank, port, user, pass);
            }

            // pg_initialisiert stays true even when building failed, so this branch builds the
            // object on later calls once the settings are complete.
            if (pgVerbindung == null)
                pgVerbindung = PGVerbinde(server, datenbank, port, user, pass);

            // Verbindung öffnen
            String meld = "Verbindung mit der Datenbank '" + pg_datenbank + "' auf " + pg_server;
            meld += " ist fehlgeschlagen (oder ist abgebrochen und konnte nicht wieder aufgebaut werden):";

            if (pgVerbindung == null) 
            {
                Umgebung.Melde(-1, meld, eMeldTyp.Fehler);
                return false;
            }
            try
            {
                // If the connection is already open, Open throws, which is reported as a failure
                // and leaves the counter unchanged; finally releases the mutex in both cases.
                _connectionGuard.WaitOne();
                pgVerbindung.Open();
                _open_count++;
                if (_open_count > _max_open_count) 
                    _max_open_count = _open_count;
                if (bVerbose)
                    Umgebung.Melde(-1, "Verbunden mit " + pgVerbindung.Database + " auf " + pg_server + " (Version " + pgVerbindung.ServerVersion + ") ", eMeldTyp.Information);
                pg_fehlermeldung = "";
            }
            catch (Exception ex)
            {
                pg_fehlermeldung = ex.Message;
                Umgebung.Melde(-1, meld + ex.ToString(), eMeldTyp.Fehler);
                return false;
            }
            finally
            {
                _connectionGuard.ReleaseMutex();
            }
            return true;
        }

        /// <summary>
        /// Closes the last reader if it is still open; a reader that is already closed is left as
        /// is.
        /// </summary>
        private void SchließePGDatenLeser()
        {
            if (pg_datenleser != null && !pg_datenleser.IsClosed)
            {
                pg_datenleser.Close();
                pg_datenleser = null;
            }
        }

        /// anwendungsabhängige Tabellennamen

        public static String Reltab
        {
            get { return reltab; }
        }
        /// <summary>
        /// Instance access to the same name as the static Reltab.
        /// </summary>
        public String Zwischentabelle
        {
            get { return reltab; }
        }

        public static String Fachbedeutungen
        {
            get { return fbtable; }
        }

        public static String Namen
        {
            get { return names; }
        }

        public static String Metadaten
        {
            get { return metadata; }
        }

        public static String Metadaten_Alt
        {
            get { return metadata_alt; }
        }

        /// <summary>
        /// Name of the sequence that FoIdentifizierer.NextOid advances, resolved through
        /// DBMetadaten.GibTabelle.
        /// </summary>
        public static String OidSequenz
        {
            get { return oidgen; }
        }

        public static String Kopfdaten
        {
            get { return header; }
        }

        public static String VonNach
        {
            get { return fromto; }
        }
    }

}
