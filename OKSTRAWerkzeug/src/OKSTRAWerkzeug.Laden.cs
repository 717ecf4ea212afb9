/*
 * Loads a data set into the main window from a SQLite database, an XML file, a CTE file or a WFS
 * result, and also handles the display toggles, the info dialog, the log view and the help pages.
 * The menu handlers pick a source and pass it to LadeDatei. LadeDatei strips packing suffixes to
 * get datei, basename and zipext, then chooses an input converter from the kind of source. Each
 * converter branch checks the model version, selects the Fachbedeutungsliste, and then either
 * fills the object-type preview or loads and merges the result into the list of data sets. Form
 * fields such as bestand2, fortschritt, cancel, abbruch and the three error flags are set during a
 * load and reset in the finally block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using Oklabi_NET;
using Oklabi_NET_Forms;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Hauptfenster: Daten laden (Datei, SQLite, WFS), Anzeigeoptionen, Info und Hilfe.
	/// </summary>
	public partial class OKSTRAWerkzeug : NavigatorForm {
			/// <summary>
			/// Holding Shift+Ctrl, or choosing the protocol menu item, sets modifier, which makes
			/// LadeDatei write an SQL read log. Choosing fürDateiToolStripMenuItem only previews
			/// the object types. A null or empty selection ends the action with a notice.
			/// </summary>
			private void sQLiteToolStripMenuItem_Click(object sender, System.EventArgs e) {
				bool modifier = (Control.ModifierKeys == (Keys.Shift | Keys.Control)) || object.Equals(sender, loadSpatiaLiteDBMitProtokoll);
				bool vorschau = object.Equals(sender, fürDateiToolStripMenuItem);
				string filter = "SQLite-Dateien (*.db;*.sqlite)|*.db;*.sqlite|SQLite-Dateien (*.db)|*.db|SQLite-Dateien (*.sqlite)|*.sqlite";
				string file = WähleDateiAus (filter);
				if (file == null || file.Length == 0) {
					Fehlermeldung.Information("Keine Datenbank-Datei ausgewählt, Abbruch der Aktion.");
				} else
					LadeDatei(sender, e, vorschau, file, false, true, modifier);
			}
			/// <summary>
			/// Flags: vorschau previews object types instead of loading, wfs forces the XML branch,
			/// sql forces the SQLite branch, and modifier requests the SQL log. Any early return
			/// still runs the finally block, so the UI and the registrations are always restored.
			/// </summary>
			private void LadeDatei(object sender, System.EventArgs e, bool vorschau, string file, bool wfs, bool sql, bool modifier) {
				DateiAusgabe protokoll = null;
				// Cleared so that the checks after LadeDaten only see reports raised during this
				// load.
				schemaFehlerGemeldet = false; profilFehlerGemeldet = false; ladeFehlerGemeldet = false;
				datei = file;
				string dateilower = datei.ToLower(); 
				string zipext = ".gz";
				bool zip = false;
				// Example: "Netz.XML.gz" gives datei "Netz.XML", dateilower "netz.xml" and zipext
				// ".gz". The packing suffixes are put back on with datei+zipext when the converter
				// opens the file.
				if (dateilower.EndsWith(zipext)) {
					datei = datei.Substring(0, datei.Length - ".gz".Length);
					dateilower = dateilower.Substring(0, dateilower.Length - ".gz".Length);
				} else 
					zipext = "";
				string zippartlower = datei.ToLower();
				// Checked on the name after ".gz" is removed, so "a.xml.tar.gz" gives datei
				// "a.xml" and zipext ".tar.gz".
				if (zippartlower.EndsWith(".tar")) {
					datei = datei.Substring(0, datei.Length - ".tar".Length);
					dateilower = dateilower.Substring(0, dateilower.Length - ".tar" .Length);
					zippartlower = zippartlower.Substring(0, zippartlower.Length - ".tar" .Length);
					zipext = ".tar" + zipext;
				} else if (zippartlower.EndsWith(".tgz")) {
					datei = datei.Substring(0, datei.Length - ".tgz".Length);
					dateilower = dateilower.Substring(0, dateilower.Length - ".tgz" .Length);
					zippartlower = zippartlower.Substring(0, zippartlower.Length - ".tgz" .Length);
					zipext = ".tgz" + zipext;
				} else if (zippartlower.EndsWith(".zip")) {
					// ".zip" is only stripped when the dbLadeZip setting is on. Otherwise the name
					// still ends in ".zip", and no branch matches it unless wfs is set.
					if (Umgebung.GibEinstellung<bool>(eEinstellung.dbLadeZip)) {
						zip = true;
						datei = datei.Substring(0, datei.Length - ".zip".Length);
						dateilower = dateilower.Substring(0, dateilower.Length - ".zip" .Length);
						zippartlower = zippartlower.Substring(0, zippartlower.Length - ".zip" .Length);
						zipext = ".zip" + zipext;
					}
				}

				// Cuts the four-character ".xml" or ".cte" ending. Example: "C:\d\a.xml.zip"
				// becomes datei "C:\d\a.xml" and then basename "C:\d\a". The log file names are
				// built from basename.
				basename = (!zip && !(zippartlower.EndsWith(".xml") || zippartlower.EndsWith(".cte"))) ? datei : 
					datei.Substring(0, zippartlower.Length-4);

				bool sl = sql;
				// For databases zipext is dropped, so the converter opens the stripped name.
				// basename loses ".db" (3 characters) or ".sqlite" (7 characters). Any other
				// ending warns and returns before any state changes.
				if (sql) {
					zipext = "";
					if (zippartlower.EndsWith(".db")) {
						basename = datei.Substring(0, zippartlower.Length-3);
					} else if (zippartlower.EndsWith(".sqlite")) {
						basename = datei.Substring(0, zippartlower.Length-7);
					} else {
						sl = false;
						MessageBoxShow("Die gewählte Eingabequelle konnte nicht interpretiert werden.\nDie Daten werden nicht geladen, Abbruch der Aktion."
							, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
						return;
					}
				}
				FileInfo dateiinfo = new FileInfo(datei);
				// The bare file name, used in the status text and as the label of the new
				// Datenquelle entries.
				filepart = dateiinfo.Name;
				if (datei != null) {
					Application.DoEvents();
					ZeigeWarteCursor(this, true);
					KopierProtokollant kprot = null;
					EingabeKonverter eingabe = null;
					// Saved here and restored in finally. bestand2 only holds the previous data
					// set while this call merges it into the list.
					Datenbestand bestand2temp = bestand2;
					try {
			            // Interactive mode copies messages to basename-laden.log and registers the
			            // progress bar and the stop button with Umgebung. abbruch stays true
			            // unless a converter branch gets as far as loading.
			            if (!IstBatch) {
				            kprot = new KopierProtokollant(basename + "-laden.log");
				            fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
				            Umgebung.Registriere(fortschritt);

							buttonStop.Enabled = true;
				            cancel = new CancelButton(buttonStop);
				            Umgebung.Registriere(cancel);
				            abbruch = true;
			            } else {
			            	if (BatchFortschritt != null)
				            	Umgebung.Registriere(BatchFortschritt);
			            }
			            Umgebung.AktiviereErweiterungen();
						if (sl) {
							SpatialiteEingabeKonverter ek = SpatialiteEingabeKonverter.Erzeuge(datei+zipext);
							if (!IstBatch) {
								ek.SetzeFortschrittswaechter(fortschritt);
								ek.SetzeAbbruchsignal(cancel);
								// The SQL log goes to basename-read.sql, or to "sqlite-read.sql"
								// when basename is empty. If opening fails and a log exists, it
								// retries in the log's folder. subname is empty when basename was
								// set, so that retry file is named "-read.sql".
								if (modifier) {
									string subname = "";
									if (basename == null || basename.Length == 0)
										subname = "sqlite";
									string fname = ((basename != null && basename.Length > 0) ? basename : subname) + "-read.sql";
									try {
										protokoll = DateiAusgabe.Erzeuge(fname);
										protokoll.Oeffne ();
										Umgebung.Melde(-1, "Schreibe SQL-Protokoll: "+fname);
									} catch (Exception ex) {
										string s = ex.Message;
										if (log != null) {
											Umgebung.Melde(-1, "Kann SQL-Protokoll nicht nutzen: "+fname+" "+s);
											string protokollname = log.GibBeschreibung();
											FileInfo finfo = new FileInfo(protokollname);
											fname = finfo.DirectoryName+"\\"+subname + "-read.sql";
											try {
												protokoll = DateiAusgabe.Erzeuge(fname);
												protokoll.Oeffne ();
												Umgebung.Melde(-1, "Schreibe SQL-Protokoll: "+fname);
											} catch (Exception ex2) {
												s = ex2.Message;
												protokoll = null;
												Umgebung.Melde(-1, "SQL-Protokoll nicht möglich: "+fname+" "+s);
											}
										} else {
											protokoll = null;
											Umgebung.Melde(-1, "SQL-Protokoll nicht möglich: "+fname+" "+s);
										}
									}
									if (protokoll != null)
										ek.SetzeProtokoll (protokoll);
								}
							}
							// Profile detection is on when a batch profile is given or when the
							// menu option is checked.
							if ((IstBatch && BatchProfil != null)
							    || profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked)
								ek.SetzeProfilerkennung (true);

							eingabe = ek;
							Oklabi_NET.Version vers = ek.GibVersion();

							// Only for a real load over an existing data set. The navigator is
							// closed first. In single mode the current set is dropped. In multi
							// mode it is parked in bestand2 so the merge below can add it back to
							// the list.
							if (!vorschau && bestand1 != null) {
								if (Navigator.IstGeöffnet)
									Navigator.SchließeNavigator(true);
								if (!MultiBestand)
									this.Bestand = null;
								else {
									bestand2 = bestand1;
									bestand1 = null;
								}
							}
							// A missing version becomes "?". Any "?" in the text counts as
							// unreadable and aborts the load.
							string desc = (vers == null) ? "?" : vers.GibText(true);
							if (desc.IndexOf("?") >= 0) {
								MessageBoxShow("Die Fachmodell-Version der Daten in der gewählten Eingabequelle konnte nicht interpretiert werden."
									+ "\nDie Daten werden nicht geladen, Abbruch der Aktion."
									, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
								return;
							}
							GewählteVersion = vers;
							// An empty or "?" list version only informs the user and the load goes
							// on. Otherwise WähleFBListe selects the matching list. fbl is
							// released in both cases.
							if (vers.HatFachbedeutung()) {
								FblVersion fbl = ek.GibFblVersion();
								if (fbl != null) {
									string fblstr = fbl.GibText();
									if (fblstr.Trim().Length == 0 || fblstr.IndexOf("?") >= 0) {
										MessageBoxShow("Die Version der Fachbedeutungsliste der Daten in der gewählten Eingabequelle konnte nicht bestimmt werden."
											, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
									} else if (fblstr.Length > 0)
										WähleFBListe(fbl);
									fbl.Vernichte ();
								}
							}
							vers.Vernichte ();
							Objektartfilter objfilter = null;
							abbruch = false;
							buttonStop.Enabled = true;
							// Preview reuses a single Objektartliste, fills it from the converter
							// and loads no data set.
							if (vorschau) {
								if (oaliste == null)
									oaliste = new Objektartliste(null);
								oaliste.Fülle(ek);
								oaliste.ZeigeAn ();
							} else {
								Umgebung.Melde(-1, "Lade Datenbestand aus Datenbank-Datei "+datei+zipext, eMeldTyp.eDiagnose, eProtokollTyp.eUndRückmeldung);
								textBoxBestand.Text = "laden... " + ((filepart != null) ? filepart : "");
								// The SQLite converter returns one data set. It is wrapped in a
								// list so the merge code matches the XML branch.
								Datenbestand b = ek.Lade(null, objfilter);
								ArrayList blist = new ArrayList ();
								blist.Add (b);
								// Multi mode with an existing list: with bestandFirst the new sets
								// are inserted at the front in order, otherwise they are appended,
								// and the first new set becomes current. Example: list [A] and new
								// [B,C] with bestandFirst gives [B,C,A] with B current. The parked
								// previous set is then added only if it is not already in the
								// list.
								if (MultiBestand) {
									if (blist != null) {
										if (bestandListe != null) {
											int bz = 0;
											foreach (Datenbestand bestand in blist) {
												Datenquelle datenquelle = new Datenquelle(bestand, filepart, basename);
												if (bestandFirst)
													bestandListe.Insert (bz, datenquelle);
												else
													bestandListe.Add (datenquelle);
												if (++bz == 1)
													Bestand = bestand;
											}
											if (bestand2 != null) {
												if (!Datenquelle.Contains(bestandListe, bestand2))
													bestandListe.Add(new Datenquelle(bestand2, ""));
												bestand2 = null;
											}
										} else {
											if (bestand2 != null) {
												blist.Add(bestand2);
												bestand2 = null;
											}
											BestandListe = blist;
										}
									} else {
										Bestand = bestand2;
									}
								}
								else {
									// Single mode replaces the list. If the result holds more than
									// one set, the form switches to multi mode.
									BestandListe = blist;
									if ((bestandListe != null) && bestandListe.Count > 1)
										MultiBestand = true;
								}
								PflegeBestandliste();
							}
						}
						else if (wfs || zip || dateilower.EndsWith(".xml")) {
							DateiEingabe deingabe = DateiEingabe.Erzeuge(datei+zipext);
							XMLMultiEingabeKonverter ek = XMLMultiEingabeKonverter.Erzeuge(deingabe);

							if ((IstBatch && BatchProfil != null) || profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked)
								ek.SetzeProfilerkennung(true);


							eingabe = ek;
							Oklabi_NET.Version vers = ek.GibVersion(true);
							string desc = vers.GibText(true);
							if (desc.IndexOf("?") >= 0) {
								MessageBoxShow("Die Fachmodell-Version der Daten in der gewählten Eingabequelle konnte nicht interpretiert werden."
									+ "\nDie Daten werden nicht geladen, Abbruch der Aktion."
									, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
								return;
							}
							GewählteVersion = vers;
							if (vers.HatFachbedeutung()) {
								FblVersion fbl = ek.GibFblVersion();
								if (fbl != null) {
									string fblstr = fbl.GibText();
									if (fblstr.Trim().Length == 0 || fblstr.IndexOf("?") >= 0) {
										MessageBoxShow("Die Version der Fachbedeutungsliste der Daten in der gewählten Eingabequelle konnte nicht bestimmt werden."
											, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
									} else if (fblstr.Length > 0)
										WähleFBListe(fbl);
									fbl.Vernichte ();
								}
							}

							if (!vorschau && bestand1 != null) {
								if (Navigator.IstGeöffnet)
									Navigator.SchließeNavigator(true);
								if (!MultiBestand)
									this.Bestand = null;
								else {
									bestand2 = bestand1;
									bestand1 = null;
								}
							}
							// xsi:schemaLocation separates namespace and path with whitespace, so
							// spaces in the path are encoded as %20. Example: "C:\x y\o.xsd"
							// becomes "C:\x%20y\o.xsd". The location is only set when the schema
							// file exists.
							string schemaDatei = vers.GibFachdatenmodell().GibEigenschaft(eModelleigenschaft.wri_SchemaDatei, vers);
							bool schemaDateiGefunden = File.Exists(schemaDatei);
							if (schemaDateiGefunden) {
								string loc = vers.GibFachdatenmodell().GibEigenschaft(eModelleigenschaft.eNamensraum, vers) + " "
									+ schemaDatei.Replace(" ", "%20");
								ek.SetzeSchemaLocation(loc);
							}
							vers.Vernichte ();
							Objektartfilter objfilter = null;
							abbruch = false;
							buttonStop.Enabled = true;
							if (vorschau) {
								if (oaliste == null)
									oaliste = new Objektartliste(null);
								oaliste.Fülle(ek);
								oaliste.ZeigeAn ();
							} else {
								Umgebung.Melde(-1, "Lade Datenbestand aus Datei "+datei+zipext, eMeldTyp.eDiagnose, eProtokollTyp.eUndRückmeldung);
								textBoxBestand.Text = "laden... " + ((filepart != null) ? filepart : "");
								// The XML converter can return several data sets from one source.
								ArrayList blist = ek.LadeDaten(null, objfilter);

								// In interactive mode the error and warning counts from the load
								// log, together with the schema, profile and load flags, are
								// collected into one Yes/No box that offers to open
								// basename-laden.log. Without kprot, each flagged problem shows
								// its own warning box straight away.
								string infotext = " Bitte prüfen Sie das Protokoll und verwenden Sie den geladenen Datenbestand nicht weiter.";
								bool hatFehler = false;
								if (!IstBatch && kprot != null) {
									hatFehler = kprot.GibFehlerzahl(eMeldTyp.eFehler) + kprot.GibFehlerzahl(eMeldTyp.eWarnung) > 0;
								}

								string info = "";
								if (ek.GibAnzahlSchemafehler () > 0 || schemaFehlerGemeldet) {
									if (!IstBatch && kprot != null) {
										hatFehler = true;
										info = "Bei der Validierung des XML-Datenformats sind Fehler gemeldet worden.";
									} else
										MessageBoxShow("Bei der Validierung des XML-Datenformats sind Fehler gemeldet worden." + infotext
											, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
								}
								if (profilFehlerGemeldet) {
									if (!IstBatch && kprot != null) {
										hatFehler = true;
										info += (info.Length > 0 ? "\n" : "") + "Bei der Anwendung des Profils sind Fehler gemeldet worden.";
									} else
										MessageBoxShow("Bei der Anwendung des Profils sind Fehler gemeldet worden." + infotext
											, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
								}
								if (ladeFehlerGemeldet) {
									if (!IstBatch && kprot != null) {
										hatFehler = true;
										info += (info.Length > 0 ? "\n" : "") + "Beim Laden der Daten sind Fehler gemeldet worden.";
									} else
										MessageBoxShow("Beim Laden der Daten sind Fehler gemeldet worden." + infotext
											, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
								}
								if (!IstBatch && kprot != null && hatFehler) {
									info += (info.Length > 0 ? "\n" : "") + "Das Laden ist abgeschlossen, es gab Meldungen über Probleme." + infotext
										+ "\n\nWollen Sie das Ladeprotokoll ansehen?";
									if (MessageBoxShow(info
										, "Meldung", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, DialogResult.No) == DialogResult.Yes)
										ZeigeDateiAn(basename + "-laden.log", "Datei");
								}
								// The flags are cleared only in interactive mode, after the
								// reports have been shown.
								if (!IstBatch && (schemaFehlerGemeldet || profilFehlerGemeldet || ladeFehlerGemeldet)) {
									schemaFehlerGemeldet = false; profilFehlerGemeldet = false; ladeFehlerGemeldet = false;
								}
								if (MultiBestand) {
									if (blist != null) {
										if (bestandListe != null) {
											int bz = 0;
											foreach (Datenbestand bestand in blist) {
												Datenquelle datenquelle = new Datenquelle(bestand, filepart, basename);
												if (bestandFirst)
													bestandListe.Insert (bz, datenquelle);
												else
													bestandListe.Add (datenquelle);
												if (++bz == 1)
													Bestand = bestand;
											}
											if (bestand2 != null) {
												if (!Datenquelle.Contains(bestandListe, bestand2))
													bestandListe.Add(new Datenquelle(bestand2, ""));
												bestand2 = null;
											}
										} else {
											if (bestand2 != null) {
												blist.Add(bestand2);
												bestand2 = null;
											}
											BestandListe = blist;
										}
									} else {
										// A null list from LadeDaten restores the parked previous
										// data set as the current one.
										Bestand = bestand2;
									}
								}
								else {
									BestandListe = blist;
									if ((bestandListe != null) && bestandListe.Count > 1)
										MultiBestand = true;
								}
								PflegeBestandliste();
							}
						}
						else if (dateilower.EndsWith(".cte")) {
							DateiEingabe deingabe = DateiEingabe.Erzeuge(datei+zipext);
							CTEEingabeKonverter ek = CTEEingabeKonverter.Erzeuge(deingabe);
							if ((IstBatch && BatchProfil != null) || profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked)
								ek.SetzeProfilerkennung(true);

							eingabe = ek;
							Oklabi_NET.Version vers = ek.GibVersion();

							if (!vorschau && bestand1 != null) {
								if (Navigator.IstGeöffnet)
									Navigator.SchließeNavigator(true);
								if (!MultiBestand)
									this.Bestand = null;
								else {
									bestand2 = bestand1;
									bestand1 = null;
								}
							}
							string desc = vers.GibText(true);
							if (desc.IndexOf("?") >= 0) {
								MessageBoxShow("Die Fachmodell-Version der Daten in der gewählten Eingabequelle konnte nicht interpretiert werden."
									+ "\nDie Daten werden nicht geladen, Abbruch der Aktion."
									, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
								return;
							}
							GewählteVersion = vers;
							if (vers.HatFachbedeutung()) {
								FblVersion fbl = ek.GibFblVersion();
								if (fbl != null) {
									string fblstr = fbl.GibText();
									if (fblstr.Trim().Length == 0 || fblstr.IndexOf("?") >= 0) {
										MessageBoxShow("Die Version der Fachbedeutungsliste der Daten in der gewählten Eingabequelle konnte nicht bestimmt werden."
											, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
									} else if (fblstr.Length > 0)
										WähleFBListe(fbl);
									fbl.Vernichte ();
								}
							}
							vers.Vernichte ();
							Objektartfilter objfilter = null;
							abbruch = false;
							buttonStop.Enabled = true;
							if (vorschau) {
								if (oaliste == null)
									oaliste = new Objektartliste(null);
								oaliste.Fülle(ek);
								oaliste.ZeigeAn ();
							} else {
								Umgebung.Melde(-1, "Lade Datenbestand aus Datei "+datei+zipext, eMeldTyp.eDiagnose, eProtokollTyp.eUndRückmeldung);
								textBoxBestand.Text = "laden... " + ((filepart != null) ? filepart : "");
								Datenbestand b = ek.Lade(null, objfilter);
								ArrayList blist = new ArrayList ();
								blist.Add (b);
								if (MultiBestand) {
									if (blist != null) {
										if (bestandListe != null) {
											int bz = 0;
											foreach (Datenbestand bestand in blist) {
												Datenquelle datenquelle = new Datenquelle(bestand, filepart, basename);
												if (bestandFirst)
													bestandListe.Insert (bz, datenquelle);
												else
													bestandListe.Add (datenquelle);
												if (++bz == 1)
													Bestand = bestand;
											}
											if (bestand2 != null) {
												if (!Datenquelle.Contains(bestandListe, bestand2))
													bestandListe.Add(new Datenquelle(bestand2, ""));
												bestand2 = null;
											}
										} else {
											if (bestand2 != null) {
												blist.Add(bestand2);
												bestand2 = null;
											}
											BestandListe = blist;
										}
									} else {
										Bestand = bestand2;
									}
								}
								else {
									BestandListe = blist;
									if ((bestandListe != null) && bestandListe.Count > 1)
										MultiBestand = true;
								}
								PflegeBestandliste();
							}
						} else {
				            Fehlermeldung.Warnung("Das Format der Eingabedaten kann nicht ermittelt werden.");
						}
						
						// abbruch is still true here in interactive mode only when no converter
						// branch matched. In that case the current data set is cleared, unless
						// this is a preview.
						if (abbruch) {
							try {
								if (!vorschau && bestand1 != null) {
									this.Bestand = null;
								}
							} catch (Exception ex) {
								string s = ex.Message;
							}
						}
					} 
					catch (Ausnahme a) {
						MessageBoxShow("Es ist ein Fehler aufgetreten. Die Meldung lautet:\n" + a.GibMeldungstext()
							, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
					}
					finally {
						if (protokoll != null) {
							protokoll.Schliesse ();
							protokoll.Vernichte ();
						}
						if (eingabe != null)
							eingabe.Vernichte ();
						ZeigeWarteCursor(this, false);
						buttonStop.Enabled = false;
						cancel = null;
						textBoxStatus.BackColor = SystemColors.Control;
						textBoxStatus.Text = "";
						Umgebung.Registriere((Abbruchsignal)null);
			            if (!IstBatch && fortschritt != null) {
			            	fortschritt.Melde(0, eFortTyp.eEnde);
				            fortschritt = null;
				            Umgebung.Registriere((Fortschrittswaechter)null);
			            }
						if (kprot != null)
							kprot.Vernichte();
							
						bestand2 = bestand2temp;
						Umgebung.Melde(-1, "", eMeldTyp.eDiagnose, eProtokollTyp.eUndRückmeldung);
					}
				}
			}
		/// <summary>
		/// One WFSAnbindung dialog is kept across calls, and its flags are reset before each
		/// showing. A load only starts when the dialog was not cancelled and its output file
		/// exists, with wfs set so the XML branch is used.
		/// </summary>
		private void wFSToolStripMenuItem_Click(object sender, System.EventArgs e) {
			if (wfsEnabled) {
				try {
					if (wfs == null)
						wfs = new WFSAnbindung(this);
					wfs.Abgebrochen = false;
					wfs.Geschlossen = false;
					wfs.ShowDialog();
					if (wfs.Abgebrochen)
						return;
					string dateiname = wfs.Datei.GibPfadname();
					if (File.Exists(dateiname))
						LadeDatei(sender, e, false, dateiname, true, false, false);
				} finally {
				}
			}
			else
				Fehlermeldung.Information("Das Lesen von Daten aus einem WFS wird noch nicht angeboten.");
		}
		/// <summary>
		/// Each display toggle flips its menu check. If the navigator is open it is rebuilt so the
		/// new setting applies at once.
		/// </summary>
		private void Herkunft_Click(object sender, System.EventArgs e) {
			herkunftAnzeigenToolStripMenuItem.Checked = !herkunftAnzeigenToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		private void Implizit_Click(object sender, System.EventArgs e) {
			impliziteAttributeToolStripMenuItem.Checked = !impliziteAttributeToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		private void Umkehr_Click(object sender, System.EventArgs e) {
			inverseRelationenAnzeigenToolStripMenuItem.Checked = !inverseRelationenAnzeigenToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		private void Rekursiv_Click(object sender, System.EventArgs e) {
			relationenRekursivVerfolgenToolStripMenuItem.Checked = !relationenRekursivVerfolgenToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		private void leereRelationenImBaumZeigenToolStripMenuItem_Click(object sender, System.EventArgs e) {
			leereRelationenImBaumZeigenToolStripMenuItem.Checked = !leereRelationenImBaumZeigenToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		private void leereRelationenInListeZeigenToolStripMenuItem_Click(object sender, System.EventArgs e) {
			leereRelationenInListeZeigenToolStripMenuItem.Checked = !leereRelationenInListeZeigenToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		private void fehlerMarkierenToolStripMenuItem_Click(object sender, System.EventArgs e) {
			fehlerMarkierenToolStripMenuItem.Checked = !fehlerMarkierenToolStripMenuItem.Checked;
			if (Navigator.IstGeöffnet)
				Navigator.ErzeugeNeu();
		}
		public void ZeigeInfo_Click(object sender, System.EventArgs e) {
			NavigatorInfo navigatorInfo = new NavigatorInfo(this);
			navigatorInfo.ShowDialog();
		}
		/// <summary>
		/// With a log, its description gives the path to show, after Leere is called. Without a
		/// log, the xPruefLogDatei setting is used, falling back to test.log in the start folder if
		/// reading it throws.
		/// </summary>
		public void Protokoll_Click(object sender, System.EventArgs e) {
			string s;
			if (log != null) {
				log.Leere ();
				s = log.GibBeschreibung ();
			} else {
				string logdatei = "";
				string defaultdatei = Application.StartupPath + @"\test.log";
				string defaultfile2 = System.Environment.GetEnvironmentVariable("TEMP") + @"\test.log";
				try {
					logdatei = Umgebung.GibEinstellung<string>(eEinstellung.xPruefLogDatei);
				} catch(Exception ex) {
					string y = ex.Message;
					logdatei = defaultdatei;
				}
				s = logdatei;
				// For the profile editor, "pe_" goes before the file name and the separator before
				// it becomes "_". Example: "C:\logs\p.log" becomes "C:\logs_pe_p.log", and a bare
				// "p.log" becomes "pe_p.log".
				if (IstProfilEditor) {
					FileInfo finfo = new FileInfo(s);
					string dateiname = finfo.Name;
					int namePosition = s.LastIndexOf (dateiname);
					if (namePosition >= 0) {
						s = ((namePosition > 0) ? s.Substring (0, namePosition-1) + "_" : "") + "pe_" + s.Substring (namePosition);
					}
				}
			}

			ZeigeDateiAn(s, "Datei");
		}
		private void Web_Click(object sender, System.EventArgs e) {
			ZeigeDateiAn("www.okstra.de", "URL");
		}
		private void hilfeToolStripMenuItem_Click(object sender, System.EventArgs e) {
			Öffne_Hilfe(sender, e, "OKSTRAWerkzeug.htm");
		}
		/// <summary>
		/// The help folder comes from eDokuPfad with "/" turned into "\". If it is empty, the start
		/// folder is used, or its dok subfolder when the page is not found there. A leading "~\" is
		/// replaced by the start folder, for example "~\doku" becomes "C:\App\doku\". The folder
		/// always ends with "\" before the page name is added.
		/// </summary>
		public void Öffne_Hilfe(object sender, System.EventArgs e, string name) {
			string hilfedatei = Umgebung.GibEinstellung<string>(eEinstellung.eDokuPfad).Replace ("/", "\\");
			string dir = "";
			if (hilfedatei.Trim().Length == 0) {
				dir = Application.StartupPath;
				if (!dir.EndsWith(@"\"))
					dir += @"\";
				if (!File.Exists(dir+name))
					dir += @"\dok\";
			} else if (hilfedatei.StartsWith("~\\")) {
				dir = hilfedatei.Trim().Replace("~\\", Application.StartupPath.TrimEnd('\\') + @"\");
				if (!dir.EndsWith(@"\"))
					dir += @"\";
			} else {
				dir = hilfedatei;
				if (!dir.EndsWith(@"\"))
					dir += @"\";
			}
			ZeigeDateiAn(dir + name, "URL");
		}
	}
}
