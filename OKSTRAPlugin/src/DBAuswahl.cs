/*
 * A WinForms dialog that collects database settings: the model version, coordinate reference
 * system, character encoding, coordinate dimension, three geometry flags and an optional SQL log
 * file. The constructor binds the SRS and encoding combo boxes to value arrays stored in their
 * Tag, and the getters map SelectedIndex back through those arrays. Befülle presets the controls
 * from user settings held in a DBMetadaten instance, and SetzeVersionen fills the version list and
 * its parallel Tag array. GewählteVersion relies on SetzeVersionen having run first. After the
 * dialog closes, IstAbgebrochen tells whether it was confirmed with "Wählen" before the properties
 * are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Oklabi_NET;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
    /// <summary>
    /// Einstellungen für die Datenbank auswählen.
    /// </summary>
    public class DBAuswahl : Form
    {
        /// <summary>
        /// abbruch records a cancel, and schließt is set only by the two buttons, so that
        /// FormClosing can tell a button close from any other way of closing.
        /// </summary>
        private bool abbruch, schließt;
        /// <summary>
        /// Used only to pick the log file; while it is null the "..." button does nothing.
        /// </summary>
        private OKSTRAWerkzeug.OKSTRAWerkzeug tool;
        private System.ComponentModel.IContainer components;
        private ComboBox comboBoxVersionen;
        private Label labelVersionen;
        private Button buttonSchliessen;
        private ComboBox comboBoxSRS;
        private Label labelSRS;
        private ComboBox comboBoxKodierung;
        private Label labelKodierung;
        private CheckBox checkBoxReset;
        private TextBox textBoxProtokoll;
        private Button buttonProtokoll;
        private CheckBox checkBoxProtokoll;
        private GroupBox groupBoxDimension;
        private RadioButton radioButton3D;
        private RadioButton radioButton2D;
        private CheckBox checkBoxGeometry;
        private CheckBox checkBoxExpress;
        private Label labelDatenbank;
        private Button buttonAbbrechen;
        private CheckBox checkBoxGeoReduz;

        /// <summary>
        /// Erzeugt den Auswahldialog für die Datenbank.
        /// </summary>
        /// <param name="beschreibung">Beschreibung der verbundenen Datenbank</param>
        /// <param name="bSchreiben">Es wird in die Datenbank geschrieben (Überschreiben wird angezeigt)</param>
        /// <param name="werkzeug">das OKSTRA-Werkzeug für die Dateiauswahl</param>
        public DBAuswahl(string beschreibung, bool bSchreiben, OKSTRAWerkzeug.OKSTRAWerkzeug werkzeug)
        {
            // Must run first, because the designer fills comboBoxSRS.Items, which the loop below
            // reads by index.
            InitializeComponent();
            // Appends to the designer text "Verbunden mit: ".
            labelDatenbank.Text += beschreibung;
            // The designer leaves this box checked and disabled, so Überschreiben returns true
            // even while the box is hidden.
            checkBoxReset.Visible = bSchreiben;
            tool = werkzeug;
            // Werte zu den Einträgen der Auswahllisten (Reihenfolge wie im Designer); die
            // Koordinatensysteme als Datenquelle, damit Befülle sie über SelectedValue wählen kann
            eKoordRefSys[] srs = new eKoordRefSys[] { eKoordRefSys.EPSG31466, eKoordRefSys.EPSG31467, eKoordRefSys.EPSG31468,
                eKoordRefSys.EPSG31469, eKoordRefSys.ETRS89_UTM31, eKoordRefSys.EPSG25832, eKoordRefSys.EPSG25833,
                eKoordRefSys.EPSG2397, eKoordRefSys.EPSG2398, eKoordRefSys.EPSG2399, eKoordRefSys.EPSG4979, eKoordRefSys.EPSG4937, eKoordRefSys.EPSG0 };
            // Pairs each designer display text with the enum value at the same position; srs and
            // Items both hold 13 entries, so their order must stay in step.
            List<KeyValuePair<string, eKoordRefSys>> einträge = new List<KeyValuePair<string, eKoordRefSys>>();
            for (int i = 0; i < srs.Length; i++)
                einträge.Add(new KeyValuePair<string, eKoordRefSys>(comboBoxSRS.Items[i].ToString(), srs[i]));
            comboBoxSRS.DisplayMember = "Key";
            comboBoxSRS.ValueMember = "Value";
            // From here on the list shows each Key and reports the matching eKoordRefSys as
            // SelectedValue.
            comboBoxSRS.DataSource = einträge;
            // The same array is kept in Tag so GewähltesSRS can map an index back to its enum
            // value.
            comboBoxSRS.Tag = srs;
            // Index 5 is "UTM32 N", paired with EPSG25832, the default selection.
            comboBoxSRS.SelectedIndex = 5;
            // Storage names for the entries "UTF-8" and "ISO-8859-1", in the same order.
            comboBoxKodierung.Tag = new string[] { "UTF8", "LATIN1" };
            comboBoxKodierung.SelectedIndex = 0;
        }

        /// <summary>
        /// Setzt die Anzeige zu den Metadaten der DB einer dieser Instanz.
        /// </summary>
        /// <param name="meta">DBMetadaten-Instanz</param>
        public void Befülle(DBMetadaten meta)
        {
            // With null, every control keeps its designer or constructor default.
            if (meta != null)
            {
                // For every setting only the last list entry counts. The encoding is matched
                // case-insensitively, and an unknown value keeps the current selection.
                List<string> listeEinst = meta.GibBenutzerEinstellung("encoding");
                string eintrag;
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    eintrag = (listeEinst[listeEinst.Count - 1].ToLower());
                    if (eintrag == "utf8" || eintrag == "utf-8") comboBoxKodierung.SelectedIndex = 0;
                    else if (eintrag == "latin1" || eintrag == "iso-8859-1") comboBoxKodierung.SelectedIndex = 1;
                }
                listeEinst = meta.GibBenutzerEinstellung("dimension");
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    // The Dimension setter turns 3 into 3D and any other number into 2D, so "4"
                    // gives 2. Text that does not parse also gives 2.
                    try { Dimension = Int32.Parse(listeEinst[listeEinst.Count - 1]); }
                    catch (Exception e)
                    {
                        string dummy = e.Message;
                        Dimension = 2;
                    }
                }
                listeEinst = meta.GibBenutzerEinstellung("coordrefsys");
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    try
                    {
                        // The number is applied only if the library's text for it contains no "<".
                        // SelectedValue then selects the bound entry whose enum value matches.
                        int refsys = Int32.Parse(listeEinst[listeEinst.Count - 1]);
                        if (Umgebung.GibTextZuWert(eAufzaehlungen.KoordRefSys, refsys).IndexOf("<") < 0)
                        {
                            comboBoxSRS.SelectedValue = (eKoordRefSys)refsys;
                        }
                    }
                    catch (Exception e)
                    {
                        string dummy = e.Message;
                        Dimension = 2;
                    }
                }
                listeEinst = meta.GibBenutzerEinstellung("genericgeometry");
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    eintrag = (listeEinst[listeEinst.Count - 1].ToLower());
                    // Flags accept "1", "t", "j", "ja" or "true" in any case. Any other value,
                    // such as "yes", unchecks the box.
                    checkBoxGeometry.Checked = eintrag == "1" || eintrag == "t" || eintrag == "j" || eintrag == "ja" || eintrag == "true";
                }
                listeEinst = meta.GibBenutzerEinstellung("express");
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    eintrag = (listeEinst[listeEinst.Count - 1].ToLower());
                    checkBoxExpress.Checked = eintrag == "1" || eintrag == "t" || eintrag == "j" || eintrag == "ja" || eintrag == "true";
                }
                listeEinst = meta.GibBenutzerEinstellung("reducegeometry");
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    eintrag = (listeEinst[listeEinst.Count - 1].ToLower());
                    checkBoxGeoReduz.Checked = eintrag == "1" || eintrag == "t" || eintrag == "j" || eintrag == "ja" || eintrag == "true";
                }
                // Not shown in the dialog; it only decides whether an existing log file is deleted
                // below.
                bool overwrite = false;
                listeEinst = meta.GibBenutzerEinstellung("overwrite");
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    eintrag = (listeEinst[listeEinst.Count - 1].ToLower());
                    overwrite = eintrag == "1" || eintrag == "t" || eintrag == "j" || eintrag == "ja" || eintrag == "true";
                }
                
                listeEinst = meta.GibBenutzerEinstellung("protokoll");
                // Empty by default, so the text box is cleared when no log path is stored.
                eintrag = "";
                if (listeEinst != null && listeEinst.Count > 0)
                {
                    eintrag = (listeEinst[listeEinst.Count - 1]).Trim();
                    FileInfo fi = new FileInfo(eintrag);
                    try
                    {
                        // For a missing file, creating and closing a StreamWriter tests that the
                        // path can be written. The empty test file is then deleted again.
                        if (!fi.Exists)
                        {
                            StreamWriter sw = new StreamWriter(fi.FullName);
                            if (sw != null)
                            {
                                sw.Close();
                                sw = null;
                                // neu holen
                                fi = new FileInfo(eintrag);
                                fi.Delete();
                            }
                        }
                        else if (overwrite)
                        {
                            fi.Delete();
                        }
                        // Reached only if the test or deletion did not throw; CheckedChanged then
                        // enables the path controls.
                        checkBoxProtokoll.Checked = true;
                    }
                    catch (Exception e)
                    {
                        string dummy = e.Message;
                        // An unusable path leaves logging off, but the path is still shown below.
                        checkBoxProtokoll.Checked = false;
                    }
                }
                else checkBoxProtokoll.Checked = false;
                textBoxProtokoll.Text = eintrag;
            }
        }

        /// <summary>
        /// Versionen in Anzeige setzen
        /// </summary>
        /// <param name="liste">Liste mit Version-Objekten (Oklabi_NET.Version)</param>
        public void SetzeVersionen(ArrayList liste)
        {
            // Clearing removes the designer's "<keine>" entry, so it appears only once, at the
            // end.
            comboBoxVersionen.Items.Clear();
            comboBoxVersionen.Tag = null;
            if (liste != null && liste.Count > 0)
            {
                // The array has one slot more than there are versions; the last slot stays null
                // and pairs with "<keine>". For 2 versions: Items [v1, v2, "<keine>"], Tag [v1,
                // v2, null].
                comboBoxVersionen.Tag = new object[liste.Count + 1];
                IEnumerator ver = liste.GetEnumerator();
                int count = 0;
                bool anyExpress = false;
                while (ver.MoveNext())
                {
                    Oklabi_NET.Version h = (Oklabi_NET.Version)ver.Current;
                    if (h.GibModellierung().Equals(eModellierung.Express)) anyExpress = true;
                    comboBoxVersionen.Items.Add(h.GibText());
                    ((object[])comboBoxVersionen.Tag)[count++] = h;
                }
                // Checked only if at least one version is modelled as Express. The box stays
                // editable if the global setting allows Express geometry. With an empty list the
                // box keeps its state.
                checkBoxExpress.Checked = anyExpress;
                checkBoxExpress.Enabled = anyExpress || Umgebung.GibEinstellung<bool>(eEinstellung.ExpressGeometrieZugelassen);
            }
            else
            {
                // One null slot, matching the single "<keine>" entry, so GewählteVersion returns
                // null.
                comboBoxVersionen.Tag = new object[1];
            }

            comboBoxVersionen.Items.Add("<keine>");
            // Selects the first version, or "<keine>" when the list is empty.
            comboBoxVersionen.SelectedIndex = 0;
        }

        /// <summary>
        /// Die gewählte Version.
        /// </summary>
        public Oklabi_NET.Version GewählteVersion
        {
            // The index goes straight into the Tag array, so the "<keine>" entry yields null.
            get { return (Oklabi_NET.Version)((object[])comboBoxVersionen.Tag)[comboBoxVersionen.SelectedIndex]; }
        }

        /// <summary>
        /// Das gewählte Koordinatenreferenzsystem.
        /// </summary>
        public eKoordRefSys GewähltesSRS
        {
            get 
            {
                // No selection (index -1) or an index beyond the array yields Ohne.
                if (comboBoxSRS.SelectedIndex >= 0 && comboBoxSRS.SelectedIndex < ((eKoordRefSys[])comboBoxSRS.Tag).Length)
                    return ((eKoordRefSys[])comboBoxSRS.Tag)[comboBoxSRS.SelectedIndex];
                else
                    return eKoordRefSys.Ohne;
            }
        }

        /// <summary>
        /// Die gewählte DB-Kodierung.
        /// </summary>
        public string GewählteKodierung
        {
            get
            {
                // Falls back to "UTF8" when nothing valid is selected.
                if (comboBoxKodierung.SelectedIndex >= 0 && comboBoxKodierung.SelectedIndex < ((string[])comboBoxKodierung.Tag).Length)
                    return ((string[])comboBoxKodierung.Tag)[comboBoxKodierung.SelectedIndex];
                else
                    return "UTF8";
            }
        }

        /// <summary>
        /// Gibt an, ob alle Tabellen zurückgesetzt werden sollen.
        /// </summary>
        public bool Überschreiben
        {
            get { return checkBoxReset.Checked; }
        }

        /// <summary>
        /// Gibt die die Einstellung für die generische Geometrie abgefragt.
        /// </summary>
        public bool GenerischeGeometrie
        {
            get { return checkBoxGeometry.Checked; }
        }

        /// <summary>
        /// Gibt an, ob Geometrie als OKSTRA-Geometrieformat gespeichert werden soll.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ExpressGeometrie
        {
            get { return checkBoxExpress.Checked; }
            set { checkBoxExpress.Checked = value; }
        }

        /// <summary>
        /// Soll die Geometrie gegen Überschneidungen geprüft, wiederholte Punkt entfernt, Linien zusammengefasst werden?
        /// </summary>
        public bool ReduzierteGeometrie
        {
            get { return checkBoxGeoReduz.Checked; }
        }
        
        /// <summary>
        /// Gibt an, ob anzulegende SQL-Befehle in Datei protokolliert werden.
        /// </summary>
        public bool Protokollieren
        {
            // Needs both the checked box and a path that is not blank; Protokolldatei itself
            // returns the text untrimmed.
            get { return checkBoxProtokoll.Checked && Protokolldatei.Trim().Length > 0; }
        }

        /// <summary>
        /// Gibt den Pfad zur SQL-Datei an.
        /// </summary>
        public string Protokolldatei
        {
            get { return textBoxProtokoll.Text; }
        }

        /// <summary>
        /// Gibt die Koordinatendimension an (2 oder 3).
        /// </summary>
        [System.ComponentModel.DefaultValue(3)]
        public int Dimension
        {
            get
            {
                // Any state other than 3D reports 2.
                if (radioButton3D.Checked) return 3;
                else return 2;
            }
            set
            {
                if (value == 3) radioButton3D.Checked = true;
                else radioButton2D.Checked = true;
            }

        }

        /// <summary>
        /// schließt is set before Close, so FormClosing keeps abbruch at false.
        /// </summary>
        private void buttonSchliessen_Click(object sender, EventArgs e)
        {
            abbruch = false;
            schließt = true;
            Close();
        }

        /// <summary>
        /// The path box and browse button are usable only while logging is enabled.
        /// </summary>
        private void checkBoxProtokoll_CheckedChanged(object sender, EventArgs e)
        {
            buttonProtokoll.Enabled = checkBoxProtokoll.Checked;
            textBoxProtokoll.Enabled = checkBoxProtokoll.Checked;
        }

        private void buttonProtokoll_Click(object sender, EventArgs e)
        {
            if (tool != null)
            {
                // A null result clears the path.
                string datei = tool.WähleDateiAus("(SQL-Protokoll)", "SQL-Dateien (*.sql)|*.sql", "", true);
                textBoxProtokoll.Text = (datei == null) ? "" : datei;
            }
        }

        /// <summary>
        /// Sets both flags before Close, so IstAbgebrochen reports true.
        /// </summary>
        private void buttonAbbrechen_Click(object sender, EventArgs e)
        {
            abbruch = true;
            schließt = true;
            Close();
        }

        /// <summary>
        /// Gibt an, ob der Dialog mit "Abbrechen" geschlossen wurde.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IstAbgebrochen
        {
            get { return abbruch; }
            set { abbruch = value; }
        }

        /// <summary>
        /// A close by the title bar or from outside, without either button, counts as a cancel.
        /// </summary>
        private void DBAuswahl_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!schließt) abbruch = true;
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen. 
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBAuswahl));
            this.comboBoxVersionen = new System.Windows.Forms.ComboBox();
            this.labelVersionen = new System.Windows.Forms.Label();
            this.buttonSchliessen = new System.Windows.Forms.Button();
            this.comboBoxSRS = new System.Windows.Forms.ComboBox();
            this.labelSRS = new System.Windows.Forms.Label();
            this.comboBoxKodierung = new System.Windows.Forms.ComboBox();
            this.labelKodierung = new System.Windows.Forms.Label();
            this.checkBoxReset = new System.Windows.Forms.CheckBox();
            this.textBoxProtokoll = new System.Windows.Forms.TextBox();
            this.buttonProtokoll = new System.Windows.Forms.Button();
            this.checkBoxProtokoll = new System.Windows.Forms.CheckBox();
            this.groupBoxDimension = new System.Windows.Forms.GroupBox();
            this.radioButton3D = new System.Windows.Forms.RadioButton();
            this.radioButton2D = new System.Windows.Forms.RadioButton();
            this.checkBoxGeometry = new System.Windows.Forms.CheckBox();
            this.checkBoxExpress = new System.Windows.Forms.CheckBox();
            this.labelDatenbank = new System.Windows.Forms.Label();
            this.buttonAbbrechen = new System.Windows.Forms.Button();
            this.checkBoxGeoReduz = new System.Windows.Forms.CheckBox();
            this.groupBoxDimension.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxVersionen
            // 
            this.comboBoxVersionen.DropDownWidth = 132;
            this.comboBoxVersionen.FormattingEnabled = true;
            this.comboBoxVersionen.Items.AddRange(new object[] {
            "<keine>"});
            this.comboBoxVersionen.Location = new System.Drawing.Point(14, 38);
            this.comboBoxVersionen.Name = "comboBoxVersionen";
            this.comboBoxVersionen.Size = new System.Drawing.Size(132, 21);
            this.comboBoxVersionen.TabIndex = 0;
            // 
            // labelVersionen
            // 
            this.labelVersionen.AutoSize = true;
            this.labelVersionen.Location = new System.Drawing.Point(161, 41);
            this.labelVersionen.Name = "labelVersionen";
            this.labelVersionen.Size = new System.Drawing.Size(115, 13);
            this.labelVersionen.TabIndex = 1;
            this.labelVersionen.Text = "Vorhandene Versionen";
            // 
            // buttonSchliessen
            // 
            this.buttonSchliessen.Location = new System.Drawing.Point(15, 244);
            this.buttonSchliessen.Name = "buttonSchliessen";
            this.buttonSchliessen.Size = new System.Drawing.Size(75, 26);
            this.buttonSchliessen.TabIndex = 2;
            this.buttonSchliessen.Text = "Wählen";
            this.buttonSchliessen.UseVisualStyleBackColor = true;
            this.buttonSchliessen.Click += new System.EventHandler(this.buttonSchliessen_Click);
            // 
            // comboBoxSRS
            // 
            this.comboBoxSRS.DropDownWidth = 132;
            this.comboBoxSRS.FormattingEnabled = true;
            this.comboBoxSRS.Items.AddRange(new object[] {
            "Gauss-Krüger 2 DHDN",
            "Gauss-Krüger 3 DHDN",
            "Gauss-Krüger 4 DHDN",
            "Gauss-Krüger 5 DHDN",
            "UTM31 N",
            "UTM32 N",
            "UTM33 N",
            "Pulkovo 42-83 3GK3",
            "Pulkovo 42-83 3GK4",
            "Pulkovo 42-83 3GK5",
            "WGS84",
            "ETRS89",
            "Ohne"});
            this.comboBoxSRS.Location = new System.Drawing.Point(14, 72);
            this.comboBoxSRS.Name = "comboBoxSRS";
            this.comboBoxSRS.Size = new System.Drawing.Size(132, 21);
            this.comboBoxSRS.TabIndex = 3;
            // 
            // labelSRS
            // 
            this.labelSRS.AutoSize = true;
            this.labelSRS.Location = new System.Drawing.Point(161, 75);
            this.labelSRS.Name = "labelSRS";
            this.labelSRS.Size = new System.Drawing.Size(201, 13);
            this.labelSRS.TabIndex = 4;
            this.labelSRS.Text = "Koordinatenreferenzsystem in Datenbank";
            // 
            // comboBoxKodierung
            // 
            this.comboBoxKodierung.DropDownWidth = 132;
            this.comboBoxKodierung.FormattingEnabled = true;
            this.comboBoxKodierung.Items.AddRange(new object[] {
            "UTF-8",
            "ISO-8859-1"});
            this.comboBoxKodierung.Location = new System.Drawing.Point(14, 106);
            this.comboBoxKodierung.Name = "comboBoxKodierung";
            this.comboBoxKodierung.Size = new System.Drawing.Size(132, 21);
            this.comboBoxKodierung.TabIndex = 5;
            // 
            // labelKodierung
            // 
            this.labelKodierung.AutoSize = true;
            this.labelKodierung.Location = new System.Drawing.Point(161, 109);
            this.labelKodierung.Name = "labelKodierung";
            this.labelKodierung.Size = new System.Drawing.Size(160, 13);
            this.labelKodierung.TabIndex = 6;
            this.labelKodierung.Text = "Zeichenkodierung in Datenbank";
            // 
            // checkBoxReset
            // 
            this.checkBoxReset.AutoSize = true;
            this.checkBoxReset.Checked = true;
            this.checkBoxReset.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxReset.Enabled = false;
            this.checkBoxReset.Location = new System.Drawing.Point(14, 186);
            this.checkBoxReset.Name = "checkBoxReset";
            this.checkBoxReset.Size = new System.Drawing.Size(125, 17);
            this.checkBoxReset.TabIndex = 7;
            this.checkBoxReset.Text = "Daten überschreiben";
            this.checkBoxReset.UseVisualStyleBackColor = true;
            // 
            // textBoxProtokoll
            // 
            this.textBoxProtokoll.Enabled = false;
            this.textBoxProtokoll.Location = new System.Drawing.Point(15, 216);
            this.textBoxProtokoll.Name = "textBoxProtokoll";
            this.textBoxProtokoll.Size = new System.Drawing.Size(336, 20);
            this.textBoxProtokoll.TabIndex = 8;
            // 
            // buttonProtokoll
            // 
            this.buttonProtokoll.Location = new System.Drawing.Point(357, 217);
            this.buttonProtokoll.Name = "buttonProtokoll";
            this.buttonProtokoll.Size = new System.Drawing.Size(33, 20);
            this.buttonProtokoll.TabIndex = 9;
            this.buttonProtokoll.Text = "...";
            this.buttonProtokoll.UseVisualStyleBackColor = true;
            this.buttonProtokoll.Click += new System.EventHandler(this.buttonProtokoll_Click);
            // 
            // checkBoxProtokoll
            // 
            this.checkBoxProtokoll.AutoSize = true;
            this.checkBoxProtokoll.Location = new System.Drawing.Point(303, 186);
            this.checkBoxProtokoll.Name = "checkBoxProtokoll";
            this.checkBoxProtokoll.Size = new System.Drawing.Size(91, 17);
            this.checkBoxProtokoll.TabIndex = 10;
            this.checkBoxProtokoll.Text = "SQL-Protokoll";
            this.checkBoxProtokoll.UseVisualStyleBackColor = true;
            this.checkBoxProtokoll.CheckedChanged += new System.EventHandler(this.checkBoxProtokoll_CheckedChanged);
            // 
            // groupBoxDimension
            // 
            this.groupBoxDimension.Controls.Add(this.radioButton3D);
            this.groupBoxDimension.Controls.Add(this.radioButton2D);
            this.groupBoxDimension.Location = new System.Drawing.Point(14, 140);
            this.groupBoxDimension.Name = "groupBoxDimension";
            this.groupBoxDimension.Size = new System.Drawing.Size(132, 34);
            this.groupBoxDimension.TabIndex = 11;
            this.groupBoxDimension.TabStop = false;
            this.groupBoxDimension.Text = "Koordinatendimension";
            // 
            // radioButton3D
            // 
            this.radioButton3D.AutoSize = true;
            this.radioButton3D.Location = new System.Drawing.Point(69, 14);
            this.radioButton3D.Name = "radioButton3D";
            this.radioButton3D.Size = new System.Drawing.Size(31, 17);
            this.radioButton3D.TabIndex = 1;
            this.radioButton3D.Text = "3";
            this.radioButton3D.UseVisualStyleBackColor = true;
            // 
            // radioButton2D
            // 
            this.radioButton2D.AutoSize = true;
            this.radioButton2D.Checked = true;
            this.radioButton2D.Location = new System.Drawing.Point(10, 14);
            this.radioButton2D.Name = "radioButton2D";
            this.radioButton2D.Size = new System.Drawing.Size(31, 17);
            this.radioButton2D.TabIndex = 0;
            this.radioButton2D.TabStop = true;
            this.radioButton2D.Text = "2";
            this.radioButton2D.UseVisualStyleBackColor = true;
            // 
            // checkBoxGeometry
            // 
            this.checkBoxGeometry.AutoSize = true;
            this.checkBoxGeometry.Location = new System.Drawing.Point(161, 136);
            this.checkBoxGeometry.Name = "checkBoxGeometry";
            this.checkBoxGeometry.Size = new System.Drawing.Size(195, 17);
            this.checkBoxGeometry.TabIndex = 12;
            this.checkBoxGeometry.Text = "Geometrie als GEOMETRY anlegen";
            this.checkBoxGeometry.UseVisualStyleBackColor = true;
            // 
            // checkBoxExpress
            // 
            this.checkBoxExpress.AutoSize = true;
            this.checkBoxExpress.Checked = true;
            this.checkBoxExpress.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExpress.Location = new System.Drawing.Point(161, 161);
            this.checkBoxExpress.Name = "checkBoxExpress";
            this.checkBoxExpress.Size = new System.Drawing.Size(199, 17);
            this.checkBoxExpress.TabIndex = 13;
            this.checkBoxExpress.Text = "OKSTRA-Geometrieformat speichern";
            this.checkBoxExpress.UseVisualStyleBackColor = true;
            // 
            // labelDatenbank
            // 
            this.labelDatenbank.AutoSize = true;
            this.labelDatenbank.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDatenbank.Location = new System.Drawing.Point(14, 9);
            this.labelDatenbank.Name = "labelDatenbank";
            this.labelDatenbank.Size = new System.Drawing.Size(81, 13);
            this.labelDatenbank.TabIndex = 14;
            this.labelDatenbank.Text = "Verbunden mit: ";
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.Location = new System.Drawing.Point(106, 244);
            this.buttonAbbrechen.Name = "buttonAbbrechen";
            this.buttonAbbrechen.Size = new System.Drawing.Size(75, 26);
            this.buttonAbbrechen.TabIndex = 15;
            this.buttonAbbrechen.Text = "Abbrechen";
            this.buttonAbbrechen.UseVisualStyleBackColor = true;
            this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
            // 
            // checkBoxGeoReduz
            // 
            this.checkBoxGeoReduz.AutoSize = true;
            this.checkBoxGeoReduz.Checked = true;
            this.checkBoxGeoReduz.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxGeoReduz.Location = new System.Drawing.Point(161, 186);
            this.checkBoxGeoReduz.Name = "checkBoxGeoReduz";
            this.checkBoxGeoReduz.Size = new System.Drawing.Size(126, 17);
            this.checkBoxGeoReduz.TabIndex = 16;
            this.checkBoxGeoReduz.Text = "Geometrie reduzieren";
            this.checkBoxGeoReduz.UseVisualStyleBackColor = true;
            // 
            // DBAuswahl
            // 
            this.AcceptButton = this.buttonSchliessen;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 274);
            this.Controls.Add(this.checkBoxGeoReduz);
            this.Controls.Add(this.buttonAbbrechen);
            this.Controls.Add(this.labelDatenbank);
            this.Controls.Add(this.checkBoxExpress);
            this.Controls.Add(this.checkBoxGeometry);
            this.Controls.Add(this.groupBoxDimension);
            this.Controls.Add(this.checkBoxProtokoll);
            this.Controls.Add(this.buttonProtokoll);
            this.Controls.Add(this.textBoxProtokoll);
            this.Controls.Add(this.checkBoxReset);
            this.Controls.Add(this.labelKodierung);
            this.Controls.Add(this.comboBoxKodierung);
            this.Controls.Add(this.labelSRS);
            this.Controls.Add(this.comboBoxSRS);
            this.Controls.Add(this.buttonSchliessen);
            this.Controls.Add(this.labelVersionen);
            this.Controls.Add(this.comboBoxVersionen);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(377, 230);
            this.Name = "DBAuswahl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Einstellungen auswählen";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DBAuswahl_FormClosing);
            this.groupBoxDimension.ResumeLayout(false);
            this.groupBoxDimension.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
