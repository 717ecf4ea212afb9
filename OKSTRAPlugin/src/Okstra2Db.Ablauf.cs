using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Oklabi_NET;
using Version = Oklabi_NET.Version;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin {
	/// <summary>
	/// Name: OKSTRAPlugin_PG
	/// Datum: 08. November 2006
	/// Version: 17. August 2010
	/// 
	/// Beschreibung:
	/// Dieses Plugin stellt Funktionen zur Verfügung, um einen OKSTRA-Datenbestand in eine PostGreSQL-Datenbank zu übertragen
	/// 
	/// Eingaben:
	/// Der zu übertragenden Datenbstand
	/// Pfad für die Write-Datendatei
	/// Ausgaben:
	/// im Fehlerfall Protokoll, ansonsten Aufbereitete Daten in einem PostgreSQL-System
	/// </summary>
	public partial class Okstra2Db : IPlugin {
		#region Methoden

		/// <summary>
		/// Erzeuge Indizes.
		/// </summary>
		/// <param name="verb">Verbindung</param>
		/// <param name="progress">Fortschrittswaechter</param>
		/// <param name="cancel">Abbruchsignal</param>
		/// <returns><i>true</i>, wenn Erstellung fehlerfrei</returns>
		private bool ErstelleIndizes(ref DBVerbindung verb, Fortschrittswaechter progress, Abbruchsignal cancel) {
			if(this.collectIndexes.Length > 0) {
				string strMsg = "Erzeuge Indizes... ";
				int iTimeout = verb.Timeout;
				// Index and constraint scripts run with a 500-fold timeout. The old timeout is
				// restored on every exit.
				verb.Timeout *= 500;
				Umgebung.Melde(-1, strMsg, eMeldTyp.Text, eProtokollTyp.Standard);
				Umgebung.Melde(-1, strMsg + System.DateTime.Now.ToString(), eMeldTyp.Text, eProtokollTyp.Datei);
				int iRC = verb.PGDatenÄndern(this.collectIndexes.ToString());
				Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Standard);
				if(iRC < 0) {
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Indexerstellung.", "Fehler", MessageBoxButtons.OK,
						MessageBoxIcon.Error, DialogResult.No);
					verb.Timeout = iTimeout;
					return false;
				}
				verb.Timeout = iTimeout;
			}
			if(this.collectConstraints.Length > 0) {
				string strMsg = "Erzeuge Einschränkungen... ";
				int iTimeout = verb.Timeout;
				verb.Timeout *= 500;
				Umgebung.Melde(-1, strMsg , eMeldTyp.Text, eProtokollTyp.Standard);
				Umgebung.Melde(-1, strMsg + System.DateTime.Now.ToString(), eMeldTyp.Text, eProtokollTyp.Datei);
				int iRC = verb.PGDatenÄndern(this.collectConstraints.ToString());
				Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Standard);
				if(iRC < 0) {
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Erstellung der Einschränkungen.", "Fehler", MessageBoxButtons.OK,
						MessageBoxIcon.Error, DialogResult.No);
					verb.Timeout = iTimeout;
					return false;
				}
				verb.Timeout = iTimeout;
			}
			if(this.indexListe != null) {
				int iAnzahl = this.indexListe.Count;
				// For example, 4 statements advance progress by 25 each. An empty list divides by
				// 1.
				double dauf = 100.0 / (iAnzahl > 0 ? iAnzahl : 1);
				double dwert = 0.0;
				if(progress != null) progress.Melde(0, eFortTyp.Beginn);
				string strMsg = "Erzeuge Indizes für Relationen... ";
				int iTimeout = verb.Timeout;
				// Each relation index statement gets a 50-fold timeout. After a cancel the loop
				// stops, and the method still returns true.
				verb.Timeout *= 50;
				Umgebung.Melde(-1, strMsg, eMeldTyp.Text, eProtokollTyp.Standard);
				Umgebung.Melde(-1, strMsg + System.DateTime.Now.ToString(), eMeldTyp.Text, eProtokollTyp.Datei);
				IEnumerator it = this.indexListe.GetEnumerator();
				while(it.MoveNext()) {
					dwert += dauf;
					if(progress != null) progress.Melde((int)dwert, eFortTyp.Setze);
					if(cancel != null) {
						if(this.CANCELLED = cancel.Empfange()) {
							Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Standard);
							verb.Timeout = iTimeout;
							break;
						}
					}
					string strSql = (string)it.Current;
					int iRC = verb.PGDatenÄndern(strSql);
					if(iRC < 0) {
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Indexerstellung.", "Fehler", MessageBoxButtons.OK,
							MessageBoxIcon.Error, DialogResult.No);
						Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Standard);
						verb.Timeout = iTimeout;
						return false;
					}
				}
				verb.Timeout = iTimeout;
			}
			if(progress != null) progress.Melde(0, eFortTyp.Beendet);
			Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Standard);
			return true;
		}

		/// <summary>
		/// Waits for active worker threads before committing. Threads still running after the wait
		/// are only logged, and the commit happens regardless.
		/// </summary>
		private void GuardedCommit(DBVerbindung verb) {
			if(ActiveThreads > 0) {
				int left = Wait4Threads2Finish(100, 500);
				if(left > 0) {
					Umgebung.Melde(-1, "Warten auf Fertigstellung aktiver Threads gescheitert, es laufen noch " + left.ToString()
						+ "Threads.", eMeldTyp.Text, eProtokollTyp.Datei);
				}
			}
			verb.Commit();
		}

		/// <summary>
		/// Decides whether an object type may be skipped as geometry. It is only ever true when the
		/// transfer is UML-based or EXPRESSGEOM is off. In pass 1 only Linienfunktion and
		/// Koordinatenreferenzsystem* types are checked. From pass 2 on, geometry schema types,
		/// direct_position and Koordinatenreferenzsystem are checked.
		/// </summary>
		private bool Geometriebezug(bool bUML, Objektart oa, Fachobjekt fObj, string name, int pass) {
			bool omissable = false;
			if(bUML || !EXPRESSGEOM) {
				if(pass >= 2) {
					if(0 <= oa.GibSchemaname().IndexOf("Geometrieschema")
						|| "direct_position".Equals(name))
						omissable = EXPRESSGEOM == false;
					else if(bUML && fObj != null && "Koordinatenreferenzsystem".Equals(name)) {
						// Im Falle der UML-Überführung sind die Koordinatenreferenzsysteme vom Typ Koordinatenreferenzsystem oder
						// enthalten zumindest ein Exemplar von Koordinatenreferenzsystem
						int omit_crs = 0;
						// A coordinate reference system is skippable only if every non-key object
						// type in its list properties is skippable. One keepable entry keeps it.
						// With no list entries, omit_crs stays 0 and it is skipped.
						ArrayList atList = fObj.GibEigenschaften(false);
						foreach(AnyType at in atList) {
							if(at.GibTyp().Equals(eTyp.LISTE)) {
								Enumerator enm = at.GibEnumerator();
								while(enm.MoveNext()) {
									Fachobjekt listEntry = enm.GibObjekt<Fachobjekt>();
									Objektart oaProperty = listEntry.GibObjektart();
									if(!oaProperty.IstSchluesseltabelle()) {
										string objektartName = oaProperty.GibName();
										if(!Geometriebezug(bUML, oaProperty, null, objektartName, pass))
											omit_crs++;
									}
								}
								// Enumerators and properties are released with Vernichte after
								// use. Any early exit added to these loops must release them too.
								enm.Vernichte();
							}
							at.Vernichte();
						}
						omissable = omit_crs == 0;
					}
				}
				else if(pass == 1) {
					if("Linienfunktion".Equals(name))
						omissable = EXPRESSGEOM == false;
					else if(bUML && fObj != null && name.StartsWith("Koordinatenreferenzsystem")) {
						// Im Falle der UML-Überführung ist das Unter-Koordinatenreferenzsystem vom Typ Koordinatenreferenzsystem 
						int omit_crs = 0;
						// Only nested Koordinatenreferenzsystem entries are checked here, one pass
						// further on (pass + 1). Other list entries never block skipping.
						ArrayList atList = fObj.GibEigenschaften(false);
						foreach(AnyType at in atList) {
							if(at.GibTyp().Equals(eTyp.LISTE)) {
								Enumerator enm = at.GibEnumerator();
								while(enm.MoveNext()) {
									Fachobjekt listEntry = enm.GibObjekt<Fachobjekt>();
									string objektartName = listEntry.GibObjektartname();
									if("Koordinatenreferenzsystem".Equals(objektartName))
										if(!Geometriebezug(bUML, listEntry.GibObjektart(), listEntry, objektartName, pass + 1))
											omit_crs++;
								}
								enm.Vernichte();
							}
							at.Vernichte();
						}
						omissable = omit_crs == 0;
					}
				}
			}
			return omissable;
		}

		private bool UebertrageDatenbestand(ref DBVerbindung verb, DBAuswahl wahl, Datenbestand bestand, Version bestandVersion, Fortschrittswaechter progress, Abbruchsignal cancel) {
			ArrayList objektartFilter = ErstelleObjektartFilter(wahl, bestand, bestandVersion);
			Objektartfilter objektartFrei = Objektartfilter.Erzeuge(objektartFilter);

			metadata.Schreibe(this.ENCODING, this.RESET);
			// Schleife um 1) Schlüsseltabellen, 2) Objektartentabellen
			int durchgang = 1;
			if(this.objektartSpalten != null) this.objektartSpalten.Clear();
			if(this.keytableSpalten != null) this.keytableSpalten.Clear();

			if(this.enumEntries != null) this.enumEntries.Clear();
			else this.enumEntries = new SortedList();
			this.collectIndexes.Clear();
			this.collectConstraints.Clear();

			string meldP;
			bool geom_omit = false;
			bool bUML = bestand.GibVersion().GibModellierung().Equals(eModellierung.UML);
			// With threads, all key and enumeration tables are defined first in one transaction,
			// then all object tables, before any data is loaded.
			if(m_bUseThreads) {
				meldP = "Definiere alle Tabellen... ";
				Umgebung.Melde(-1, meldP, eMeldTyp.Text, eProtokollTyp.Standard);
				Umgebung.Melde(-1, meldP + System.DateTime.Now.ToString(), eMeldTyp.Text, eProtokollTyp.Datei);
				ArrayList definedAll = bestand.GibObjektarten();
				verb.BeginneTransaktion();
				while(durchgang < 3) {
					foreach(string objektartName in definedAll) {
						Objektart oa = Objektart.Gib(objektartName, bestandVersion);
						bool istSchluessel = oa.IstSchluesseltabelle() || oa.IstAufzaehlung();
						if(durchgang == 1 && !istSchluessel)
							continue;
						if(durchgang == 2 && istSchluessel)
							continue;
						geom_omit = Geometriebezug(bUML, oa, null, objektartName, durchgang);
						if(!geom_omit) {
							bool noErr = PrüfeObjektartTabelle(this, verb, oa);
							if(noErr) noErr &= FülleSpalten(verb, oa, objektartName);
							if(!noErr) return false;
						}
					}
					durchgang++;
				} // end while(durchgang <3)
				verb.Commit();

			} // end if (m_bUseThreads)
			durchgang = 1;
			meldP = "Lade Schlüsseltabellen... ";
			Umgebung.Melde(-1, meldP, eMeldTyp.Text, eProtokollTyp.Standard);
			Umgebung.Melde(-1, meldP + System.DateTime.Now.ToString(), eMeldTyp.Text, eProtokollTyp.Datei);
			int anzObj = bestand.GibAnzahl();
			// Progress is spread over all objects in the dataset and restarts in each pass. For
			// example, 200 objects advance it 0.5 per object. An empty dataset divides by 1
			// instead of 0.
			double dauf = 100.0 / (anzObj > 0 ? anzObj : 1);
			double dwert = 0.0;
			string lastOa = "";
			string meld = "";
			this.insertZwTab = null;
			this.blocked = null;
			int until = 3;
			while(durchgang < until) {
				if(progress != null) progress.Melde(0, eFortTyp.Beginn);
				// Pass 2 inverts the key table filter, so the enumerator yields every other object
				// type.
				if(durchgang == 2) // Invertiere Objektartfilter zur Bestimmung von oaNochNichtErfasst
					objektartFrei.Invertiere(true);
				int ircount = 0, count = 0;
				int incrementMeldCount = 47;
				bool meldCount = false;
				Okstra2Db.Objektinformation info = null;
				Enumerator enx = bestand.GibEnumerator(objektartFrei);
				while(!enx.IstBeendet()) {
					dwert += dauf;
					if(progress != null) progress.Melde((int)dwert, eFortTyp.Setze);
					if(cancel != null) {
						if(this.CANCELLED = cancel.Empfange()) {
							// A commit on cancel happens only if at least one object type has been
							// started.
							if(lastOa.Length > 0) GuardedCommit(verb);
							break;
						}
					}
					// Worker failures are read from m_bSuccess under _threadGuard. On failure the
					// enumerator is released and the workers are awaited before returning false.
					if(m_bUseThreads) {
						_threadGuard.WaitOne();
						bool noErr = m_bSuccess;
						_threadGuard.ReleaseMutex();
						if(!noErr) { // Es gab in einem Thread ein Problem beim Eintragen von Daten
							enx.Vernichte();
							Wait4Threads2Finish(100, 500);
							return false;
						}
					}

					Fachobjekt fobj = enx.GibObjekt<Fachobjekt>();
					Objektart oa = fobj.GibObjektart();
					bool istSchluessel = oa.IstSchluesseltabelle() || oa.IstAufzaehlung();
					if(durchgang == 1 && !istSchluessel || durchgang == 2 & istSchluessel) {
						enx.Weiter();
						continue;
					}
					string OA_NAME = oa.GibName();
					// At a type change, the pending threaded batch of the previous type is handed
					// off first. A batch therefore never mixes object types.
					if(lastOa != OA_NAME) { // neue Objektart
						if(m_bUseThreads) {
							if(info != null && info.Count > 0) {
								// Am Ende der Objektart (und des Funktionsaufrufs) muss die Transaktion ggf. geschlossen
								// und die Verbindung neu initiiert werden
								addNext(info); // Restbestand abarbeiten
							}
						}
						info = null;  // neues Informationsobjekt für eine neue Transaktion erzeugen
						ircount = 0;
						count = bestand.GibAnzahlObjekte(OA_NAME);
						meldCount = true;
						// Unless transactionCount is 10, batch size and report step are reset for
						// each object type. For example, 800 objects give a batch of 1000 and a
						// report every 47. 20000 objects give a batch of 1000 and a report every
						// 97. 60000 objects give a batch of 100000 and a report every 997.
						if(this.transactionCount != 10) {
							this.transactionCount = 1000;
							if(count < 1000) {
								incrementMeldCount = 47;
							}
							else if(count < 50000) {
								incrementMeldCount = 97;
							}
							else {
								this.transactionCount = 100000;
								incrementMeldCount = 997;
							}
						}

						meld = " von " + count.ToString() + ")";
						geom_omit = Geometriebezug(bUML, oa, fobj, OA_NAME, durchgang);
						if(!geom_omit)
							Umgebung.Melde(-1, "   " + System.DateTime.Now.ToString() + ": Starte Objektart " + OA_NAME
								+ " mit " + count.ToString() + " Fachobjekt" + (count != 1 ? "en" : ""), eMeldTyp.Text, eProtokollTyp.Datei);
						// Cached statements and parameters belong to one object type and must be
						// rebuilt for the new one.
						this.insertOa = null;
						this.updateOa = null;
						this.parameters = null;
					}
					ircount++;
					if(this.TRANSACTION_OUTER) {
						// Commits and reopens the connection every transactionCount objects and at
						// each change of object type. This happens only without threads. verb is
						// passed by ref, so the caller receives the reopened connection.
						if(ircount % this.transactionCount == 0 || OA_NAME != lastOa) {
							if(!m_bUseThreads && this.TRANSACTION_ACTIVE) {// Notwendigkeit zur Commit-Beendigung strittig,
								// muss evtl. wegfallen, da der tatsächliche THREAD-Abschluss abgewartet werden muss.
								if(lastOa.Length > 0) verb.Commit();
								// Verbindung nach Ende der Transaktion neu einrichten, sonst verschlechtern Speicherlecks
								// im Datenbersitzerprozess die Antwortzeit.
								if(!m_bUseThreads) verb = DBVerbindung.PGÖffneNeu(verb);
								verb.BeginneTransaktion();
							}
							lastOa = OA_NAME;
						}
					} else if(OA_NAME != lastOa) {
						// Without an outer transaction, the connection is still reopened once per
						// object type when threads are off.
						lastOa = OA_NAME;
						// Verbindung nach Ende der Objektart neu einrichten, sonst verschlechtern Speicherlecks
						// im Datenbersitzerprozess die Antwortzeit.
						if(!m_bUseThreads) verb = DBVerbindung.PGÖffneNeu(verb);
					}
					if(meldCount || (ircount % incrementMeldCount) == 0) {
						Umgebung.Melde(-1, meldP + "(" + (geom_omit ? "übergehe " : "") +
							OA_NAME + " " + ircount.ToString() + meld, eMeldTyp.Text, eProtokollTyp.Standard);
						// After the first report of a type, a type with fewer objects than the
						// report step is reported for every object. Otherwise it is reported only
						// at multiples of the step.
						meldCount = count < incrementMeldCount;
					}
					// Skipped geometry types still count towards progress and reports, but nothing
					// is written for them.
					if(geom_omit) {
						enx.Weiter();
						continue;
					}
					// Pass 1 takes the ID from the text InternId property. Pass 2 uses the numeric
					// intern ID, where 0 means none. If useInternalId is set, it falls back to the
					// identifier. A null or empty ID aborts the whole transfer.
					string objid = null;
					// Objekt-Id für Schlüsseltabelle setzen
					if(durchgang == 1) {
						AnyType at = fobj.Gib(FoIdentifizierer.InternId);
						if(!at.IstUnbelegt() && eTyp.TEXT == at.GibTyp()) {
							objid = at.Gib<string>();
						}
					}
					else {
						Int32 iID = fobj.GibInternId();
						if(0 != iID)
							objid = iID.ToString();
						else if(this.useInternalId)
							objid = fobj.GibIdentifizierer().ToString();
					}
					if(objid != null && objid.Length > 0) {
						// Präfix "<objektart>." von der Kennung entfernen
						string prefix = OA_NAME.ToLower() + ".";
						// The type prefix is removed case-insensitively. For example, type
						// "Strasse" with ID "strasse.42" gives "42". An ID equal to the prefix
						// alone is kept unchanged.
						if(objid.Length > prefix.Length && objid.ToLower().StartsWith(prefix))
							objid = objid.Substring(prefix.Length);
						// With threads, objects are collected until InfoCapacity and then handed
						// off. Without threads, each object is written at once and info is cleared
						// afterwards.
						if(info == null) {
							info = new Okstra2Db.Objektinformation(verb, !this.RESET, fobj, oa, objid);
							if(m_bUseThreads && TRANSACTION_ACTIVE && TRANSACTION_OUTER)
								// Am Ende der Objektart (und des Funktionsaufrufs) muss die Transaktion ggf. geschlossen
								// und die Verbindung neu initiiert werden
								info.Transaction = true;
						} else {
							info.Add(fobj, objid);
						}
						if(m_bUseThreads) {
							if(info.Count == Okstra2Db.InfoCapacity) {
								addNext(info);
								info = null;
							}
						}
						else {
							if(!processNext(info)) {
								OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Übertragung des Fachobjekts " + objid + ". Die Übertragung des Bestandes wird abgebrochen.",
									"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
								enx.Vernichte();
								return false;
							}
							else info = null;
						}
					}
					else {
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Übertragung eines Fachobjekts, ID ist fehlerhaft. Die Übertragung des Bestandes wird abgebrochen.",
							"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
						enx.Vernichte();
						return false;
					}
					enx.Weiter();
				} // endwhile(!enx.IstBeendet())
				// Hands off the last partial batch of the pass to a thread.
				if(m_bUseThreads) {
					if(info != null && info.Count > 0) {
						addNext(info); // Restbestand abarbeiten
						info = null;
					}
				}
				enx.Vernichte();
				durchgang++;
				if(durchgang == 2) {
					meldP = "Lade Daten... ";
					Umgebung.Melde(-1, meldP, eMeldTyp.Text, eProtokollTyp.Standard);
					Umgebung.Melde(-1, meldP + System.DateTime.Now.ToString(), eMeldTyp.Text, eProtokollTyp.Datei);
				}
				if(progress != null) progress.Melde(0, eFortTyp.Beendet);
				dwert = 0.0;
			} // endwhile(durchgang <3)
			// The closing commit is skipped after a cancel, because the cancel path has already
			// committed.
			if(TRANSACTION_ACTIVE && TRANSACTION_OUTER && !this.CANCELLED) {
				if(!m_bUseThreads && lastOa.Length > 0) // $Gültigkeitsprüfung: Transaktion muss bei 0 Objekten unterbleiben!
					GuardedCommit(verb);
			}
			return true;
		}

		/// <summary>
		/// Übernahme des OKSTRA-Fachobjekts und seiner Inhalte
		/// in die PostgreSQL-Datenbank
		/// </summary>
		/// <param name="info">Beschreibung des Fachobjekts mit Verbindung</param>
		/// <returns>boolscher RC: true - OK, false - Fehler</returns>
		private bool processNext(Okstra2Db.Objektinformation info) {
			// SQL is buffered only with threads. The buffer is flushed once it exceeds 131000
			// characters, or when no further object follows and the buffer is not empty.
			System.Text.StringBuilder sb = m_bUseThreads ? new System.Text.StringBuilder(128 * 1024) : null;
			bool bTransaction = info.Transaction;
			if(bTransaction) info.Verbindung.BeginneTransaktion();
			string sErrId = "";
			try {
				while(true) {
					Fachobjekt next = info.Fobj;
					sErrId = "";
					if(next != null) {
						sErrId = info.ObjId;
						if(!ÜbertrageFachobjekt(info.Verbindung, info.Reset, next, info.OA, info.ObjId, sb)) {
							OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Übertragung des Fachobjekts " + info.ObjId + ". Die Übertragung des Bestandes wird abgebrochen.",
								"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
							return false;
						}
					}

					// SQL-Aktion wegschreiben, wenn kein Fachobjekt geliefert wird oder wenn eine gewisse Anzahl von Befehlen gesammelt wurde.
					if(sb != null) {
						if((null == next && sb.Length > 0) || sb.Length > 131000) {
							int iRet = info.Verbindung.PGDatenÄndern(sb.ToString());	// Exception mangels UNIQUE-Kennzeichen unwahrscheinlich, wenn doch: SavePoint wäre vonnöten.
							if(iRet < 0) {
								OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Übernahme eines Fachobjekts mit der Kennung " + info.ObjId,
									"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
								// A rollback happens only if MitTransaktion is set.
								if(this.MitTransaktion) info.Verbindung.Rollback();
								return false;
							}
							sb.Clear();
						}
					}
					// The loop ends only when info.Fobj yields null. That last turn still flushes
					// the buffer.
					if(null == next) break;
				}
			}
			catch(Exception e) {
				try {
					string strException = System.DateTime.Now.ToString() + ": Ausnahme bei Übertragung: ";
					// Exceptions are logged with the last object ID and are not rethrown. For
					// Ausnahme, a stack trace is added only at severity Keine or Fehler.
					if(sErrId.Length > 0) strException += " (letzte Objekt-ID: " + sErrId + ") ";
					string strStackTrace = "";
					if(NavigatorObjekt.PrüfeTyp(e, typeof(Oklabi_NET.Ausnahme))) {
						strException += (e as Oklabi_NET.Ausnahme).GibMeldungstext();
						Oklabi_NET.eMeldTyp schwere = (e as Oklabi_NET.Ausnahme).GibSchwere();
						if(schwere.Equals(eMeldTyp.Keine) || schwere.Equals(eMeldTyp.Fehler)) strStackTrace = (e as Oklabi_NET.Ausnahme).GibStackTrace();
					}
					else {
						strException += e.Message;
						try {
							strStackTrace = e.StackTrace;
						} catch(Exception e2) { string meldung = e2.Message; }
					}
					if(strStackTrace.Length > 0) strException = strException + ", Aufruf: " + strStackTrace;
					Umgebung.Melde(-1, strException, eMeldTyp.Alarm, eProtokollTyp.Datei);
				}
				catch(Oklabi_NET.Ausnahme uml) {
					string meldung = uml.GibMeldungstext();
				}
				return false;
			}
			finally {
				// Runs on every exit. _importGuard serializes commits from parallel threads.
				if(bTransaction) {
					if(_importGuard != null) _importGuard.WaitOne();
					info.Verbindung.Commit();
					if(_importGuard != null) _importGuard.ReleaseMutex();
				}
			}
			return true;
		}

		/// <summary>
		/// Ausführung der EXPRESSskripts für die Standard- sowie die Transformationstabelle
		/// </summary>
		/// <param name="verb">Datenbankverbindung</param>
		/// <param name="bestandVersion">Version des OKSTRA-Katalogs</param>
		/// <returns>false, wenn ein kritischer Fehler auftrat.</returns>
		private bool PruefeZwischentabelle(ref DBVerbindung verb, bool bRelTab, Version bestandVersion) {
			int iRC = 0;
			this.indexListe = null;

			string strSqlIndex = "";
			string strSqlDelete = "";
			// The definition is always generated in the new format. AltesFormat is restored
			// afterwards.
			bool bOldFormat = this.metadata.AltesFormat;
			this.metadata.AltesFormat = false;
			string strSql = ErzeugeZwischentabellendefinition(this.metadata, bestandVersion, this.ENCODING, ref strSqlIndex, ref strSqlDelete);
			this.metadata.AltesFormat = bOldFormat;
			bool bZwTab = true;
			// With RESET, an existing relation table is dropped and then recreated below, because
			// bRelTab is set to false.
			if(bRelTab && this.RESET && bZwTab) {
				bRelTab = false; // Zwischentabelle bereits verwurschtelt, nach "AltesFormat", also punctum...

				int timeout = verb.Timeout;
				verb.Timeout *= 5;
				try {
					string strSqlZwTab = LöscheZwischentabellendefinition(this.metadata, bestandVersion, this.ENCODING);
					iRC = verb.PGDatenÄndern(strSqlZwTab);
					if(iRC < 0) {
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Löschen der Tabelle für die Relationen."
							+ " Es werden keine Daten übertragen", "Fehler", MessageBoxButtons.OK,
							MessageBoxIcon.Error, DialogResult.No);
						return false;
					}
				} finally {
					verb.Timeout = timeout;
				}
			}

			if(!bRelTab) {
				// With RESET, index creation is deferred to indexListe and run after loading by
				// ErstelleIndizes. Otherwise the indexes are created with the table.
				if(this.RESET) {
					if(this.indexListe == null) this.indexListe = new ArrayList();
					this.indexListe.Add(strSqlIndex);
				}
				else strSql += "\n" + strSqlIndex;

				string strSqlIns = ErzeugeRelationstripel(this.metadata, bestandVersion, this.ENCODING);
				if(strSqlIns.Length > 0) {
					strSql = strSql + "\n" + strSqlIns;
				}

				iRC = verb.PGDatenÄndern(strSql);

				if(iRC < 0) {
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Anlegen der Zwischentabelle für die Relationen."
						+ " Es werden keine Daten übertragen", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
					return false;
				}
			}
			else if(this.RESET) {
				// With an existing table and RESET, only its rows are deleted with a 3-fold
				// timeout. The return code is not checked.
				if(this.indexListe == null) this.indexListe = new ArrayList();
				this.indexListe.Add(strSqlIndex);
				int timeout = verb.Timeout;
				verb.Timeout *= 3;
				try {
					iRC = verb.PGDatenÄndern(strSqlDelete);
				} finally {
					verb.Timeout = timeout;
				}
			}
			return true;
		}

		/// <summary>
		/// Prüfung der Tabellen des OKSTRA-Schemas und der Datentabellen
		/// Aufbau der Meta-Datentabellen
		/// </summary>
		/// <param name="verb">Datenbankverbindung</param>
		/// <param name="progress">Fortschrittswaechter</param>
		/// <returns>false, wenn ein kritischer Fehler auftrat.</returns>
		private bool PruefeDatentabellen(ref DBVerbindung verb, Fortschrittswaechter progress) {
			// With RESET, the tables are cleaned twice. The first cleanup uses the already created
			// object types. The second runs after re-reading the table names and switching to the
			// new format.
			if(this.RESET) {
				if(metadata.AltesFormat) { // ??? Der Fall muß eigentlich nicht mehr vorkommen.
					if(!BereinigeTabellen(ref verb, metadata, metadata.OkstraVersion, this.objektartListe, progress, this.ENCODING)) return false;
				}
				metadata.LiesTabellennamen(this.ENCODING);
				this.objektartListe = metadata.GibObjektarten(this.ENCODING, true); // bereits angelegte Objektarten für die enum-Liste
				if(!BereinigeTabellen(ref verb, metadata, metadata.OkstraVersion, this.objektartListe, progress, this.ENCODING)) return false;
				metadata.LiesTabellennamen(this.ENCODING);
				metadata.AltesFormat = false; // recover...
				this.objektartListe = metadata.GibObjektarten(this.ENCODING, false);
				if(!BereinigeTabellen(ref verb, metadata, metadata.OkstraVersion, this.objektartListe, progress, this.ENCODING)) return false;
			}
			else {
				metadata.LiesTabellennamen(this.ENCODING);
				this.objektartListe = metadata.GibObjektarten(this.ENCODING, false);
			}
			return true;
		}

		/// <summary>
		/// Prüfung der Tabellen des OKSTRA-Schemas
		/// </summary>
		/// <param name="verb">Datenbankverbindung</param>
		/// <returns>false, wenn ein kritischer Fehler auftrat.</returns>
		private bool PruefeTabellen (ref DBVerbindung verb) {
			int iRC;
			// Creates only what is missing, in this order: OID sequence, header table, history
			// table. The first failure stops the method.
			if(!metadata.HatOidSequenz) {
				iRC = verb.PGDatenÄndern(ErzeugeSequenzdefinition(metadata, ENCODING));
				if(iRC < 0) {
					Umgebung.Melde(-1, "Fehler beim Anlegen der Sequenz für die OID-Vergabe."
						+ " Es werden keine Daten übertragen", eMeldTyp.Text, eProtokollTyp.Datei);
					return false;
				}
			}
			if(!metadata.HatHeader) {
				iRC = verb.PGDatenÄndern(ErzeugeHeaderdefinition(metadata, ENCODING));
				if(iRC < 0) {
					Umgebung.Melde(-1, "Fehler beim Anlegen der Kopfdatentabelle für die Fachobjekte."
						+ " Es werden keine Daten übertragen", eMeldTyp.Text, eProtokollTyp.Datei);
					return false;
				}
			}
			if(!metadata.HatVonNach) {
				iRC = verb.PGDatenÄndern(ErzeugeHistdefinition(metadata, ENCODING));
				if(iRC < 0) {
					Umgebung.Melde(-1, "Fehler beim Anlegen der Zwischentabelle für die Historisierung der Fachobjekte."
						+ " Es werden keine Daten übertragen", eMeldTyp.Text, eProtokollTyp.Datei);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Korrektur der Tabellen des OKSTRA-Schemas (z.Z. nur für FB-Listen ID)
		/// </summary>
		/// <param name="verb">Datenbankverbindung</param>
		/// <returns>false, wenn ein kritischer Fehler auftrat.</returns>
		private bool korrigiereTabellen(DBVerbindung verb)
		{
			// IF EXISTS and IF NOT EXISTS make this script repeatable. Tables that are absent are
			// left out.
			string sql = string.Format("CREATE EXTENSION IF NOT EXISTS {0};{1}", "postgis", "\n");
			string[] skeys = {"allgemeines_flaechenobjekt", "allgemeines_linienobjekt", "allgemeines_punktobjekt",
							  "beschriftung","bruchkante","symbol"};
			foreach(string skey in skeys) {
				sql += string.Format("ALTER TABLE IF EXISTS {0} ADD COLUMN IF NOT EXISTS _fbid_ integer NOT NULL DEFAULT 16;{1}",
					metadata.GibTabelle(skey), "\n");
			}
			int iRC = verb.PGDatenÄndern(sql);
			if(iRC < 0)
			{
				Umgebung.Melde(-1, "Fehler beim Anlegen der Spalten für die FB-Listen-ID.", eMeldTyp.Text, eProtokollTyp.Datei);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Erstelle Objektartfilter
		///  - liste alle Schluesseltabellen auf: Sie müssen als erste uebertragen werden.
		///  - Gewinne aus Bestand und "ObjektartSets" im Informationsmodell alle Objektarten, die eine Geometriereferenz als Spalteninhalt haben.
		///  - Bestimme die Direktposition als Geometriezwischenspeicherstelle für die Geometriereferenzen, die nicht überführt werden.
		/// </summary>
		/// <param name="wahl">Datenbankauswahl mit ReduzierteGeometrie == true</param>
		/// <param name="bestand">Datenbestand</param>
		/// <param name="bestandVersion">Version des OKSTRA-Katalogs, der den Bestand beschreibt</param>
		/// <returns>Liste der Objektarten, die auf die Geometriereferenz verweisen</returns>
		private ArrayList ErstelleObjektartFilter(DBAuswahl wahl, Datenbestand bestand, Version bestandVersion) {
			// The return value holds the key and enumeration types for pass 1. ohneGeometrie is
			// filled only when ReduzierteGeometrie is set.
			this.ohneGeometrie = new SortedList<string, Objektart>();
			ArrayList auswahl = new ArrayList();
			foreach(string objName in bestand.GibObjektarten()) {
				Objektart objektart = Objektart.Gib(objName, bestandVersion);
				if(objektart.IstSchluesseltabelle() || objektart.IstAufzaehlung())
					auswahl.Add(objektart);
				if(!wahl.ReduzierteGeometrie)
					continue;
				// Bei "ohneGeometrie" wird wegen ProgressBar eine Voranalyse durchgeführt,
				// ansonsten hätte man "ohneGeometrie.Gib(string)" in die Abäuflogik aufnehmen müssen.
				if(objektart.GibSchemaname().IndexOf("Geometrieschema") >= 0) {
					ohneGeometrie.Add(objName, objektart);
				}
				else if(objName == "Netzbereich") { // Netzbereich hat -- spezieller Sonderfall -- ein Linienfunktion (= Geometriereferenz);
					ohneGeometrie.Add(objName, objektart);				// damit Linienfunktion nicht übertragen werden kann, muss auch Netzbereich verschwinden.
				}
				else {
					ArrayList superklassen = new ArrayList();
					Navigator.GibSuperklassen(objektart, ref superklassen);
					// Bereichsobjekt und Netzbereich haben beide die Linienfunktion (= Geometriereferenz).
					// Im Grunde sollte man das AttributeSet überprüfen, wobei "$references" eine gerichtete Liste ist (nur vom
					// Attribut-Set am Anfang der ArrayList "Null element" zugänglich).
					// Ist eine Referenz in einem AttributeSet enthalten, dann ist ein Referenztest in einer Menge von Objektartnamen
					// auch machbar.
					// Außerdem sind die Super- und die Subobjektarten auf Referenzen hin zu überprüfen.
					// Für eine alleinstehende empirische Studie zu zweifelhaften Objektarten ist die folgende Regelung aber ausreichend.
					if(superklassen.Contains("Bereichsobjekt")) {
						ohneGeometrie.Add(objName, objektart);
					}
				}
			}
			if(wahl.ReduzierteGeometrie) {
				// direct_position is always added under reduced geometry, even if the dataset
				// lacks it.
				if(!ohneGeometrie.ContainsKey("direct_position")) {	// Wird für die Ersatzreferenz benötigt
					ohneGeometrie.Add("direct_position", Objektart.Gib("direct_position", bestandVersion));
				}
			}
			return auswahl;
		}
		#endregion
	}
}
