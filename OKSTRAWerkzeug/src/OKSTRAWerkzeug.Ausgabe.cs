/*
 * Handles the export menu of the OKSTRA tool window, plus a few actions that load files or check
 * them. The format handlers reset the format check marks and set the mark for the clicked item.
 * They then call the seven-argument Entladen_Click, as the public Entlade_Bestand overloads and
 * Entlade_Profil also do. Entladen_Click picks the file filter from the sender, or for
 * ausgeben_Click from those check marks; it then asks for the target file, builds an XML, CTE or
 * SpatiaLite converter, configures it and unloads. During a run the fields cancel and fortschritt
 * hold the objects registered with Oklabi_NET.Umgebung, so Abbrechen_Click can stop the run;
 * finally blocks clear them again. Batch callers set batchProfil and batchProgress before the call
 * and reset them afterwards, while LadeOkstraDatei, ÖffneDatei_Click and
 * checkFileToolStripMenuItem_Click choose input files for LadeDatei or for a checksum comparison.
 */
using OKSTRAWerkzeug.Properties;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Oklabi_NET;


namespace OKSTRAWerkzeug
{
    public partial class OKSTRAWerkzeug : NavigatorForm
    {
        /// <summary>
        /// Handles the stop button for two separate states. While a run is active, cancel holds the
        /// registered CancelButton, and the user must confirm before cancel.Klick() signals it;
        /// Button2 makes No the default. With no run active, the click only sets abbruch or clears
        /// migrierend. If abbruch is false and migrierend is true while cancel is set, one click
        /// shows both confirmations.
        /// </summary>
        private void Abbrechen_Click(object sender, EventArgs e)
        {
            if (!abbruch)
            {
                if (cancel != null)
                {
                    DialogResult res = MessageBoxShow("Wollen Sie den laufenden Vorgang abbrechen?\nEs kann einen Moment dauern, bis die laufende Aktion beendet wird.", "Bitte bestätigen",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, DialogResult.No);
                    if (res == DialogResult.Yes)
                    {
                        cancel.Klick();
                        // The magenta status marks a pending stop. The finally blocks of
                        // Entladen_Click and checkFileToolStripMenuItem_Click reset the colour and
                        // text when the run ends.
                        textBoxStatus.BackColor = Color.Magenta;
                        textBoxStatus.Text = "stoppend...";
                    }
                }
                else
                    abbruch = true;
            }
            if (migrierend)
            {
                if (cancel != null)
                {
                    DialogResult res = MessageBoxShow("Wollen Sie die laufende Migration abbrechen?\nEs kann einen Moment dauern, bis die laufende Aktion beendet wird.", "Bitte bestätigen",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, DialogResult.No);
                    if (res == DialogResult.Yes)
                    {
                        cancel.Klick();
                        textBoxStatus.BackColor = Color.Magenta;
                        textBoxStatus.Text = "stoppend...";
                    }
                }
                else
                    migrierend = false;
            }
        }
        /// <summary>
        /// Clears every format check mark first, so at most one is set afterwards. Entladen_Click
        /// reads the plain XML, CTE and SQLite marks when ausgeben_Click repeats the last format.
        /// The sender itself is passed on, and Entladen_Click chooses the filter by comparing it
        /// with the menu items.
        /// </summary>
        private void xmlEntladen_Click(object sender, EventArgs e)
        {
            cTEFormatToolStripMenuItem.Checked = false;
            komprimierenCTEToolStripMenuItem.Checked = false;
            xMLFormatToolStripMenuItem.Checked = false;
            komprimierenXMLToolStripMenuItem.Checked = false;
            wFSFormatToolStripMenuItem.Checked = false;
            sQLiteUnload.Checked = false;
            // Only the three XML items get a mark. Any other sender leaves all marks cleared.
            if (object.Equals(sender, xMLFormatToolStripMenuItem))
                xMLFormatToolStripMenuItem.Checked = true;
            else if (object.Equals(sender, komprimierenXMLToolStripMenuItem))
                komprimierenXMLToolStripMenuItem.Checked = true;
            else if (object.Equals(sender, wFSFormatToolStripMenuItem))
                wFSFormatToolStripMenuItem.Checked= true;
            // Exports bestand1 with no profile, the form's progress bar and no preset file name,
            // so the user is asked for the target file.
            Entladen_Click(sender, e, bestand1, null, progressBar1, null);
        }
        /// <summary>
        /// Same pattern as xmlEntladen_Click, applied to the two CTE items.
        /// </summary>
        private void cteEntladen_Click(object sender, EventArgs e)
        {
            cTEFormatToolStripMenuItem.Checked = false;
            komprimierenCTEToolStripMenuItem.Checked = false;
            xMLFormatToolStripMenuItem.Checked = false;
            komprimierenXMLToolStripMenuItem.Checked = false;
            wFSFormatToolStripMenuItem.Checked = false;
            sQLiteUnload.Checked = false;
            if (object.Equals(sender, cTEFormatToolStripMenuItem))
                cTEFormatToolStripMenuItem.Checked = true;
            else if (object.Equals(sender, komprimierenCTEToolStripMenuItem))
                komprimierenCTEToolStripMenuItem.Checked = true;
            Entladen_Click(sender, e, bestand1, null, progressBar1, null);
        }

        /// <summary>
        /// "Daten ausgeben..." selbst gibt im zuletzt gewählten Format aus (die Haken der Einträge).
        /// </summary>
        private void ausgeben_Click(object sender, EventArgs e)
        {
            Entladen_Click(sender, e, bestand1, null, progressBar1, null);
        }

