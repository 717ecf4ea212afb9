/*
 * Prepares a PostgreSQL database for an OKSTRA transfer and moves the objects into it.
 * BereinigeTabellen empties the relation table and drops the tables listed in the object-type
 * list. BestimmeObjektIds gives each data object its database id, and FülleSpalten caches the
 * columns of each object type. Objects can also be written by several threads: addNext puts an
 * item in a shared queue, and Worker threads take items from it, each using its own cached
 * connection. Two mutexes guard the queue and the set of busy threads, and a counting wait handle
 * limits how many items can be pending at once. The plugin's descriptive properties and the
 * coordinate system mapping are also here.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Npgsql;
using NpgsqlTypes;

using OKSTRAWerkzeug;
using Oklabi_NET;
using Version = Oklabi_NET.Version;
using System.Threading;

namespace OKSTRAPlugin
{
	public partial class Okstra2Db
	{

#region Transfer in Datenbank
        //---------------------------------------
        // transfer for postgresql
        //---------------------------------------

        public static bool BereinigeTabellen(
                            ref DBVerbindung verb, DBMetadaten meta, Version bestandVersion,
                            SortedList objektartListe, Fortschrittswaechter progress, String ENCODING)
        {
            // The fine progress grows by prog for each list entry. With 4 entries, prog is 25 and
            // the last entry reports 100. An empty list divides by 1 instead of 0, and the loop
            // never runs.
            double maxProg = objektartListe.Count; 
            double actProg = 0.0;
            int ok = 0;
            double prog = 100.0 / (maxProg > 0 ? maxProg : 1.0);

			Umgebung.Melde(-1, "Datenbank aufräumen...", eMeldTyp.light, eProtokollTyp.detail);

            // This name is first the relation table: the connection's base name plus a suffix
            // chosen from meta and bestandVersion. Later the variable is reused for the table of
            // each entry.
            String zwName = verb.Zwischentabelle + GibTabellensuffix(meta, bestandVersion);

			// The table names are read again before the check, so TabelleVorhanden sees the
			// database's current tables.
			verb.DBMetadaten.LiesTabellennamen(ENCODING);
	        if(verb.DBMetadaten.TabelleVorhanden(zwName, ENCODING))
	        { // bestehende Verknüpfungen löschen
				int timeout = verb.Timeout;
				// Clearing a large table may take long, so the timeout is raised to five times its
				// value. The finally block restores it, even after the early return.
				verb.Timeout = 5 * timeout;
				try
				{
					// Without metadata the bare name is used. Otherwise meta.GibTabelle maps it to
					// the table name to use.
					ok = verb.PGDatenÄndern("DELETE FROM " + 
						           (meta == null ? zwName : meta.GibTabelle(zwName)) + ";");
					// A negative result counts as failure. The method stops before any table is
					// dropped and before the list is cleared.
					if (ok < 0)
					{
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(
						   "Fehler beim Leeren der Tabelle für die Relationen. Es werden keine Daten übertragen",
						   "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.No);
						return false;
					}
				}
				finally
				{
					verb.Timeout = timeout;
				}
	        }

            // Collects DROP statements for key tables, enumerations and leftover relation tables.
            // They run as one batch after the loop.
            String sqlCode = "";
            IDictionaryEnumerator ide = objektartListe.GetEnumerator();
            
            if (progress != null)
                progress.Melde(0, eFortTyp.haupt);
            while (ide.MoveNext())
            {
                actProg += prog;
                if (progress != null) progress.Melde((int)actProg, eFortTyp.fein);

                string tab = null;
                // An entry with no object type is only handled with metadata, and only if its key
                // is longer than the relation base name, starts with it, and is not base+"_data".
                // With base "zw", "zw_2" is dropped, while "zw" and "zw_data" are skipped.
                if (ide.Value == null)
                {
                    if (meta != null)
                    {
                        tab = (string)ide.Key;
                        if (!tab.StartsWith(verb.Zwischentabelle) || tab.Length <= verb.Zwischentabelle.Length || tab.Equals(verb.Zwischentabelle + "_data")) tab = null;
                    }
                    if (tab == null)
                        continue;
                }
                Objektart t = (Objektart)ide.Value;
                zwName = t == null ? tab : GibTabellenname(meta, t);
	           
                // Key tables, enumerations and leftover tables are only queued here. Leftover
                // tables use IF EXISTS, because they may already be gone.
                if ((t != null && (t.IstAufzaehlung() || t.IstSchluesseltabelle())) || Object.Equals(zwName, tab))
                { // add commands
                    if(Object.Equals(zwName, tab))
                        sqlCode += "DROP TABLE IF EXISTS " + zwName + " CASCADE;\n";
                    else
                        sqlCode += "DROP TABLE " + zwName + " CASCADE;\n";
                    continue;
                }


            	// Each other table is dropped right away, with the raised timeout. A failure stops
            	// the loop, so the later entries and the batch are not run.
            	int timeout = verb.Timeout;
				verb.Timeout = 5 * timeout;
				try
				{
					string sqlText = string.Format("DROP TABLE {0} CASCADE;", zwName);
					ok = verb.PGDatenÄndern(sqlText);
					if (ok < 0)
					{
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(
						   "Fehler beim Löschen der Tabelle für die Objektart " + ide.Key.ToString() +
						   ". Es werden keine Daten übertragen",
						   "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.No);
						return false;
					}
				}
				finally
				{
					verb.Timeout = timeout;
				}
			}

            // The batch runs only if at least one statement was collected.
            if(sqlCode.Length > 0)
            {
				int timeout = verb.Timeout;
				verb.Timeout = 5 * timeout;
				try
				{
					// Keytabellen
					ok = verb.PGDatenÄndern(sqlCode);
					if (ok < 0)
					{
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(
						   "Fehler beim Löschen der Tabellen für die Schlüsseltabellen. Es werden keine Daten übertragen",
						   "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.No);
						return false;
					}
				}
				finally
				{
					verb.Timeout = timeout;
				}
            }
            
            sqlCode = null;

            // The list is cleared only after all drops have worked. Every early return leaves it
            // unchanged.
            objektartListe.Clear();
            if (progress != null)
                progress.Melde(0, eFortTyp.betrag);
            return true;
        }

        /// <summary>
        /// Blocks until the pool handle gives a slot, then appends under the queue mutex. Worker
        /// releases the slot after the item has been handled, so queued and running items together
        /// never exceed the handle's count.
        /// </summary>
        private void addNext(Objektinformation info)
        {
            _threadPool.WaitOne();
            _ressourceGuard.WaitOne();
            listInfo.Add(info);
            _ressourceGuard.ReleaseMutex();
        }

        /// <summary>
        /// Runs until m_bStopThread is set. Each loop first takes _ressourceGuard, so the stop
        /// check and the dequeue happen under the same lock as addNext.
        /// </summary>
        private void Worker()
        {
            while (true)
            {
                _ressourceGuard.WaitOne();
                if (m_bStopThread)
                {
                    // On stop, the thread closes its own connection and clears its map entry
                    // before it releases the mutex and ends.
                    DBVerbindung conn = mapConnection[Thread.CurrentThread.ManagedThreadId];
                    if (conn != null)
                    {
                        conn.SchließePG();
                        mapConnection[Thread.CurrentThread.ManagedThreadId] = null;
                    }
                    _ressourceGuard.ReleaseMutex();
                    return;
                }

                if (listInfo.Count > 0)
                {
                    // Items are taken first in, first out.
                    Objektinformation info = listInfo[0];
                    listInfo.RemoveAt(0);
                    int threadId = Thread.CurrentThread.ManagedThreadId;
                    DBVerbindung conn = mapConnection[threadId];
                    // Each thread creates one connection the first time it needs one and keeps it
                    // under its managed thread id. The item's connection is then replaced by this
                    // thread's connection.
                    if (conn == null)
                    {
                        conn = DBVerbindung.ErzeugePGVerbindung(info.Verbindung);
                        mapConnection[threadId] = conn;
                    }
                    info.Verbindung = conn;
                    // The queue mutex is released before the item is processed, so other workers
                    // can dequeue at the same time.
                    _ressourceGuard.ReleaseMutex();
                    try
                    {
                        _threadGuard.WaitOne();
                        // setActive holds the ids of threads that are processing an item. It has
                        // its own mutex, _threadGuard.
                        if (!setActive.Contains(threadId))
                            setActive.Add(threadId);
                        _threadGuard.ReleaseMutex();

                        bool ok = processNext(info);

                        _threadGuard.WaitOne();
                        setActive.Remove(threadId);
                        // m_bSuccess is only ever set to false here and in the catch block, so one
                        // failed item marks the whole run as failed.
                        if (!ok) m_bSuccess = false;
                        _threadGuard.ReleaseMutex();
                    }
                    catch (Exception e)
                    {
                        // The error is logged, the run is marked as failed and the thread is
                        // removed from setActive, so the other items still go on.
                        string msg = "Fehler bei Übertragung eines Fachobjekts der Objektart " + info.OA.GibName() +
                                     ", Meldung: \"" + Ausnahme.GibAusnahmeText(e);
                        Umgebung.Melde(-1, msg, eMeldTyp.keine, eProtokollTyp.immer);
                        if (_threadGuard != null)
                            _threadGuard.WaitOne();
                        m_bSuccess = false;
                        if (setActive != null && setActive.Contains(threadId))
                            setActive.Remove(threadId);
                        if (_threadGuard != null)
                            _threadGuard.ReleaseMutex();
                    }
                    // The slot is given back after success and after an exception, so a waiting
                    // addNext can go on.
                    _threadPool.Release();
                }
                else
                {
                    // With an empty queue the worker releases the lock and sleeps 5 ms before it
                    // checks again.
                    _ressourceGuard.ReleaseMutex();
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// Walks the data set in order. For every object that is neither a key table nor an
        /// enumeration, it gets an id from FoIdentifizierer and stores it as the object's internal
        /// id. It always returns true; exceptions pass to the caller after the cleanup in finally.
        /// </summary>
        private bool BestimmeObjektIds(ref DBVerbindung verb, Datenbestand bestand, Fortschrittswaechter progress)
        {
			Umgebung.Melde(-1, "Bestimme Objekt-ID's...", eMeldTyp.light, eProtokollTyp.detail);

            if (progress != null)
                progress.Melde(0, eFortTyp.haupt);

            int maxProg = bestand.GibAnzahl();
            double actProg = 0.0;
            double prog = 100.0 / (maxProg > 0 ? maxProg : 1.0);

            Enumerator ben = null;
            
            // The table name and the id flag are worked out again only when the object type
            // changes between two objects that follow each other. Alternating types recompute them
            // on each change.
            string lastOaName = "";
            string lastTabName = "";
            string lastOkId = FoIdentifizierer.OkstraId;
            bool mitOkid = false;

            try
            {
                ben = bestand.GibEnumerator();
                while (!ben.IstBeendet())
                {
                    actProg += prog;
                    if (progress != null) progress.Melde((int)actProg, eFortTyp.fein);
                    Fachobjekt foBest = ben.GibObjekt<Fachobjekt>();
			        Objektart oa = foBest.GibObjektart();

                    // Types from a schema whose name contains "Geometrieschema", and
                    // direct_position and Linienfunktion, are skipped unless EXPRESSGEOM is set.
                    // All other types are never skipped.
                    bool bSkip = oa.GibSchemaname().IndexOf("Geometrieschema") >= 0 || Object.Equals(oa.GibName(), "direct_position") || Object.Equals(oa.GibName(), "Linienfunktion")
                                 ? !EXPRESSGEOM : false;
                    if (!oa.IstSchluesseltabelle() && !oa.IstAufzaehlung())
                    {
                        string oaName = oa.GibName();
                        if (lastOaName != oaName)
                        {
                            Umgebung.Melde(-1,
                                "Bestimme Objekt-ID's... (" + oaName + (bSkip ? ": übergehen)" : ")"), eMeldTyp.light, eProtokollTyp.detail);
                            lastOaName = oaName;
                            lastTabName = GibTabellenname(metadata, oa);
                            mitOkid = false;
                            // mitOkid is true only when the metadata uses GUIDs and the type has a
                            // property with the name FoIdentifizierer.OkstraId.
                            if (metadata.MitGuid)
                            {
                                ArrayList objArrProp = oa.GibEigenschaften(true);
                                IEnumerator ieProp = objArrProp.GetEnumerator();
                                while (ieProp.MoveNext())
                                {
                                    Eigenschaft ep = (Eigenschaft)ieProp.Current;
                                    if (ep.GibName() == lastOkId)
                                    {
                                        mitOkid = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!bSkip)
                        {
                            // Skipped objects are still reported in the status line, but they get
                            // no id.
                            FoIdentifizierer foId = new FoIdentifizierer(verb, metadata, foBest, lastTabName, mitOkid, ENCODING, useInternalId);
                            long oid = foId.ObjektOid;
                            foBest.SetzeInternId((int) oid);
                        }
                    }

                    ben.Weiter();
                }
            }
            finally
            {
                // The enumerator is destroyed, the progress is reset and the status line is
                // cleared, both on normal exit and on exception.
                if(ben != null)
                    ben.Vernichte();

                if (progress != null) 
                    progress.Melde(0, eFortTyp.betrag);

				Umgebung.Melde(-1, "", eMeldTyp.light, eProtokollTyp.detail);
			}

            return true;
        }

        /// <summary>
        /// Wraps Transfer so that any exception turns into a logged error and a false result.
        /// </summary>
        private bool  ÜbertrageFachobjekt(DBVerbindung verb, bool bCheck,
			                        Fachobjekt fObj, Objektart oa, string objId, System.Text.StringBuilder sb)
		{
		    try
		    {
                return Transfer(verb, bCheck, fObj, oa, objId, sb);
            }
		    catch (Exception e)
		    {
                try
                {
	                string msg = DateTime.Now.ToString() + ": Ausnahme bei Übertragung: ";
                    string stackTrace = "";
                    if (e is Ausnahme)
                    {
                        msg += (e as Ausnahme).GibMeldungstext();
                        var schwere = (e as Ausnahme).GibSchwere();
                        // For an Ausnahme, the stack trace is added only when its severity is
                        // NichtSpezifiziert or keine. For other exceptions it is always added when
                        // it can be read.
                        if (schwere.Equals(eMeldTyp.NichtSpezifiziert) ||
                            schwere.Equals(eMeldTyp.keine))
                                stackTrace = (e as Ausnahme).GibStackTrace();
                    }
                    else
                    {
	                    msg += e.Message;
                        try{ stackTrace = e.StackTrace; }catch (Exception e2) { string s = e2.Message; }
                    }

                    if (stackTrace.Length > 0)     msg += ", Aufruf: " + stackTrace;
                    Umgebung.Melde(-1, msg, eMeldTyp.Fehler, eProtokollTyp.immer);
                }
                catch (Ausnahme f) {string s = f.GibMeldungstext(); }
            }
		    return false;
		}

        /// <summary>
        /// Builds the column list for each object-type name once and caches it in objektartSpalten.
        /// </summary>
        private bool FülleSpalten(DBVerbindung verb, Objektart oa, string oaName)
        {
            if (objektartSpalten == null)
                objektartSpalten = new SortedList();
            bool keyOrEnum = oa.IstSchluesseltabelle() || oa.IstAufzaehlung();
            if (!objektartSpalten.ContainsKey(oaName))
            {
                ArrayList objArrProp = oa.GibEigenschaften(true);

                ArrayList keyProps = new ArrayList();
                Eigenschaft[] keyColumns = null;
                bool textType;

                foreach (Eigenschaft ep in objArrProp)
                {
                    if (ep.GibTyp() == eTyp.Trefferliste && !ep.IstInvers())
                    {
                        Objektart kassoz = ep.GibAssoziation();
                        if (kassoz != null)
                        {
                            if (kassoz.IstInstanzierbar())
                            {
                                if (kassoz.IstKonzeptionell() || kassoz.IstSchluesseltabelle() || kassoz.IstAufzaehlung())
                                {
                                    // Without threads, referenced conceptual, key or enumeration
                                    // types have their table checked first. A failed check returns
                                    // false before the name is cached, so the next call tries
                                    // again.
                                    if (!m_bUseThreads && !PrüfeObjektartTabelle(this, verb, kassoz))
                                            return false;
                                }
                            }
                        }
                    }
                    else if (keyOrEnum && (ep.IstKennung() || ep.IstLangtext()))
                    {
                        // For key tables and enumerations, identifier and long-text properties are
                        // collected as their key columns.
                        keyProps.Add(ep);
                    }
                }
                // The textType result of GibSpalten is not used here.
                objektartSpalten.Add(oaName, GibSpalten(oa, objArrProp, out textType));
                if (keyProps.Count > 0)
                {
                    keyColumns = new Eigenschaft[keyProps.Count];
                    keyProps.CopyTo(keyColumns);
                    if (keytableSpalten == null)
                        keytableSpalten = new SortedList();
                    // keytableSpalten gets an entry only for types that have at least one key
                    // column.
                    keytableSpalten[oaName] = keyColumns;
                }
            }
            return true;
	    }

        #endregion

        private bool OhneGeometrie(string oaname)
        {
            // True when geometry is switched off in general, or when this type is listed in
            // ohneGeometrie.
            return !GEOMETRY || ohneGeometrie.ContainsKey(oaname);
        }

        public string Kategorie { get { return "Datenbank"; } }
        public string Beschreibung { get { return "entladen"; } }

        public string Gruppe { get { return "Datenbank"; } }
        /// <summary>
        /// The four variants under which the plugin is offered.
        /// </summary>
        public String[] Untergruppen { get { return new String[4]  {"in Datenbank", "in Datenbank, Steuerdatei lesen", "in Datenbank, Profil beachten", "in Datenbank, nur mit Profil-Eigenschaften"}; } }

        public bool Multibestand { get { return false; } }

        public bool Anzeige { get { return anzeige; }   set { anzeige = value; } }

        public bool Sichtbarkeit { get { return sichtbarkeit; } set { sichtbarkeit = value; } }

        public Object[] Parameter { get { return parameter; } set { parameter = value; } }

        public Object[] Ergebnis { get { return ergebnis; } set { ergebnis = value; } }

        /// <summary>
        /// Builds the 16-entry table on the first call. Each entry holds four strings; the WGS84
        /// and ETRS89 pairs share their last two strings. Any other system returns null.
        /// </summary>
        public static string[] WandleSRS(eKoordRefSys eSRS)
        {
            if (srsMap == null)
            {
                srsMap = new Hashtable(16);
                srsMap.Add(eKoordRefSys.DHDN_3GK2, new string[] { "DHDN", "3GK2", "1", "1" });
                srsMap.Add(eKoordRefSys.DHDN_3GK3, new string[] { "DHDN", "3GK3", "1", "2" });
                srsMap.Add(eKoordRefSys.DHDN_3GK4, new string[] { "DHDN", "3GK4", "1", "3" });
                srsMap.Add(eKoordRefSys.DHDN_3GK5, new string[] { "DHDN", "3GK5", "1", "4" });
                srsMap.Add(eKoordRefSys.Pulkovo42_3GK3, new string[] { "42-83", "3GK3", "2", "2" });
                srsMap.Add(eKoordRefSys.Pulkovo42_3GK4, new string[] { "42-83", "3GK4", "2", "3" });
                srsMap.Add(eKoordRefSys.Pulkovo42_3GK5, new string[] { "42-83", "3GK5", "2", "4" });
                srsMap.Add(eKoordRefSys.Pulkovo42_6GK2, new string[] { "42-83", "6GK2", "2", "5" });
                srsMap.Add(eKoordRefSys.Pulkovo42_6GK3, new string[] { "42-83", "6GK3", "2", "6" });
                srsMap.Add(eKoordRefSys.WGS84Geo3Geogr2, new string[] { "WGS84", "LatLon", "4", "9" });
                srsMap.Add(eKoordRefSys.WGS84Geo3GeogrH2, new string[] { "WGS84", "LatLonH", "4", "9" });
                srsMap.Add(eKoordRefSys.ETRS89Geo3Geogr2, new string[] { "ETRS89", "LatLon", "5", "9" });
                srsMap.Add(eKoordRefSys.ETRS89Geo3GeogrH2, new string[] { "ETRS89", "LatLonH", "5", "9" });
                srsMap.Add(eKoordRefSys.ETRS89Geo3UTM31, new string[] { "ETRS89", "UTM31", "5", "6" });
                srsMap.Add(eKoordRefSys.ETRS89Geo3UTM32, new string[] { "ETRS89", "UTM32", "5", "7" });
                srsMap.Add(eKoordRefSys.ETRS89Geo3UTM33, new string[] { "ETRS89", "UTM33", "5", "8" });
            }
            if (srsMap.ContainsKey(eSRS))
                return (string[])srsMap[eSRS];
            else
                return null;
        }

        /// <summary>
        /// Every other code is returned unchanged, so GibSRS(25832) gives 25832.
        /// </summary>
        public static int GibSRS(int srs) { return srs == 4979 ? 4326 : srs; } // unterdrücke Höhenkomponente für Geometrie

        public static int InfoCapacity { get { return infoCapacity;} }
		/// <summary>
		/// True only when transactions are on and are not managed by an outer caller.
		/// </summary>
		public bool MitTransaktion { get { return TRANSACTION_ACTIVE && !TRANSACTION_OUTER; } }

		public SortedList ObjektartListe { get { return objektartListe; } }

		public Profil Profil { get { return profil; } }
	}
}
