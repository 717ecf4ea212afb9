/*
 * Builds an "Information" dialog that shows which tool variant is running, its release version and
 * distribution date, the Oklabi library, schema DB and Express versions, and a switchable list of
 * open source packages. The constructor lays out the controls, then calls LiesInfodatei to fill
 * mapMeta from VersionInfo.txt beside the executable, and only then writes the texts, so keys from
 * that file take precedence over values asked from Umgebung. The open source list is hidden at
 * first; the button handler toggles it and Schliesse hides it again before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Oklabi_NET;
using OKSTRAWerkzeug.Properties;

namespace OKSTRAWerkzeug
{
    public class NavigatorInfo : NavigatorForm
    {
        private Panel panel1;
        private Panel panel3;
        private TextBox textBoxÜberschrift1;
        private Panel panel2;
        private Button buttonSchliessen;
        private TextBox textBoxExpress;
        private TextBox textBoxHerausgeber;
        private TextBox textBoxVersion;
        private TextBox textBoxBeschreibung;
        private TextBox textBoxRealisierung;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private TextBox textBoxSchemaDB;
        private TextBox textBoxWerkzeug;
        private TextBox textBoxBibliothek;
        private TextBox textBoxReleasedatum;
        private TextBox textBoxErstellung;
        private TextBox textBoxOpenSource;
        private Button buttonOpenSource;

        /// <summary>
        /// Keys are lower-cased property names from VersionInfo.txt. If the file is missing or
        /// faulty, the map stays empty or partial and the constructor falls back to Umgebung
        /// values.
        /// </summary>
        private SortedList<String, String> mapMeta = null;

        private IContainer components = null;

        public NavigatorInfo(OKSTRAWerkzeug tool)
            : base()
        {
            // A null tool counts as not being the profile editor.
            Boolean editor = tool?.IstProfilEditor ?? false;

            InitializeComponent();

            // Must run after InitializeComponent and before any mapMeta lookup below; its false
            // result is ignored, because every lookup has a fallback.
            LiesInfodatei();

            String toolName = "";
            String basierendAuf = ", basierend auf der OKSTRA®-Klassenbibliothek (Oklabi)";

            if (editor)
            {
                textBoxÜberschrift1.Text = "OKSTRA-Profileditor";
                textBoxBeschreibung.Text = "Editor für OKSTRA-Profile" + basierendAuf;
                toolName = "Profileditor";
            }
            else
            {
                textBoxÜberschrift1.Text = "OKSTRA-Werkzeug";
                textBoxBeschreibung.Text = "Werkzeuge für die Untersuchung von OKSTRA-Daten" + basierendAuf;
                toolName = "Werkzeug";
            }



            // Example: releaseversion "2.0" and releasetyp "beta" give "Werkzeug-Version: 2.0
            // beta". Without releaseversion, the value from Umgebung.GibOKLABIReleaseDatum is used
            // instead.
            String version = mapMeta.ContainsKey("releaseversion") ? mapMeta["releaseversion"] : Umgebung.GibOKLABIReleaseDatum();
            if (mapMeta.ContainsKey("releasetyp")) version += " " + mapMeta["releasetyp"];

            textBoxWerkzeug.Text = toolName + "-Version: " + version;
            if (mapMeta.ContainsKey("releasedatum"))
                version = mapMeta["releasedatum"];
            else
                version = Umgebung.GibEinstellung<String>(eEinstellung.AENDERUNGSDATUM);

            textBoxReleasedatum.Text = "Verteilt am: " + version;
            textBoxVersion.Text = "Oklabi-Version: " + Umgebung.GibOKLABIReleaseVersionURL();
            textBoxBibliothek.Text = "Bibliotheks-Version: " + Umgebung.GibOKLABIReleaseVersion();
            textBoxErstellung.Text = "Bibliotheken erstellt: " + Umgebung.GibEinstellung<String>(eEinstellung.AENDERUNGSDATUM);
            textBoxSchemaDB.Text = "Schema-DB: " + Umgebung.GibSchemaDBVersion();

            Boolean okstra = false;
            // Walks the registered versions until one whose data model is named "OKSTRA" is found;
            // otherwise textBoxExpress keeps its designer text.
            Oklabi_NET.Enumerator it = Oklabi_NET.Version.GibEnumerator();
            while (it.MoveNext())
            {
                Oklabi_NET.Version v = it.Current as Oklabi_NET.Version;
                if (v.GibFachdatenmodell().GibName() == "OKSTRA")
                {
                    okstra = true;
                    break;
                }
            }

            if (okstra)
                textBoxExpress.Text = okstra ? "Express-Schema: " + Umgebung.GibExpressVersion() : "";

            String oszeile = "";
            try
            {
                // Reads only the Npgsql version from the DLL in the startup folder; if loading
                // fails, oszeile stays empty and the list simply lacks that line.
                Assembly asm = Assembly.LoadFile(Application.StartupPath + @"\Npgsql.dll");
                if (asm != null)
                    oszeile = "Npgsql:      " + asm.GetName().Version.ToString();
            }
            catch (Exception e)
            {
                String m = e.Message;
            }

            // A multiline TextBox needs "\r\n" to break lines, so the bare "\n" separators of the
            // OPENSOURCE setting are converted.
            textBoxOpenSource.Text = "In der OKLABI zur Herstellung der Bibliotheken benutzte Open Source Pakete: \r\n\r\n" +
                    Umgebung.GibEinstellung<String>(eEinstellung.OPENSOURCE).Replace("\n", "\r\n") + oszeile;
            textBoxOpenSource.Visible = false;
        }

        private void Schliesse(object sender, EventArgs e)
        {
            // Hides the list first so the dialog starts on the version view if it is shown again.
            textBoxOpenSource.Visible = false;
            Close();
        }

        /// <summary>
        /// The list is docked to fill panel3 and was added first, so when visible it covers the
        /// other entries; the button caption switches between showing and returning.
        /// </summary>
        private void buttonOpenSource_Click(object sender, EventArgs e)
        {
            if (textBoxOpenSource.Visible)
            {
                buttonOpenSource.Text = "Open Source Versionen";
                textBoxOpenSource.Visible = false;
            }
            else
            {
                buttonOpenSource.Text = "Zurück";
                textBoxOpenSource.Visible = true;
            }
        }

        /// <summary>
        /// Parses "key = value" lines. A '#' starts a comment anywhere in a line, keys are trimmed
        /// and lower-cased, and values are trimmed. Returns false if the file is missing or any
        /// line was reported as faulty.
        /// </summary>
        private Boolean LiesInfodatei()
        {
            Boolean returnCode = true;

            // Clearing instead of reallocating lets a repeated call start from an empty map.
            if (mapMeta is null)
                mapMeta = new SortedList<string, string>();
            else
                mapMeta.Clear();

            String fn = Application.StartupPath;
            if (!fn.EndsWith(@"\"))
                fn += @"\";

            fn += @"VersionInfo.txt";
            FileInfo fi = new FileInfo(fn);

            if (!fi.Exists)
            {
                Umgebung.Melde(-1, "Versionsdatei " + fn + " kann nicht gefunden werden.",
                        eMeldTyp.FEHLER2, eProtokollTyp.KEIN);
                return false;
            }

            StreamReader inStreamReader = new StreamReader(fi.FullName, Encoding.UTF8);

            Int32 posEq;            // Position des Gleichheitszeichens
            String zeile;           // Eingabezeile
            Int32 zeileZ = 0;       // Zeilennummer
            while ((zeile = inStreamReader.ReadLine()) != null)
            {
                zeileZ++;

                // An indented comment line gives posKom > 0, and what is left is only blank, so it
                // is skipped as an empty line below.
                Int32 posKom = zeile.IndexOf("#");  //Beginn eines Zeilenkommentars?
                if (posKom == 0)
                {
                    continue;   //Ja
                }
                else if (posKom > 0)
                {
                    // Example: "ReleaseVersion = 3.1 # test" becomes "ReleaseVersion = 3.1",
                    // stored as key "releaseversion" with value "3.1".
                    zeile = zeile.Substring(0, posKom).Trim();
                }
                else
                    zeile = zeile.Trim();

                if (zeile.Length == 0)
                    continue;   //Leerzeile

                // Only the first '=' splits, so a value may itself contain '='.
                posEq = zeile.IndexOf("=");
                if (posEq < 0)
                {
                    Umgebung.Melde(-1, "Versionsdatei " + fn + ", Zeile " + zeileZ.ToString() +
                            " enthält kein Gleichheitszeichen.", eMeldTyp.FEHLER2, eProtokollTyp.KEIN);
                    returnCode = false;

                    continue;
                }

                // die Eigenschaft
                String eigenschaft = zeile.Substring(0, posEq).Trim().ToLower();
                String wert = zeile.Substring(posEq + 1).Trim();
                if (eigenschaft.Length == 0)
                {
                    Umgebung.Melde(-1, "Versionsdatei " + fn + ", Zeile " + zeileZ.ToString() +
                            " enthält leeren Schlüssel.", eMeldTyp.FEHLER2, eProtokollTyp.KEIN);
                    returnCode = false;

                    continue;
                }

                if (wert.Length == 0)
                {
                    Umgebung.Melde(-1, "Versionsdatei " + fn + ", Zeile " + zeileZ.ToString() +
                            " enthält leeren Wert.", eMeldTyp.FEHLER2, eProtokollTyp.KEIN);
                    returnCode = false;

                    continue;
                }

                if (!mapMeta.ContainsKey(eigenschaft))
                {
                    mapMeta.Add(eigenschaft, wert);
                }
                else
                {
                    Umgebung.Melde(-1, "Versionsdatei " + fn + ", Zeile " + zeileZ.ToString() + " Schlüssel " + eigenschaft +
                            ", Wert " + wert + " wird mehrfach benutzt", eMeldTyp.FEHLER2, eProtokollTyp.KEIN);

                    // A duplicate key is reported, but the later line wins.
                    mapMeta[eigenschaft] = wert;    //überschreiben, neuester Wert wird behalten
                    returnCode = false;
                }
            }
            inStreamReader.Close();

            return returnCode;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: panel2 at the bottom holds the two buttons, and panel3 fills the rest
        /// with read-only, borderless text fields. Their initial texts are placeholders, and the
        /// constructor overwrites all of them except publisher and implementation.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigatorInfo));
            this.panel1 = new Panel();
            this.panel3 = new Panel();
            this.textBoxOpenSource = new TextBox();
            this.textBoxErstellung = new TextBox();
            this.textBoxReleasedatum = new TextBox();
            this.textBoxBibliothek = new TextBox();
            this.textBoxWerkzeug = new TextBox();
            this.textBoxSchemaDB = new TextBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.textBoxBeschreibung = new TextBox();
            this.textBoxRealisierung = new TextBox();
            this.textBoxExpress = new TextBox();
            this.textBoxHerausgeber = new TextBox();
            this.textBoxVersion = new TextBox();
            this.textBoxÜberschrift1 = new TextBox();
            this.panel2 = new Panel();
            this.buttonOpenSource = new Button();
            this.buttonSchliessen = new Button();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(465, 481);
            this.panel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBoxOpenSource);
            this.panel3.Controls.Add(this.textBoxErstellung);
            this.panel3.Controls.Add(this.textBoxReleasedatum);
            this.panel3.Controls.Add(this.textBoxBibliothek);
            this.panel3.Controls.Add(this.textBoxWerkzeug);
            this.panel3.Controls.Add(this.textBoxSchemaDB);
            this.panel3.Controls.Add(this.pictureBox2);
            this.panel3.Controls.Add(this.pictureBox1);
            this.panel3.Controls.Add(this.textBoxBeschreibung);
            this.panel3.Controls.Add(this.textBoxRealisierung);
            this.panel3.Controls.Add(this.textBoxExpress);
            this.panel3.Controls.Add(this.textBoxHerausgeber);
            this.panel3.Controls.Add(this.textBoxVersion);
            this.panel3.Controls.Add(this.textBoxÜberschrift1);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(465, 441);
            this.panel3.TabIndex = 1;
            // 
            // textBoxOpenSource
            // 
            this.textBoxOpenSource.Dock = DockStyle.Fill;
            this.textBoxOpenSource.Enabled = false;
            this.textBoxOpenSource.Font = new Font("Courier New", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxOpenSource.Location = new Point(0, 0);
            this.textBoxOpenSource.Multiline = true;
            this.textBoxOpenSource.Name = "textBoxOpenSource";
            this.textBoxOpenSource.ReadOnly = true;
            this.textBoxOpenSource.Size = new Size(465, 441);
            this.textBoxOpenSource.TabIndex = 14;
            this.textBoxOpenSource.Visible = false;
            // 
            // textBoxErstellung
            // 
            this.textBoxErstellung.AcceptsReturn = true;
            this.textBoxErstellung.BorderStyle = BorderStyle.None;
            this.textBoxErstellung.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxErstellung.Location = new Point(14, 318);
            this.textBoxErstellung.Multiline = true;
            this.textBoxErstellung.Name = "textBoxErstellung";
            this.textBoxErstellung.ReadOnly = true;
            this.textBoxErstellung.Size = new Size(430, 20);
            this.textBoxErstellung.TabIndex = 13;
            this.textBoxErstellung.Text = "Bibliothek erstellt: ";
            // 
            // textBoxReleasedatum
            // 
            this.textBoxReleasedatum.BorderStyle = BorderStyle.None;
            this.textBoxReleasedatum.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxReleasedatum.Location = new Point(14, 249);
            this.textBoxReleasedatum.Multiline = true;
            this.textBoxReleasedatum.Name = "textBoxReleasedatum";
            this.textBoxReleasedatum.ReadOnly = true;
            this.textBoxReleasedatum.Size = new Size(430, 20);
            this.textBoxReleasedatum.TabIndex = 12;
            this.textBoxReleasedatum.Text = "Erstellt am: ";
            // 
            // textBoxBibliothek
            // 
            this.textBoxBibliothek.AcceptsReturn = true;
            this.textBoxBibliothek.BorderStyle = BorderStyle.None;
            this.textBoxBibliothek.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxBibliothek.Location = new Point(14, 295);
            this.textBoxBibliothek.Multiline = true;
            this.textBoxBibliothek.Name = "textBoxBibliothek";
            this.textBoxBibliothek.ReadOnly = true;
            this.textBoxBibliothek.Size = new Size(430, 20);
            this.textBoxBibliothek.TabIndex = 11;
            this.textBoxBibliothek.Text = "Bibliotheks-Version: ";
            // 
            // textBoxWerkzeug
            // 
            this.textBoxWerkzeug.BorderStyle = BorderStyle.None;
            this.textBoxWerkzeug.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxWerkzeug.Location = new Point(14, 226);
            this.textBoxWerkzeug.Multiline = true;
            this.textBoxWerkzeug.Name = "textBoxWerkzeug";
            this.textBoxWerkzeug.ReadOnly = true;
            this.textBoxWerkzeug.Size = new Size(430, 20);
            this.textBoxWerkzeug.TabIndex = 10;
            this.textBoxWerkzeug.Text = "Werkzeug-Version: ";
            // 
            // textBoxSchemaDB
            // 
            this.textBoxSchemaDB.BorderStyle = BorderStyle.None;
            this.textBoxSchemaDB.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSchemaDB.Location = new Point(14, 361);
            this.textBoxSchemaDB.Multiline = true;
            this.textBoxSchemaDB.Name = "textBoxSchemaDB";
            this.textBoxSchemaDB.ReadOnly = true;
            this.textBoxSchemaDB.Size = new Size(430, 72);
            this.textBoxSchemaDB.TabIndex = 9;
            this.textBoxSchemaDB.Text = "Schema-Datenbank: ";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Resources.Logo_64;
            this.pictureBox2.Location = new Point(26, 147);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(64, 64);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 8;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = ImageLayout.None;
            this.pictureBox1.Image = Resources.bast_logo_20230210;
            this.pictureBox1.Location = new Point(14, 92);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(88, 49);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // textBoxBeschreibung
            // 
            this.textBoxBeschreibung.BorderStyle = BorderStyle.None;
            this.textBoxBeschreibung.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxBeschreibung.Location = new Point(9, 49);
            this.textBoxBeschreibung.Multiline = true;
            this.textBoxBeschreibung.Name = "textBoxBeschreibung";
            this.textBoxBeschreibung.ReadOnly = true;
            this.textBoxBeschreibung.Size = new Size(435, 37);
            this.textBoxBeschreibung.TabIndex = 6;
            this.textBoxBeschreibung.Text = "Werkzeuge für die Untersuchung von OKSTRA-Daten, basierend auf der OKSTRA®-Klassenbibliothek (Oklabi)";
            // 
            // textBoxRealisierung
            // 
            this.textBoxRealisierung.BorderStyle = BorderStyle.None;
            this.textBoxRealisierung.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxRealisierung.Location = new Point(108, 161);
            this.textBoxRealisierung.Multiline = true;
            this.textBoxRealisierung.Name = "textBoxRealisierung";
            this.textBoxRealisierung.ReadOnly = true;
            this.textBoxRealisierung.Size = new Size(336, 42);
            this.textBoxRealisierung.TabIndex = 5;
            this.textBoxRealisierung.Text = "Realisierung:\r\nBeispielsoft AG, Musterstadt";
            // 
            // textBoxExpress
            // 
            this.textBoxExpress.BorderStyle = BorderStyle.None;
            this.textBoxExpress.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxExpress.Location = new Point(14, 338);
            this.textBoxExpress.Multiline = true;
            this.textBoxExpress.Name = "textBoxExpress";
            this.textBoxExpress.ReadOnly = true;
            this.textBoxExpress.Size = new Size(430, 20);
            this.textBoxExpress.TabIndex = 4;
            this.textBoxExpress.Text = "Express-Schema:";
            // 
            // textBoxHerausgeber
            // 
            this.textBoxHerausgeber.BorderStyle = BorderStyle.None;
            this.textBoxHerausgeber.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxHerausgeber.Location = new Point(108, 95);
            this.textBoxHerausgeber.Multiline = true;
            this.textBoxHerausgeber.Name = "textBoxHerausgeber";
            this.textBoxHerausgeber.ReadOnly = true;
            this.textBoxHerausgeber.Size = new Size(336, 42);
            this.textBoxHerausgeber.TabIndex = 3;
            this.textBoxHerausgeber.Text = "Herausgeber:\r\nBeispielamt Nord";
            // 
            // textBoxVersion
            // 
            this.textBoxVersion.BorderStyle = BorderStyle.None;
            this.textBoxVersion.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVersion.Location = new Point(14, 272);
            this.textBoxVersion.Multiline = true;
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            this.textBoxVersion.Size = new Size(430, 20);
            this.textBoxVersion.TabIndex = 2;
            this.textBoxVersion.Text = "Oklabi-Version: ";
            // 
            // textBoxÜberschrift1
            // 
            this.textBoxÜberschrift1.BorderStyle = BorderStyle.None;
            this.textBoxÜberschrift1.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxÜberschrift1.Location = new Point(8, 10);
            this.textBoxÜberschrift1.Multiline = true;
            this.textBoxÜberschrift1.Name = "textBoxÜberschrift1";
            this.textBoxÜberschrift1.ReadOnly = true;
            this.textBoxÜberschrift1.Size = new Size(436, 32);
            this.textBoxÜberschrift1.TabIndex = 1;
            this.textBoxÜberschrift1.Text = "OKSTRA-Werkzeug";
            this.textBoxÜberschrift1.TextAlign = HorizontalAlignment.Center;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonOpenSource);
            this.panel2.Controls.Add(this.buttonSchliessen);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 441);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(465, 40);
            this.panel2.TabIndex = 0;
            // 
            // buttonOpenSource
            // 
            this.buttonOpenSource.Location = new Point(107, 9);
            this.buttonOpenSource.Name = "buttonOpenSource";
            this.buttonOpenSource.Size = new Size(156, 23);
            this.buttonOpenSource.TabIndex = 1;
            this.buttonOpenSource.Text = "Open Source Versionen";
            this.buttonOpenSource.UseVisualStyleBackColor = true;
            this.buttonOpenSource.Click += new EventHandler(this.buttonOpenSource_Click);
            // 
            // buttonSchliessen
            // 
            this.buttonSchliessen.Location = new Point(9, 9);
            this.buttonSchliessen.Name = "buttonSchliessen";
            this.buttonSchliessen.Size = new Size(87, 23);
            this.buttonSchliessen.TabIndex = 0;
            this.buttonSchliessen.Text = "Schließen";
            this.buttonSchliessen.UseVisualStyleBackColor = true;
            this.buttonSchliessen.Click += new EventHandler(this.Schliesse);
            // 
            // NavigatorInfo
            // 
            this.ClientSize = new Size(465, 481);
            this.Controls.Add(this.panel1);
            this.Name = "NavigatorInfo";
            this.Text = "Information";
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