        /// <summary>
        /// Clears the XML, CTE and SQLite marks but leaves the WFS mark as it is. It sets
        /// sQLiteUnload only for the three SpatiaLite items. These senders match none of the XML or
        /// CTE items, so Entladen_Click reaches its SQLite filter only through
        /// sQLiteUnload.Checked; unloadSpatiaLiteDBMitProtokoll also turns on the SQL protocol.
        /// </summary>
        private void spatialiteEntladen_click(object sender, EventArgs e)
        {
            cTEFormatToolStripMenuItem.Checked = false;
            komprimierenCTEToolStripMenuItem.Checked = false;
            xMLFormatToolStripMenuItem.Checked = false;
            komprimierenXMLToolStripMenuItem.Checked = false;
            sQLiteUnload.Checked = false;
            if (object.Equals(sender, sQLiteUnload) || object.Equals(sender, unloadSpatiaLiteDB) || object.Equals(sender, unloadSpatiaLiteDBMitProtokoll))
                sQLiteUnload.Checked = true;
            Entladen_Click(sender, e, bestand1, null, progressBar1, null);
        }

        /// <summary>
        /// The flags only pick the menu item Entladen_Click dispatches on: SQLite wins over XML,
        /// XML over CTE. Compression follows Komprimiere, i.e. the check mark of the compressing
        /// item, which is set for the call like the SQLite one.
        /// </summary>
        public void Entlade_Bestand(Datenbestand export, bool bXML, bool bSqlite, bool bKomp, string file, int dimension, Fortschrittswaechter fortschr, Profil profil)
        {
            // sentFrom is passed to Entladen_Click as the sender, and the format there is decided
            // by comparing it with the menu items.
            ToolStripMenuItem sentFrom;
            if (bSqlite)
            {
                sentFrom = unloadSpatiaLiteDB;
                // unloadSpatiaLiteDB matches no XML or CTE item, so Entladen_Click reaches the
                // SQLite filter only when this mark is set.
                sQLiteUnload.Checked = true;
            } 
            else if (bXML)
            {
                sentFrom = bKomp ? komprimierenXMLToolStripMenuItem : xMLFormatToolStripMenuItem;
            }
            else
            {
                sentFrom = bKomp ? komprimierenCTEToolStripMenuItem : cTEFormatToolStripMenuItem;
            }
            // Example: bXML true and bKomp true select komprimierenXMLToolStripMenuItem. It is
            // checked here and unchecked again in the finally block.
            if (bKomp && !bSqlite)
                sentFrom.Checked = true;
            // The batch fields hold their values only for this call. The finally block resets them
            // even if the unload throws.
            batchProgress = fortschr;
            batchProfil = profil;
            try
            {
                // file becomes exportFileName, so no dialog appears. The converter receives
                // dimension unless it is -1.
                Entladen_Click(sentFrom, new EventArgs(), export, null, progressBar1, file, dimension);
            }
            finally
            {
                batchProgress = null;
                batchProfil = null;
                // Clears the mark this method set, so it is unchecked afterwards whatever its
                // earlier state was.
                if (bSqlite)
                    sQLiteUnload.Checked = false;
                else if (bKomp)
                    sentFrom.Checked = false;
            }
        }
        /// <summary>
        /// Exports a data set as plain XML through the sender xMLFormatToolStripMenuItem; the
        /// sender argument of this method is not passed on. If the navigator main window is open, a
        /// topmost window only loses TopMost and any other window is minimized. The finally block
        /// restores TopMost or the former WindowState, but only when the window was open at the
        /// start.
        /// </summary>
        public void Entlade_Bestand(object sender, EventArgs e, Datenbestand export, System.Windows.Forms.ProgressBar fortschr)
        {
            Navigator naviWindow = Navigator.GibNavigator;
            FormWindowState formerState = naviWindow.WindowState;
            Boolean formerTopMost = naviWindow.TopMost;
            Boolean bWasOpen = false;
            try
            {
                // bWasOpen starts false and is read inside try. If IstGeöffnet throws, the finally
                // block therefore changes nothing about the window.
                bWasOpen = Navigator.IstGeöffnet;
                if (bWasOpen)
                { // Hauptfenster minimieren
                    if (formerTopMost)
                        naviWindow.TopMost = false;
                    else
                        naviWindow.WindowState = FormWindowState.Minimized;
                }
                Entladen_Click(xMLFormatToolStripMenuItem, e, export, null, fortschr, null);
            }
            finally
            {
                if (bWasOpen)
                { // Hauptfenster wieder herstellen
                    if (formerTopMost)
                        naviWindow.TopMost = true;
                    else
                        naviWindow.WindowState = formerState;
                }
            }
        }

        /// <summary>
        /// Exports only the selected profile, with daten null. Unless the sender is an XML or CTE
        /// item, Entladen_Click takes the SQLite filter because profil is non-null, and it writes
        /// the profile tables through SchreibeTabellen.
        /// </summary>
        private void Entlade_Profil(object sender, EventArgs e)
        {
            Profil actProf = GewähltesProfil;
            if (actProf != null)
            {
                Entladen_Click(sender, e, null, actProf, progressBar1, null);
            }
            else
            {
                Fehlermeldung.Information("Es ist kein Profil ausgewählt!");
            }
        }
        private void Entladen_Click(object sender, EventArgs e, Datenbestand daten, Profil profil, System.Windows.Forms.ProgressBar fortschr, string exportFileName)
        {
            // -1 means no dimension is given; Entladen_Click calls SetzeDimension only for other
            // values.
            Entladen_Click(sender, e, daten, profil, fortschr, exportFileName, -1);
        }
        /// <summary>
        /// Central unload routine. It picks a filter by sender or check mark and proposes a name
        /// derived from datei. It gets the target file, creates the matching converter and, for
        /// SpatiaLite, an optional SQL protocol. It then sets sorting, profile, metadata, progress
        /// and cancel before unloading. The outer finally cleans up export, konkordanz and entlader
        /// and restores basename.
        /// </summary>
        private void Entladen_Click(object sender, EventArgs e, Datenbestand daten, Profil profil, System.Windows.Forms.ProgressBar fortschr, string exportFileName, int dimension)
        {
            DateiAusgabe export = null;
            DateiAusgabe konkordanz = null;
            AusgabeKonverter entlader = null;
            bool createSQLziel = false;
            // Saved so the outer finally can restore basename, which the SQL protocol branch fills
            // when it was empty.
            string nameText = basename;
            // Holding Ctrl+Shift during the click turns on the SQL protocol for any sender, and
            // the two MitProtokoll items always turn it on. It only takes effect in the SQLite
            // branch outside batch runs.
            bool bCreateSQLProtokoll = (Control.ModifierKeys == (Keys.Shift | Keys.Control))
                || object.Equals(sender, unloadSpatiaLiteDBMitProtokoll)
                || object.Equals(sender, tabellenFürProfilAnlegenMitProtokoll);
            try
            {
                // At least one of daten and profil is required. When both are given, the data is
                // unloaded and the profile is not written as tables.
                if (daten == null && profil == null)
                {
                    Fehlermeldung.Information("Es ist kein Datenbestand zum Entladen vorhanden!");
                    return;
                }
                // filter also selects the format: the branch further down tests it for "xml",
                // "cte" or "sqlite", so the order of these checks decides the output. compressext
                // becomes ".gz" only for the compressing items or for ausgeben with Komprimiere.
                string filter = "";
                string compressext = "";
                if (object.Equals(sender, xMLFormatToolStripMenuItem) || object.Equals(sender, wFSFormatToolStripMenuItem))
                    filter = "XML-Dateien (*.xml)|*.xml";
                else if (object.Equals(sender, komprimierenXMLToolStripMenuItem))
                {
                    filter = "XML-Dateien (*.xml)|*.xml|XML.GZ-Dateien (*.xml.gz)|*.xml.gz";
                    compressext = ".gz";
                }
                else if (object.Equals(sender, cTEFormatToolStripMenuItem))
                    filter = "CTE-Dateien (*.cte)|*.cte";
                else if (object.Equals(sender, komprimierenCTEToolStripMenuItem))
                {
                    filter = "CTE-Dateien (*.cte)|*.cte|CTE.GZ-Dateien (*.cte.gz)|*.cte.gz";
                    compressext = ".gz";
                }
                else if (profil != null || sQLiteUnload.Checked)
                    filter = "SQLite-Dateien (*.db;*.sqlite)|*.db;*.sqlite|SQLite-Dateien (*.db)|*.db|SQLite-Dateien (*.sqlite)|*.sqlite";
                else if (object.Equals(sender, ausgebenToolStripMenuItem))
                {
                    if (xMLFormatToolStripMenuItem.Checked)
                    {
                        filter = "XML-Dateien (*.xml)|*.xml";
                        if (Komprimiere)
                        {
                            filter += "|XML.GZ-Dateien (*.xml.gz)|*.xml.gz";
                            compressext = ".gz";
                        }
                    }
                    else if (cTEFormatToolStripMenuItem.Checked)
                    {
                        filter = "CTE-Dateien (*.cte)|*.cte";
                        if (Komprimiere)
                        {
                            filter += "|CTE.GZ-Dateien (*.cte.gz)|*.cte.gz";
                            compressext = ".gz";
                        }
                    }
                    else if (sQLiteUnload.Checked)
                    {
                        filter = "SQLite-Dateien (*.db;*.sqlite)|*.db;*.sqlite|SQLite-Dateien (*.db)|*.db|SQLite-Dateien (*.sqlite)|*.sqlite";
                    }
                }
                // This happens, for example, when ausgeben_Click runs with none of the plain XML,
                // CTE or SQLite marks set.
                if (filter.Length == 0)
                {
                    Fehlermeldung.Information("Das Ausgabeformat kann nicht interpretiert werden, es findet kein Export statt.");
                    return;
                }
                // Strips the known extensions from datei to propose a base name. Each Substring
                // cuts datei to the current length of preName, which always has a prefix length of
                // datei. Example: datei "Netz.XML.GZ" gives "Netz.XML" after the .gz step and
                // "Netz" after the .xml step.
                string preName = datei.ToLower(); // Variable ohne unterschiedliche Groß-/Kleinschreibung
                if (preName.EndsWith(".gz"))
                    preName = datei.Substring(0, preName.Length - 3);
                if (preName.ToLower().EndsWith(".xml") || preName.ToLower().EndsWith(".cte"))
                    preName = datei.Substring(0, preName.Length - 4);
                if (preName.EndsWith(".db"))
                    preName = datei.Substring(0, preName.Length - 3);
                if (preName.EndsWith(".sqlite"))
                    preName = datei.Substring(0, preName.Length - 7);
                // A preset exportFileName skips the dialog. Otherwise WähleDateiAus is called with
                // the filter and the proposed name.
                string preFileName = exportFileName != null ? exportFileName : WähleDateiAus(" (OKSTRA-Datei)", filter, preName, true);
                if (preFileName == null || preFileName.Length == 0)
                {
                    Fehlermeldung.Information("Keine Datei ausgewählt, es findet kein Export statt.");
                    return;
                }
                // A trailing .gz is removed here and added back below only when Komprimiere is
                // set. Choosing a .gz name alone therefore does not enable compression.
                if (preFileName.ToLower().EndsWith(".gz"))
                    preFileName = preFileName.Substring(0, preFileName.Length - 3);
                if (filter.ToLower().IndexOf("xml") >= 0)
                {
                    // The version check only shows a message; the export continues afterwards.
                    if (daten.GibVersion().IstKleiner(Oklabi_NET.Version.Erzeuge(1,7,0)))
                    {
                        Fehlermeldung.Information("Das Ausgabeformat XML wird erst ab OKSTRA-Version 1.007 unterstützt.");
                    }
                    // Switches a CTE extension to XML, so "Netz.cte" becomes "Netz.xml". With
                    // compression, a missing .xml is appended, so the file ends in .xml.gz.
                    if (preFileName.ToLower().EndsWith(".cte"))
                    {
                        preFileName = preFileName.Substring(0, preFileName.Length - 4) + ".xml";
                    }
                    else
                        if (Komprimiere && !preFileName.ToLower().EndsWith(".xml"))
                            preFileName += ".xml";
                    // Prüfe ob Datei vorhanden, für IstBatch immer überschreiben
                    if (!IstBatch && System.IO.File.Exists(preFileName + (Komprimiere ? ".gz" : "")) && MessageBoxShow("Wollen Sie die Datei überschreiben?", "Datei existiert",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
                    {
                        // Declining the overwrite leaves before any file is created. The outer
                        // finally still runs with export, konkordanz and entlader all null.
                        return;
                    }
                    // ".gz" is appended only after the overwrite prompt, which already tests the
                    // name as it will be written.
                    if (Komprimiere && !preFileName.ToLower().EndsWith(".gz"))
                        preFileName += ".gz";
                    // The XML converter writes into this DateiAusgabe, and the outer finally
                    // destroys it.
                    export = DateiAusgabe.Erzeuge(preFileName);
                    entlader = XMLAusgabeKonverter.Erzeuge(export);
                    // WFS shares the plain XML filter; only the WFS menu item switches the XML
                    // converter to WFS output.
                    if (object.Equals(sender, wFSFormatToolStripMenuItem))
                    {
                        (entlader as XMLAusgabeKonverter).EntladeWFSFormat(true);
                    }
                }
                else if (filter.ToLower().IndexOf("cte") >= 0)
                {
                    // Mirrors the XML case: "Netz.xml" becomes "Netz.cte", and with compression a
                    // missing .cte is appended.
                    if (preFileName.ToLower().EndsWith(".xml"))
                    {
                        preFileName = preFileName.Substring(0, preFileName.Length - 4) + ".cte";
                    }
                    else
                        if (Komprimiere && !preFileName.ToLower().EndsWith(".cte"))
                            preFileName += ".cte";
                    // Prüfe ob Datei vorhanden, für IstBatch immer überschreiben
                    if (!IstBatch && System.IO.File.Exists(preFileName + compressext) && MessageBoxShow("Wollen Sie die Datei überschreiben?", "Datei existiert",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
                    {
                        // The existence test here adds compressext, which is ".gz" only when the
                        // sender or the ausgeben path chose compression.
                        return;
                    }
                    if (Komprimiere && !preFileName.ToLower().EndsWith(".gz"))
                        preFileName += ".gz";
                    export = DateiAusgabe.Erzeuge(preFileName);
                    entlader = CTEAusgabeKonverter.Erzeuge(export);
                }
                else if (filter.ToLower().IndexOf("sqlite") >= 0)
                {
                    // Prüfe DB-Datei, für IstBatch immer überschreiben
                    if (!IstBatch && System.IO.File.Exists(preFileName + compressext) && MessageBoxShow("Wollen Sie die Datei überschreiben?", "Datei existiert",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
                    {
                        // The SQLite branches never set compressext, so this test checks
                        // preFileName itself.
                        return;
                    }
                    createSQLziel = true;
                    // The SpatiaLite converter takes the file name directly. export is reused
                    // below only for the optional SQL protocol.
                    entlader = SpatialiteAusgabeKonverter.Erzeuge(preFileName);
                    if (!IstBatch && bCreateSQLProtokoll) // das soll bei Batchstart aus dem Navigator nicht möglich sein
                    {
                        // directory becomes "sqlite" only when basename is empty and the file has
                        // neither .db nor .sqlite; that value then names the protocol file.
                        // Example: with an empty basename, "netz.db" gives basename "netz" and the
                        // protocol "netz-write.sql".
                        string directory = "";
                        if (basename == null || basename.Length == 0)
                        {
                            if (preFileName.ToLower().EndsWith(".db"))
                                basename = preFileName.Substring(0, preFileName.Length - 3);
                            else if (preFileName.ToLower().EndsWith(".sqlite"))
                                basename = preFileName.Substring(0, preFileName.Length - 7);
                            else
                                directory = "sqlite"; // Im eigenen Verzeichnis ist unerheblich welchen Namens
                        }
                        // 'basename' kann links bereits ein Verzeichnis enthalten
                        string logName = (basename != null && basename.Length > 0 ? basename : directory) + "-write.sql";
                        // The protocol is opened here, not by the converter. That is why the outer
                        // finally calls Schliesse on export only when createSQLziel is set.
                        try
                        {
                            export = DateiAusgabe.Erzeuge(logName);
                            export.Oeffne();
                            Oklabi_NET.Umgebung.Melde(-1, "Schreibe SQL-Protokoll: " + logName, eMeldTyp.XTERN, eProtokollTyp.AUS);
                        }
                        catch (Exception f)
                        {
                            string msg = f.Message;
                            // If the first location fails and a log file exists, the protocol is
                            // retried in the log file's directory, named from directory plus
                            // "-write.sql". When directory is empty, that name is just
                            // "-write.sql".
                            if (log != null)
                            {
                                Oklabi_NET.Umgebung.Melde(-1, "Kann SQL-Protokoll nicht nutzen: " + logName + " " + msg, eMeldTyp.XTERN, eProtokollTyp.AUS);
                                string fileDesc = log.GibBeschreibung();
                                System.IO.FileInfo f_info = new System.IO.FileInfo(fileDesc);
                                logName = f_info.DirectoryName + "\\" + directory + "-write.sql";
                                try
                                {
                                    export = DateiAusgabe.Erzeuge(logName);
                                    export.Oeffne();
                                    Oklabi_NET.Umgebung.Melde(-1, "Schreibe SQL-Protokoll: " + logName, eMeldTyp.XTERN, eProtokollTyp.AUS);
                                }
                                catch (Exception g)
                                {
                                    msg = g.Message;
                                    // export is set to null so no protocol is attached and the
                                    // outer finally has nothing to close; the else branch below
                                    // does the same.
                                    export = null;
                                    Oklabi_NET.Umgebung.Melde(-1, "SQL-Protokoll nicht möglich: " + logName + " " + msg, eMeldTyp.XTERN, eProtokollTyp.AUS);
                                }
                            }
                            else
                            {
                                    export = null;
                                    Oklabi_NET.Umgebung.Melde(-1, "SQL-Protokoll nicht möglich: " + logName + " " + msg, eMeldTyp.XTERN, eProtokollTyp.AUS);
                            }
                        }
                        // Only a protocol that opened successfully is handed to the SQL converter.
                        if (export != null)
                            (entlader as SQLAusgabeKonverter).SetzeProtokoll(export);
                    }
                    else
                        export = null;
                }
                if (entlader != null)
                {
                    // The data set's own profile is saved so the inner finally can restore it. The
                    // choices below replace it only for this unload.
                    Profil datenProf = daten != null ? daten.GibProfil() : null;
                    // Normiere selects normalized sorting and may add a concordance. Otherwise
                    // GmlIdSortierung decides first, then Chronologisch, and with neither set the
                    // output is unsorted.
                    if (Normiere)
                    {
                        
                        if (MessageBoxShow("Wollen Sie eine Konkordanz erstellen?", "Konkordanz anlegen",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.Yes)
                        {
                            // The concordance name drops .gz, so "Netz.xml.gz" gives
                            // "Netz.xml.konkordanz". An existing file is deleted only after the
                            // user answers Yes.
                            string konkname = (preFileName.ToLower().EndsWith(".gz") ? preFileName.Substring(0, preFileName.Length - 3) : preFileName) + ".konkordanz";
                            if (System.IO.File.Exists(konkname)
                                && MessageBoxShow("Wollen Sie die vorhandene Konkordanz\n" + konkname + "\nüberschreiben?", "Datei existiert",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.Yes)
                            {
                                System.IO.File.Delete(konkname);
                            }
                            konkordanz = DateiAusgabe.Erzeuge(konkname);
                            konkordanz.Oeffne();
                            entlader.SetzeKonkordanz(konkordanz, ";", "\"", "#");
                        }
                        entlader.SetzeSortierung(eSort.NORMIERUNG);
                    }
                    else if (GmlIdSortierung)
                        entlader.SetzeSortierung(eSort.ERZSORTIERUNG_GMLID);
                    else if (Chronologisch)
                        entlader.SetzeSortierung(eSort.ERZSORTIERUNG_CHRONOLOGISCH);
                    else
                        entlader.SetzeSortierung(eSort.OHNE_SORTIERUNG);
                    // For profiles, the first matching branch wins. A profile-only SQLite export
                    // keeps the profile for the tables, and a batch run uses BatchProfil. The menu
                    // option applies the selected profile; otherwise the data set's profile is
                    // removed and profile detection is turned off.
                    if (createSQLziel && profil != null)
                    {
                        // Benutze Profil in Tabellen
                    }
                    else if (IstBatch && BatchProfil != null)
                    {
                        daten.SetzeProfil(BatchProfil);
                        // Profile detection is turned on only if the data set actually holds a
                        // profile after the assignment.
                        if (daten.GibProfil() != null)
                            entlader.SetzeProfilerkennung(true);
                    }
                    else if (profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked)
                    {
                        Profil p = GewähltesProfil;
                        if (p != null)
                            daten.SetzeProfil(p);
                        if (daten.GibProfil() != null)
                            entlader.SetzeProfilerkennung(true);
                    }
                    else if (daten != null)
                    {
                        daten.SetzeProfil(null);
                        entlader.SetzeProfilerkennung(false);
                    }
                    // A selected Fachbedeutungsliste is attached to the data. For SQLite its
                    // version also goes to the converter further down.
                    Fachbedeutungsliste fbl = GewählteFBListe;
                    if (fbl != null && daten != null)
                        daten.SetzeFbl(fbl);
                    // The generator metadata distinguishes script runs from interactive runs.
                    entlader.SetzeMetadaten(Oklabi_NET.eMetadaten.GENERATOR, IstBatch ? "OKSTRA-Skript" : "OKSTRA-Werkzeug");
                    // Interactively, a new ProgressBar wraps the form's bar and label and is kept
                    // in fortschritt; in batch runs the caller's BatchFortschritt is used instead.
                    // Either one is registered with Umgebung and, for SQLite, also given directly
                    // to the SQL converter.
                    if (!IstBatch)
                    {
                        fortschritt = new Oklabi_NET.ProgressBar(fortschr, labelProgress);
                        Oklabi_NET.Umgebung.Registriere(fortschritt);
                        if (createSQLziel) // auch der SQL-Ausgabekonverter bekommt den Fortschrittswächter
                            (entlader as SQLAusgabeKonverter).SetzeFortschrittswaechter(fortschritt);
                    }
                    else if (BatchFortschritt != null)
                    {
                        Oklabi_NET.Umgebung.Registriere(BatchFortschritt);
                        if (createSQLziel) // auch der SQL-Ausgabekonverter bekommt den Fortschrittswächter
                            (entlader as SQLAusgabeKonverter).SetzeFortschrittswaechter(BatchFortschritt);
                    }
                    // From here the stop button is active. Abbrechen_Click calls Klick() on
                    // cancel, which is registered with Umgebung and, for SQLite, also given to the
                    // converter.
                    buttonStop.Enabled = true;
                    cancel = new CancelButton(buttonStop);
                    Oklabi_NET.Umgebung.Registriere(cancel);
                    // Only the compression call belongs to the else; the try block below runs for
                    // every format.
                    if (createSQLziel)
                    {
                        if (fbl != null)
                            entlader.SetzeFblVersion(fbl.GibFblVersion());
                        (entlader as SQLAusgabeKonverter).SetzeAbbruchsignal(cancel);
                    }
                    else
                        if (Komprimiere)
                            entlader.Komprimiere(true);

                        try
                        {
                            NavigatorForm.ZeigeWarteCursor(this, true);
                            // -1 skips SetzeDimension.
                            if (dimension != -1)
                                entlader.SetzeDimension(dimension);
                            // Data takes precedence. The profile tables are written only for a
                            // SpatiaLite target without data.
                            if (daten != null)
                                entlader.Entlade(daten);
                            else if (createSQLziel && profil != null)
                                ((entlader as SpatialiteAusgabeKonverter) as SQLAusgabeKonverter).SchreibeTabellen(profil);
                            // entlader is set to null after Vernichte so the outer finally does
                            // not destroy it again. If an exception occurs, it stays set and is
                            // destroyed there.
                            entlader.Vernichte();
                            entlader = null;
                        }
                        finally
                        {
                            // This inner finally runs before the outer catch, so profile, cursor,
                            // stop button, status and registrations are reset even when the unload
                            // fails.
                            if (daten != null)
                                daten.SetzeProfil(datenProf);
                            NavigatorForm.ZeigeWarteCursor(this, false);
                            buttonStop.Enabled = false;
                            textBoxStatus.BackColor = SystemColors.Control;
                            textBoxStatus.Text = "";
                            cancel = null;
                            // Replaces the registered abort signal with null once the run ends,
                            // the same way the progress registration is cleared below.
                            Oklabi_NET.Umgebung.Registriere((Abbruchsignal)null);
                            if (!IstBatch)
                            {
                                if (fortschritt != null)
                                {
                                    // Reports 0 for PHASEZ to the progress object before it is
                                    // dropped; the batch branch sends the same report to
                                    // BatchFortschritt.
                                    fortschritt.Melde(0, eFortTyp.PHASEZ);
                                    fortschritt = null;
                                    Oklabi_NET.Umgebung.Registriere((Fortschrittswaechter)null);
                                }
                            }
                            else
                            {
                                if (BatchFortschritt != null)
                                    BatchFortschritt.Melde(0, eFortTyp.PHASEZ);
                            }
                        }
                    
                }
                else
                {
                    Fehlermeldung.Information("Das Ausgabeformat kann nicht interpretiert werden.");
                }
            }
            catch (Exception err)
            {
                // Exceptions of type Ausnahme supply their own message text through
                // GibMeldungstext; any other exception shows its Message.
                string msg = NavigatorObjekt.PrüfeTyp(err, typeof(Oklabi_NET.Ausnahme)) ? (err as Oklabi_NET.Ausnahme).GibMeldungstext() : err.Message;
                Fehlermeldung.Warnung("Fehler beim Entladen eines Datenbestandes: " + msg);
            }
            finally
            {
                // The SQL protocol is the only output opened in this method, so only it is closed
                // before Vernichte; XML and CTE outputs are just destroyed.
                if (export != null)
                {
                    if (createSQLziel)
                        export.Schliesse();
                    export.Vernichte();
                }
                if (konkordanz != null)
                    konkordanz.Vernichte();
                if (entlader != null) 
                    entlader.Vernichte();
                // The ENDE message is sent on every path, including the early returns above.
                Oklabi_NET.Umgebung.Melde(-1, "", eMeldTyp.XTERN, eProtokollTyp.ENDE);
                // Restores basename, which the SQL protocol branch may have filled from the target
                // file name.
                basename = nameText;
            }
        }

        /// <summary>
        /// Starts the profile editor from the application's directory if its executable exists.
        /// Otherwise, and whenever IstProfilEditor is set, the click does nothing.
        /// </summary>
        private void openProfilEditor_Click(object sender, EventArgs e)
        {
            if (!IstProfilEditor)
            {
                string exeName = Application.StartupPath;
                if (!exeName.EndsWith("\\"))
                    exeName += "\\";
                exeName += "OKSTRA-Profileditor.exe";
                if (System.IO.File.Exists(exeName))
                    ZeigeDateiAn(exeName, "Profileditor");
            }
        }
        /// <summary>
        /// Menu items that need OKSTRA support are hidden while kannOKSTRA is false.
        /// </summary>
        private void ansicht_DropDownOpening(object sender, EventArgs e)
        {
            fachbedeutungenToolStripMenuItem.Visible = kannOKSTRA;
            fBAusDateiToolStripMenuItem.Visible = kannOKSTRA;
        }
        /// <summary>
        /// The same rule applies to the WFS loading item.
        /// </summary>
        private void laden_DropDownOpening(object sender, EventArgs e)
        {
            wFSToolStripMenuItem.Visible = kannOKSTRA;
        }
        /// <summary>
        /// The CTE items are shown only when kannCTE is true and one of two conditions holds.
        /// Either the loaded data set is OKSTRA with a main version below 2, or the settings leave
        /// CTE unsuppressed and have profile checking on.
        /// </summary>
        private void entladen_DropDownOpening(object sender, EventArgs e)
        {
            if (kannCTE)
            {
                if (((bestand1 != null
                    && bestand1.GibVersion().GibFachdatenmodell().GibName() == "OKSTRA" && bestand1.GibVersion().GibHauptversion() < 2))
                    || (!Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.SUPPRESS_CTE) && Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.PROFIL_PRUEFEN)))
                {   // fehlerbehaftete Profile sind bei der Erstellung des Datenbestandes abgebrochen worden und bei CTE nicht eindeutig dekodierbar.
                    // Unvollständige Profile können sowohl im CTE- als auch im XML-Format entladen werden. Auch die Profileditor-Anzeige ist damit ermöglicht.
                    cTEFormatToolStripMenuItem.Visible = true;
                    komprimierenCTEToolStripMenuItem.Visible = true;
                }
                else
                {
                    cTEFormatToolStripMenuItem.Visible = false;
                    komprimierenCTEToolStripMenuItem.Visible = false;
                }
            }
            else
            {
                cTEFormatToolStripMenuItem.Visible = false;
                komprimierenCTEToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Loads without preferring SQLite; the file type is judged from the extension.
        /// </summary>
        public void LadeOkstraDatei(object sender, Fortschrittswaechter fortschr, Profil profil)
        {
            LadeOkstraDatei(sender, false, fortschr, profil);
        }
        /// <summary>
        /// In batch runs a string sender is itself the file name. bSource is set for .db or .sqlite
        /// files, or always when bSqlite is true. Any other sender, and every interactive call,
        /// opens a dialog that also lists SQLite files, and bSource then follows the extension.
        /// </summary>
        public void LadeOkstraDatei(object sender, bool bSqlite, Fortschrittswaechter fortschr, Profil profil)
        {
            string fileName = null;
            bool bSource = false;
            // In batch runs sender must not be null, because its type is read here.
            if (IstBatch && sender.GetType().Equals(typeof(string)))
            {
                try
                {
                    fileName = (string)sender;
                    if (!bSqlite)
                    {
                        if (fileName.ToLower().EndsWith(".db") || fileName.ToLower().EndsWith(".sqlite"))
                            bSource = true;
                    }
                    else
                        bSource = true;
                }
                catch (Exception err)
                {
                    string msg = err.Message;
                }
            }
            else
            {
                string filter = "OKSTRA-Dateien (*.xml;*.cte)|*.xml;*.cte|XML-Dateien (*.xml;*.xml.gz)|*.xml;*.xml.gz|CTE-Dateien (*.cte;*.cte.gz)|*.cte;*.cte.gz|SQLite-Dateien (*.db;*.sqlite)|*.db;*.sqlite";
                fileName = WähleDateiAus(" (OKSTRA-Daten)", filter, "", false);
            }
            if (fileName == null || fileName.Length == 0)
            {
                Fehlermeldung.Information("Keine Datei ausgewählt, Abbruch der Aktion.");
                return;
            }
            if (!IstBatch)
                if (fileName.ToLower().EndsWith(".db") || fileName.ToLower().EndsWith(".sqlite"))
                    bSource = true;
            try
            {
                // Batch runs clear Bestand before loading and pass profile and progress through
                // the batch fields. The finally block resets those fields even if LadeDatei
                // throws.
                if (IstBatch)
                {
                    batchProfil = profil;
                    batchProgress = fortschr;
                    Bestand = null;
                }
                LadeDatei(sender, new EventArgs(), false, fileName, false, bSource, false);
            }
            finally
            {
                if (IstBatch)
                {
                    batchProfil = null;
                    batchProgress = null;
                }
            }
        }
        /// <summary>
        /// Compares the checksum an XML or CTE file (optionally gzipped) contains with the one
        /// computed for it, without loading the data. Interactive runs report the result in a
        /// message box and always in the protocol; batch runs write only the protocol entry.
        /// </summary>
        private void checkFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string filter = "OKSTRA-Dateien (*.xml;*.cte)|*.xml;*.cte|XML-Dateien (*.xml)|*.xml|XML.GZ-Dateien (*.xml.gz)|*.xml.gz|CTE-Dateien (*.cte)|*.cte|CTE.GZ-Dateien (*.cte.gz)|*.cte.gz";
            string fileName = WähleDateiAus(filter);
            if (fileName == null || fileName.Length == 0)
            {
                Fehlermeldung.Information("Keine Datei ausgewählt, Abbruch der Aktion.");
                return;
            }
            DateiEingabe inp = null;
            try
            {
                try
                {
                    NavigatorForm.ZeigeWarteCursor(this, true);
                    inp = DateiEingabe.Erzeuge(fileName);
                    string expectedSum = "";
                    string foundSum = "";

                    // Interactively, the check gets its own progress object and stop button,
                    // registered like an unload, so Abbrechen_Click can interrupt it.
                    if (!IstBatch)
                    {
                        fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
                        Oklabi_NET.Umgebung.Registriere(fortschritt);
                        buttonStop.Enabled = true;
                        cancel = new CancelButton(buttonStop);
                        Oklabi_NET.Umgebung.Registriere(cancel);
                    }
                    Oklabi_NET.Umgebung.Melde(-1, "Bestimme Prüfsumme für Datei " + fileName, eMeldTyp.XTERN, eProtokollTyp.AUS);
                    // The result tells whether the checksum matched; expectedSum and foundSum
                    // receive the two values.
                    bool prüfsummeStimmt = inp.VergleichePruefsumme(ref expectedSum, ref foundSum);
                    // The cancel request is tested first, so an interrupted computation is
                    // reported as an abort rather than as a mismatch.
                    if (cancel != null && cancel.Empfange())
                    {
                        if (!IstBatch)
                            MessageBoxShow("Abbruch der Prüfsummenbildung durch den Benutzer.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                    }
                    else
                    if (!prüfsummeStimmt)
                    {
                        // An empty expectedSum means the file carried no recognizable checksum.
                        string warnung = "Der Vergleich der Prüfsumme ist fehlgeschlagen.\n  Datei enthält: " +
                            (expectedSum.Length > 0 ? expectedSum : "<keine Prüfsumme erkannt>") + "\n  Prüfsumme ist: " + foundSum;
                        if (!IstBatch)
                            MessageBoxShow(warnung, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                        Oklabi_NET.Umgebung.Melde(-1, warnung, eMeldTyp.WARNUNG, eProtokollTyp.AUS);
                    }
                    else
                    {
                        string msg = "Der Prüfsummenvergleich war erfolgreich.\n  Prüfsumme ist: " + foundSum;
                        if (!IstBatch)
                            MessageBoxShow(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                        Oklabi_NET.Umgebung.Melde(-1, msg, eMeldTyp.XTERN, eProtokollTyp.AUS);
                    }
                }
                catch (Oklabi_NET.Ausnahme err)
                {
                    // Only Ausnahme is caught here; other exceptions leave the method after the
                    // finally block has cleaned up.
                    string warnung = "Fehler beim Prüfsummenvergleich. Meldung:\n" + Oklabi_NET.Ausnahme.GibAusnahmeText(err);
                    if (!IstBatch)
                        MessageBoxShow(warnung, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
                    Oklabi_NET.Umgebung.Melde(-1, warnung, eMeldTyp.WARNUNG, eProtokollTyp.AUS);
                }
            }
            finally
            {
                // Undoes what the interactive branch registered. The status box is reset only when
                // a cancel object existed.
                if (!IstBatch)
                {
                    buttonStop.Enabled = false;
                    if (cancel != null)
                    {
                        cancel = null;
                        textBoxStatus.BackColor = SystemColors.Control;
                        textBoxStatus.Text = "";
                        Oklabi_NET.Umgebung.Registriere((Abbruchsignal)null);
                    }
                    if (fortschritt != null)
                    {
                        fortschritt.Melde(0, eFortTyp.PHASEZ);
                        fortschritt = null;
                        Oklabi_NET.Umgebung.Registriere((Fortschrittswaechter)null);
                    }
                }
                NavigatorForm.ZeigeWarteCursor(this, false);
                // The input file is destroyed last, also after errors.
                if (inp != null)
                    inp.Vernichte();
            }
        }
        /// <summary>
        /// Loads an XML or CTE file chosen in a dialog. bSource is true only for
        /// fürDateiToolStripMenuItem and is passed as the third argument of LadeDatei.
        /// </summary>
        void ÖffneDatei_Click(object sender, EventArgs e)
        {
            bool bSource = object.Equals(sender, fürDateiToolStripMenuItem);
            string filter = "OKSTRA-Dateien (*.xml;*.cte)|*.xml;*.cte|XML-Dateien (*.xml)|*.xml|XML.GZ-Dateien (*.xml.gz)|*.xml.gz|CTE-Dateien (*.cte)|*.cte|CTE.GZ-Dateien (*.cte.gz)|*.cte.gz";
            string fileName = WähleDateiAus(filter);
            if (fileName == null || fileName.Length == 0)
            {
                Fehlermeldung.Information("Keine Datei ausgewählt, Abbruch der Aktion.");
                return;
            }
            LadeDatei(sender, e, bSource, fileName, false, false, false);
        }
    }
}
