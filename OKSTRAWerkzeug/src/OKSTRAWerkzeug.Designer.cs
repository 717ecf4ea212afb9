namespace OKSTRAWerkzeug
{
    partial class OKSTRAWerkzeug
    {
        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OKSTRAWerkzeug));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ladenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateiToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.wFSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sQLiteLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSpatiaLiteDB = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSpatiaLiteDBMitProtokoll = new System.Windows.Forms.ToolStripMenuItem();
            this.ausgebenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xMLFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.komprimierenXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wFSFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cTEFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.komprimierenCTEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sQLiteUnload = new System.Windows.Forms.ToolStripMenuItem();
            this.unloadSpatiaLiteDB = new System.Windows.Forms.ToolStripMenuItem();
            this.unloadSpatiaLiteDBMitProtokoll = new System.Windows.Forms.ToolStripMenuItem();
            this.checkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.beendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bearbeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statistikToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fürDatenbestandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fürDateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profilEditierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profilZeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prüfenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.grafischDarstellenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datenbestandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sVGDateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pNGDateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.migrierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transformierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hoehenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vorgabeHöhenwertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.anwendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pluginsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bestandAuswählenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datenbestandLeerenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sQLite = new System.Windows.Forms.ToolStripMenuItem();
            this.tabellenFürProfilAnlegen = new System.Windows.Forms.ToolStripMenuItem();
            this.tabellenFürProfilAnlegenMitProtokoll = new System.Windows.Forms.ToolStripMenuItem();
            this.openProfilEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.ansichtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profileOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardprofilToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profilBeiEinUndAusgabeVerwendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prüfungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fBAusDateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.schlüsseltabellenPrüfenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fehlendeReferenzenInXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.immerMeldenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.meldenWennPflichtangabeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nichtMeldenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.okstraVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.versionToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.navigatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.herkunftAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.impliziteAttributeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverseRelationenAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fehlerMarkierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.relationenRekursivVerfolgenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leereRelationenImBaumZeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leereRelationenInListeZeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBlockTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.fachbedeutungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.version16ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.version15ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.version14ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.version13ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ohneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bekannteFehlerUnterdrückenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ausgabeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normiertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chronologischToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ohneSortierungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gMLIDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.grafischeAnzeigeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardBrowserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.internetExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.koordinatensystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ausEingabeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gitterdateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.geometrieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kompatibilitätsmodusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.umgebungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mehrereDatenbeständeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hilfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hilfeAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.protokollToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.protokolldateiWählenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.oKSTRAImWebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.patternToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.imWerkzeugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.srsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fbvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelDialog = new System.Windows.Forms.Panel();
            this.panelOben = new System.Windows.Forms.Panel();
            this.panelInfoBox = new System.Windows.Forms.Panel();
            this.panelInfoBoxUnten = new System.Windows.Forms.Panel();
            this.listViewInfoBox = new System.Windows.Forms.ListView();
            this.infoBoxEigenschaft = new System.Windows.Forms.ColumnHeader();
            this.infoBoxWert = new System.Windows.Forms.ColumnHeader();
            this.panelInfoBoxOben = new System.Windows.Forms.Panel();
            this.buttonInfoDropOut = new System.Windows.Forms.Button();
            this.comboBoxBestände = new System.Windows.Forms.ComboBox();
            this.textBoxBestand = new System.Windows.Forms.TextBox();
            this.textBoxProfil = new System.Windows.Forms.TextBox();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.textBoxMeldungen = new System.Windows.Forms.TextBox();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.panelStatusLeft = new System.Windows.Forms.Panel();
            this.labelProgress = new System.Windows.Forms.Label();
            this.buttonStop = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.wFSFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vorgabeHöhenwertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.anwendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.panelDialog.SuspendLayout();
            this.panelOben.SuspendLayout();
            this.panelInfoBox.SuspendLayout();
            this.panelInfoBoxUnten.SuspendLayout();
            this.panelInfoBoxOben.SuspendLayout();
            this.panelUnten.SuspendLayout();
            this.panelStatus.SuspendLayout();
            this.panelStatusLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem,
            this.bearbeitenToolStripMenuItem,
            this.ansichtToolStripMenuItem,
            this.hilfeToolStripMenuItem,
            this.patternToolStripTextBox});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(414, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ladenToolStripMenuItem,
            this.ausgebenToolStripMenuItem,
            this.checkToolStripMenuItem,
            this.toolStripSeparator1,
            this.beendenToolStripMenuItem});
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            this.dateiToolStripMenuItem.Size = new System.Drawing.Size(49, 21);
            this.dateiToolStripMenuItem.Text = "Datei";
            // 
            // ladenToolStripMenuItem
            // 
            this.ladenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem1,
            this.wFSToolStripMenuItem,
            this.sQLiteLoad});
            this.ladenToolStripMenuItem.Name = "ladenToolStripMenuItem";
            this.ladenToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.ladenToolStripMenuItem.Text = "Daten laden";
            this.ladenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.laden_DropDownOpening);
            // 
            // dateiToolStripMenuItem1
            // 
            this.dateiToolStripMenuItem1.Name = "dateiToolStripMenuItem1";
            this.dateiToolStripMenuItem1.Size = new System.Drawing.Size(123, 22);
            this.dateiToolStripMenuItem1.Text = "Datei...";
            this.dateiToolStripMenuItem1.Click += new System.EventHandler(this.ÖffneDatei_Click);
            // 
            // wFSToolStripMenuItem
            // 
            this.wFSToolStripMenuItem.Name = "wFSToolStripMenuItem";
            this.wFSToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.wFSToolStripMenuItem.Text = "WFS...";
            this.wFSToolStripMenuItem.Click += new System.EventHandler(this.wFSToolStripMenuItem_Click);
            // 
            // sQLiteLoad
            // 
            this.sQLiteLoad.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadSpatiaLiteDB,
            this.loadSpatiaLiteDBMitProtokoll});
            this.sQLiteLoad.Name = "sQLiteLoad";
            this.sQLiteLoad.Size = new System.Drawing.Size(123, 22);
            this.sQLiteLoad.Text = "SQLite...";
            // 
            // loadSpatiaLiteDB
            // 
            this.loadSpatiaLiteDB.Name = "loadSpatiaLiteDB";
            this.loadSpatiaLiteDB.Size = new System.Drawing.Size(228, 22);
            this.loadSpatiaLiteDB.Text = "SpatiaLite-DB";
            this.loadSpatiaLiteDB.Click += new System.EventHandler(this.sQLiteToolStripMenuItem_Click);
            // 
            // loadSpatiaLiteDBMitProtokoll
            // 
            this.loadSpatiaLiteDBMitProtokoll.Name = "loadSpatiaLiteDBMitProtokoll";
            this.loadSpatiaLiteDBMitProtokoll.Size = new System.Drawing.Size(228, 22);
            this.loadSpatiaLiteDBMitProtokoll.Text = "SpatiaLite-DB mit Protokoll";
            this.loadSpatiaLiteDBMitProtokoll.Click += new System.EventHandler(this.sQLiteToolStripMenuItem_Click);
            // 
            // ausgebenToolStripMenuItem
            // 
            this.ausgebenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xMLFormatToolStripMenuItem,
            this.komprimierenXMLToolStripMenuItem,
            this.wFSFormatToolStripMenuItem,
            this.cTEFormatToolStripMenuItem,
            this.komprimierenCTEToolStripMenuItem,
            this.sQLiteUnload});
            this.ausgebenToolStripMenuItem.Name = "ausgebenToolStripMenuItem";
            this.ausgebenToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.ausgebenToolStripMenuItem.Text = "Daten ausgeben...";
            this.ausgebenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.entladen_DropDownOpening);
            this.ausgebenToolStripMenuItem.Click += new System.EventHandler(this.ausgeben_Click);
            // 
            // xMLFormatToolStripMenuItem
            // 
            this.xMLFormatToolStripMenuItem.Checked = true;
            this.xMLFormatToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.xMLFormatToolStripMenuItem.Name = "xMLFormatToolStripMenuItem";
            this.xMLFormatToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.xMLFormatToolStripMenuItem.Text = "XML-Format...";
            this.xMLFormatToolStripMenuItem.Click += new System.EventHandler(this.xmlEntladen_Click);
            // 
            // komprimierenXMLToolStripMenuItem
            // 
            this.komprimierenXMLToolStripMenuItem.Name = "komprimierenXMLToolStripMenuItem";
            this.komprimierenXMLToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.komprimierenXMLToolStripMenuItem.Text = "XML Komprimiert...";
            this.komprimierenXMLToolStripMenuItem.Click += new System.EventHandler(this.xmlEntladen_Click);
            // 
            // wFSFormatToolStripMenuItem
            // 
            this.wFSFormatToolStripMenuItem.Enabled = false;
            this.wFSFormatToolStripMenuItem.Name = "wFSFormatToolStripMenuItem";
            this.wFSFormatToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.wFSFormatToolStripMenuItem.Text = "WFS-Format...";
            this.wFSFormatToolStripMenuItem.Visible = false;
            this.wFSFormatToolStripMenuItem.Click += new System.EventHandler(this.xmlEntladen_Click);
            // 
            // cTEFormatToolStripMenuItem
            // 
            this.cTEFormatToolStripMenuItem.Name = "cTEFormatToolStripMenuItem";
            this.cTEFormatToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.cTEFormatToolStripMenuItem.Text = "CTE-Format...";
            this.cTEFormatToolStripMenuItem.Click += new System.EventHandler(this.cteEntladen_Click);
            // 
            // komprimierenCTEToolStripMenuItem
            // 
            this.komprimierenCTEToolStripMenuItem.Name = "komprimierenCTEToolStripMenuItem";
            this.komprimierenCTEToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.komprimierenCTEToolStripMenuItem.Text = "CTE Komprimiert...";
            this.komprimierenCTEToolStripMenuItem.Click += new System.EventHandler(this.cteEntladen_Click);
            // 
            // sQLiteUnload
            // 
            this.sQLiteUnload.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.unloadSpatiaLiteDB,
            this.unloadSpatiaLiteDBMitProtokoll});
            this.sQLiteUnload.Name = "sQLiteUnload";
            this.sQLiteUnload.Size = new System.Drawing.Size(184, 22);
            this.sQLiteUnload.Text = "SQLite...";
            // 
            // unloadSpatiaLiteDB
            // 
            this.unloadSpatiaLiteDB.Name = "unloadSpatiaLiteDB";
            this.unloadSpatiaLiteDB.Size = new System.Drawing.Size(228, 22);
            this.unloadSpatiaLiteDB.Text = "SpatiaLite-DB";
            this.unloadSpatiaLiteDB.Click += new System.EventHandler(this.spatialiteEntladen_click);
            // 
            // unloadSpatiaLiteDBMitProtokoll
            // 
            this.unloadSpatiaLiteDBMitProtokoll.Name = "unloadSpatiaLiteDBMitProtokoll";
            this.unloadSpatiaLiteDBMitProtokoll.Size = new System.Drawing.Size(228, 22);
            this.unloadSpatiaLiteDBMitProtokoll.Text = "SpatiaLite-DB mit Protokoll";
            this.unloadSpatiaLiteDBMitProtokoll.Click += new System.EventHandler(this.spatialiteEntladen_click);
            // 
            // checkToolStripMenuItem
            // 
            this.checkToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkFileToolStripMenuItem});
            this.checkToolStripMenuItem.Name = "checkToolStripMenuItem";
            this.checkToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.checkToolStripMenuItem.Text = "Prüfsumme...";
            // 
            // checkFileToolStripMenuItem
            // 
            this.checkFileToolStripMenuItem.Name = "checkFileToolStripMenuItem";
            this.checkFileToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.checkFileToolStripMenuItem.Text = "Datei...";
            this.checkFileToolStripMenuItem.Click += new System.EventHandler(this.checkFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(176, 6);
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.beendenToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.beendenToolStripMenuItem.Text = "Beenden";
            this.beendenToolStripMenuItem.Click += new System.EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // bearbeitenToolStripMenuItem
            // 
            this.bearbeitenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statistikToolStripMenuItem,
            this.navigierenToolStripMenuItem,
            this.profilEditierenToolStripMenuItem,
            this.profilZeigenToolStripMenuItem,
            this.prüfenToolStripMenuItem,
            this.grafischDarstellenToolStripMenuItem,
            this.migrierenToolStripMenuItem,
            this.transformierenToolStripMenuItem,
            this.hoehenToolStripMenuItem,
            this.vorgabeHöhenwertToolStripMenuItem,
            this.pluginsToolStripMenuItem,
            this.bestandAuswählenToolStripMenuItem,
            this.datenbestandLeerenToolStripMenuItem,
            this.sQLite,
            this.openProfilEditor});
            this.bearbeitenToolStripMenuItem.Name = "bearbeitenToolStripMenuItem";
            this.bearbeitenToolStripMenuItem.Size = new System.Drawing.Size(81, 21);
            this.bearbeitenToolStripMenuItem.Text = "Bearbeiten";
            this.bearbeitenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.bearbeiten_DropDownOpening);
            // 
            // statistikToolStripMenuItem
            // 
            this.statistikToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fürDatenbestandToolStripMenuItem,
            this.fürDateiToolStripMenuItem});
            this.statistikToolStripMenuItem.Name = "statistikToolStripMenuItem";
            this.statistikToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.statistikToolStripMenuItem.Text = "Statistik...";
            // 
            // fürDatenbestandToolStripMenuItem
            // 
            this.fürDatenbestandToolStripMenuItem.Name = "fürDatenbestandToolStripMenuItem";
            this.fürDatenbestandToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.fürDatenbestandToolStripMenuItem.Text = "Datenbestand...";
            this.fürDatenbestandToolStripMenuItem.Click += new System.EventHandler(this.statistikToolStripMenuItem_Click);
            // 
            // fürDateiToolStripMenuItem
            // 
            this.fürDateiToolStripMenuItem.Name = "fürDateiToolStripMenuItem";
            this.fürDateiToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.fürDateiToolStripMenuItem.Text = "Datei...";
            this.fürDateiToolStripMenuItem.Click += new System.EventHandler(this.statistikToolStripMenuItem_Click);
            // 
            // navigierenToolStripMenuItem
            // 
            this.navigierenToolStripMenuItem.Name = "navigierenToolStripMenuItem";
            this.navigierenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.navigierenToolStripMenuItem.Text = "Navigieren...";
            this.navigierenToolStripMenuItem.Click += new System.EventHandler(this.navigierenToolStripMenuItem_Click);
            // 
            // profilEditierenToolStripMenuItem
            // 
            this.profilEditierenToolStripMenuItem.Enabled = false;
            this.profilEditierenToolStripMenuItem.Name = "profilEditierenToolStripMenuItem";
            this.profilEditierenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.profilEditierenToolStripMenuItem.Text = "Profil editieren...";
            this.profilEditierenToolStripMenuItem.Visible = false;
            this.profilEditierenToolStripMenuItem.Click += new System.EventHandler(this.profilEditierenToolStripMenuItem_Click);
            // 
            // profilZeigenToolStripMenuItem
            // 
            this.profilZeigenToolStripMenuItem.Enabled = false;
            this.profilZeigenToolStripMenuItem.Name = "profilZeigenToolStripMenuItem";
            this.profilZeigenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.profilZeigenToolStripMenuItem.Text = "Profil anzeigen...";
            this.profilZeigenToolStripMenuItem.Visible = false;
            this.profilZeigenToolStripMenuItem.Click += new System.EventHandler(this.profilZeigenToolStripMenuItem_Click);
            // 
            // prüfenToolStripMenuItem
            // 
            this.prüfenToolStripMenuItem.Name = "prüfenToolStripMenuItem";
            this.prüfenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.prüfenToolStripMenuItem.Text = "Prüfen...";
            this.prüfenToolStripMenuItem.Click += new System.EventHandler(this.prüfenToolStripMenuItem_Click);
            // 
            // grafischDarstellenToolStripMenuItem
            // 
            this.grafischDarstellenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.datenbestandToolStripMenuItem,
            this.sVGDateiToolStripMenuItem,
            this.pNGDateiToolStripMenuItem});
            this.grafischDarstellenToolStripMenuItem.Name = "grafischDarstellenToolStripMenuItem";
            this.grafischDarstellenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.grafischDarstellenToolStripMenuItem.Text = "Grafisch darstellen...";
            // 
            // datenbestandToolStripMenuItem
            // 
            this.datenbestandToolStripMenuItem.Name = "datenbestandToolStripMenuItem";
            this.datenbestandToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.datenbestandToolStripMenuItem.Text = "Datenbestand...";
            this.datenbestandToolStripMenuItem.ToolTipText = "Daten im Browser anzeigen";
            this.datenbestandToolStripMenuItem.Click += new System.EventHandler(this.datenbestandToolStripMenuItem_Click);
            // 
            // sVGDateiToolStripMenuItem
            // 
            this.sVGDateiToolStripMenuItem.Name = "sVGDateiToolStripMenuItem";
            this.sVGDateiToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.sVGDateiToolStripMenuItem.Text = "SVG-Datei anzeigen...";
            this.sVGDateiToolStripMenuItem.ToolTipText = "Öffne vorhandene SVG-Datei";
            this.sVGDateiToolStripMenuItem.Click += new System.EventHandler(this.sVGDateiToolStripMenuItem_Click);
            // 
            // pNGDateiToolStripMenuItem
            // 
            this.pNGDateiToolStripMenuItem.Name = "pNGDateiToolStripMenuItem";
            this.pNGDateiToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.pNGDateiToolStripMenuItem.Text = "PNG-Datei anzeigen...";
            this.pNGDateiToolStripMenuItem.ToolTipText = "Zeigt PNG-Datei an (Anwendung für Bildbetrachtung erforderlich)";
            this.pNGDateiToolStripMenuItem.Click += new System.EventHandler(this.pNGDateiToolStripMenuItem_Click);
            // 
            // migrierenToolStripMenuItem
            // 
            this.migrierenToolStripMenuItem.Name = "migrierenToolStripMenuItem";
            this.migrierenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.migrierenToolStripMenuItem.Text = "Migrieren...";
            this.migrierenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.migrieren_DropDownOpening);
            // 
            // transformierenToolStripMenuItem
            // 
            this.transformierenToolStripMenuItem.Name = "transformierenToolStripMenuItem";
            this.transformierenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.transformierenToolStripMenuItem.Text = "Koordinatensystem...";
            this.transformierenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.transformierenToolStripMenuItem_DropDownOpening);
            // 
            // hoehenToolStripMenuItem
            // 
            this.hoehenToolStripMenuItem.Enabled = false;
            this.hoehenToolStripMenuItem.Name = "hoehenToolStripMenuItem";
            this.hoehenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.hoehenToolStripMenuItem.Text = "Höhensystem...";
            this.hoehenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.hoehenToolStripMenuItem_DropDownOpening);
            // 
            // vorgabeHöhenwertToolStripMenuItem
            // 
            this.vorgabeHöhenwertToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.anwendenToolStripMenuItem});
            this.vorgabeHöhenwertToolStripMenuItem.Name = "vorgabeHöhenwertToolStripMenuItem";
            this.vorgabeHöhenwertToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.vorgabeHöhenwertToolStripMenuItem.Text = "Vorgabe Höhenwert";
            // 
            // anwendenToolStripMenuItem
            // 
            this.anwendenToolStripMenuItem.Name = "anwendenToolStripMenuItem";
            this.anwendenToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.anwendenToolStripMenuItem.Text = "Anwenden";
            this.anwendenToolStripMenuItem.Click += new System.EventHandler(this.anwendenToolStripMenuItem_Click);
            // 
            // pluginsToolStripMenuItem
            // 
            this.pluginsToolStripMenuItem.Enabled = false;
            this.pluginsToolStripMenuItem.Name = "pluginsToolStripMenuItem";
            this.pluginsToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.pluginsToolStripMenuItem.Text = "Plugins...";
            this.pluginsToolStripMenuItem.Visible = false;
            // 
            // bestandAuswählenToolStripMenuItem
            // 
            this.bestandAuswählenToolStripMenuItem.Enabled = false;
            this.bestandAuswählenToolStripMenuItem.Name = "bestandAuswählenToolStripMenuItem";
            this.bestandAuswählenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.bestandAuswählenToolStripMenuItem.Text = "Bestand auswählen...";
            this.bestandAuswählenToolStripMenuItem.Visible = false;
            this.bestandAuswählenToolStripMenuItem.Click += new System.EventHandler(this.bestandAuswählenToolStripMenuItem_Click);
            // 
            // datenbestandLeerenToolStripMenuItem
            // 
            this.datenbestandLeerenToolStripMenuItem.Name = "datenbestandLeerenToolStripMenuItem";
            this.datenbestandLeerenToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.datenbestandLeerenToolStripMenuItem.Text = "Datenbestand leeren";
            this.datenbestandLeerenToolStripMenuItem.Click += new System.EventHandler(this.datenbestandLeerenToolStripMenuItem_Click);
            // 
            // sQLite
            // 
            this.sQLite.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tabellenFürProfilAnlegen,
            this.tabellenFürProfilAnlegenMitProtokoll});
            this.sQLite.Name = "sQLite";
            this.sQLite.Size = new System.Drawing.Size(196, 22);
            this.sQLite.Text = "SQLite...";
            // 
            // tabellenFürProfilAnlegen
            // 
            this.tabellenFürProfilAnlegen.Name = "tabellenFürProfilAnlegen";
            this.tabellenFürProfilAnlegen.Size = new System.Drawing.Size(299, 22);
            this.tabellenFürProfilAnlegen.Text = "Tabellen für Profil anlegen";
            this.tabellenFürProfilAnlegen.Click += new System.EventHandler(this.Entlade_Profil);
            // 
            // tabellenFürProfilAnlegenMitProtokoll
            // 
            this.tabellenFürProfilAnlegenMitProtokoll.Name = "tabellenFürProfilAnlegenMitProtokoll";
            this.tabellenFürProfilAnlegenMitProtokoll.Size = new System.Drawing.Size(299, 22);
            this.tabellenFürProfilAnlegenMitProtokoll.Text = "Tabellen für Profil anlegen mit Protokoll";
            this.tabellenFürProfilAnlegenMitProtokoll.Click += new System.EventHandler(this.Entlade_Profil);
            // 
            // openProfilEditor
            // 
            this.openProfilEditor.Name = "openProfilEditor";
            this.openProfilEditor.Size = new System.Drawing.Size(196, 22);
            this.openProfilEditor.Text = "Profileditor...";
            this.openProfilEditor.Click += new System.EventHandler(this.openProfilEditor_Click);
            // 
            // ansichtToolStripMenuItem
            // 
            this.ansichtToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.profileOpenToolStripMenuItem,
            this.profileToolStripMenuItem,
            this.prüfungToolStripMenuItem,
            this.okstraVersionToolStripMenuItem,
            this.navigatorToolStripMenuItem,
            this.fachbedeutungenToolStripMenuItem,
            this.ausgabeToolStripMenuItem,
            this.grafischeAnzeigeToolStripMenuItem,
            this.koordinatensystemToolStripMenuItem,
            this.geometrieToolStripMenuItem,
            this.umgebungToolStripMenuItem,
            this.mehrereDatenbeständeToolStripMenuItem});
            this.ansichtToolStripMenuItem.Name = "ansichtToolStripMenuItem";
            this.ansichtToolStripMenuItem.Size = new System.Drawing.Size(94, 21);
            this.ansichtToolStripMenuItem.Text = "Einstellungen";
            this.ansichtToolStripMenuItem.DropDownOpening += new System.EventHandler(this.ansicht_DropDownOpening);
            // 
            // profileOpenToolStripMenuItem
            // 
            this.profileOpenToolStripMenuItem.Name = "profileOpenToolStripMenuItem";
            this.profileOpenToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.profileOpenToolStripMenuItem.Text = "Profildatei einbinden...";
            this.profileOpenToolStripMenuItem.Click += new System.EventHandler(this.profileOpenToolStripMenuItem_Click);
            // 
            // profileToolStripMenuItem
            // 
            this.profileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.standardprofilToolStripMenuItem,
            this.profilBeiEinUndAusgabeVerwendenToolStripMenuItem});
            this.profileToolStripMenuItem.Name = "profileToolStripMenuItem";
            this.profileToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.profileToolStripMenuItem.Text = "Profile...";
            this.profileToolStripMenuItem.ToolTipText = "Vordefiniertes Profil auswählen";
            this.profileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.profile_DropDownOpening);
            this.profileToolStripMenuItem.DropDownOpened += new System.EventHandler(this.profile_DropDownOpened);
            // 
            // standardprofilToolStripMenuItem
            // 
            this.standardprofilToolStripMenuItem.Name = "standardprofilToolStripMenuItem";
            this.standardprofilToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.standardprofilToolStripMenuItem.Text = "Standardprofil";
            // 
            // profilBeiEinUndAusgabeVerwendenToolStripMenuItem
            // 
            this.profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Name = "profilBeiEinUndAusgabeVerwendenToolStripMenuItem";
            this.profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Text = "Profil verwenden";
            this.profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Click += new System.EventHandler(this.daten_profil_Click);
            // 
            // prüfungToolStripMenuItem
            // 
            this.prüfungToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fBAusDateiToolStripMenuItem,
            this.schlüsseltabellenPrüfenToolStripMenuItem,
            this.fehlendeReferenzenInXMLToolStripMenuItem});
            this.prüfungToolStripMenuItem.Name = "prüfungToolStripMenuItem";
            this.prüfungToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.prüfungToolStripMenuItem.Text = "Prüfung";
            // 
            // fBAusDateiToolStripMenuItem
            // 
            this.fBAusDateiToolStripMenuItem.Checked = true;
            this.fBAusDateiToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fBAusDateiToolStripMenuItem.Name = "fBAusDateiToolStripMenuItem";
            this.fBAusDateiToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
            this.fBAusDateiToolStripMenuItem.Text = "FB-Version aus Datei";
            this.fBAusDateiToolStripMenuItem.Click += new System.EventHandler(this.FBVersionAusDatei_Click);
            // 
            // schlüsseltabellenPrüfenToolStripMenuItem
            // 
            this.schlüsseltabellenPrüfenToolStripMenuItem.Checked = true;
            this.schlüsseltabellenPrüfenToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.schlüsseltabellenPrüfenToolStripMenuItem.Name = "schlüsseltabellenPrüfenToolStripMenuItem";
            this.schlüsseltabellenPrüfenToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
            this.schlüsseltabellenPrüfenToolStripMenuItem.Text = "Schlüsseltabellen prüfen";
            this.schlüsseltabellenPrüfenToolStripMenuItem.Click += new System.EventHandler(this.schlüsseltabellenPrüfenToolStripMenuItem_Click);
            // 
            // fehlendeReferenzenInXMLToolStripMenuItem
            // 
            this.fehlendeReferenzenInXMLToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.immerMeldenToolStripMenuItem,
            this.meldenWennPflichtangabeToolStripMenuItem,
            this.nichtMeldenToolStripMenuItem});
            this.fehlendeReferenzenInXMLToolStripMenuItem.Name = "fehlendeReferenzenInXMLToolStripMenuItem";
            this.fehlendeReferenzenInXMLToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
            this.fehlendeReferenzenInXMLToolStripMenuItem.Text = "Fehlende Referenzen in XML...";
            // 
            // immerMeldenToolStripMenuItem
            // 
            this.immerMeldenToolStripMenuItem.Name = "immerMeldenToolStripMenuItem";
            this.immerMeldenToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            this.immerMeldenToolStripMenuItem.Text = "Immer melden";
            this.immerMeldenToolStripMenuItem.Click += new System.EventHandler(this.immerMeldenToolStripMenuItem_Click);
            // 
            // meldenWennPflichtangabeToolStripMenuItem
            // 
            this.meldenWennPflichtangabeToolStripMenuItem.Checked = true;
            this.meldenWennPflichtangabeToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.meldenWennPflichtangabeToolStripMenuItem.Name = "meldenWennPflichtangabeToolStripMenuItem";
            this.meldenWennPflichtangabeToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            this.meldenWennPflichtangabeToolStripMenuItem.Text = "Melden wenn Pflichtangabe";
            this.meldenWennPflichtangabeToolStripMenuItem.Click += new System.EventHandler(this.meldenWennPflichtangabeToolStripMenuItem_Click);
            // 
            // nichtMeldenToolStripMenuItem
            // 
            this.nichtMeldenToolStripMenuItem.Name = "nichtMeldenToolStripMenuItem";
            this.nichtMeldenToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            this.nichtMeldenToolStripMenuItem.Text = "Nicht melden";
            this.nichtMeldenToolStripMenuItem.Click += new System.EventHandler(this.nichtMeldenToolStripMenuItem_Click);
            // 
            // okstraVersionToolStripMenuItem
            // 
            this.okstraVersionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.versionToolStripTextBox});
            this.okstraVersionToolStripMenuItem.Name = "okstraVersionToolStripMenuItem";
            this.okstraVersionToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.okstraVersionToolStripMenuItem.Text = "Fachmodell-Version";
            // 
            // versionToolStripTextBox
            // 
            this.versionToolStripTextBox.Enabled = false;
            this.versionToolStripTextBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.versionToolStripTextBox.Name = "versionToolStripTextBox";
            this.versionToolStripTextBox.Size = new System.Drawing.Size(100, 23);
            this.versionToolStripTextBox.Text = "Version";
            // 
            // navigatorToolStripMenuItem
            // 
            this.navigatorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.herkunftAnzeigenToolStripMenuItem,
            this.impliziteAttributeToolStripMenuItem,
            this.inverseRelationenAnzeigenToolStripMenuItem,
            this.fehlerMarkierenToolStripMenuItem,
            this.relationenRekursivVerfolgenToolStripMenuItem,
            this.leereRelationenImBaumZeigenToolStripMenuItem,
            this.leereRelationenInListeZeigenToolStripMenuItem,
            this.toolStripBlockTextBox});
            this.navigatorToolStripMenuItem.Name = "navigatorToolStripMenuItem";
            this.navigatorToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.navigatorToolStripMenuItem.Text = "Navigator";
            // 
            // herkunftAnzeigenToolStripMenuItem
            // 
            this.herkunftAnzeigenToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.herkunftAnzeigenToolStripMenuItem.Checked = true;
            this.herkunftAnzeigenToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.herkunftAnzeigenToolStripMenuItem.Name = "herkunftAnzeigenToolStripMenuItem";
            this.herkunftAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.herkunftAnzeigenToolStripMenuItem.Text = "Herkunft anzeigen";
            this.herkunftAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.Herkunft_Click);
            // 
            // impliziteAttributeToolStripMenuItem
            // 
            this.impliziteAttributeToolStripMenuItem.Checked = true;
            this.impliziteAttributeToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.impliziteAttributeToolStripMenuItem.Name = "impliziteAttributeToolStripMenuItem";
            this.impliziteAttributeToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.impliziteAttributeToolStripMenuItem.Text = "Künstliche Eigenschaften anzeigen";
            this.impliziteAttributeToolStripMenuItem.Click += new System.EventHandler(this.Implizit_Click);
            // 
            // inverseRelationenAnzeigenToolStripMenuItem
            // 
            this.inverseRelationenAnzeigenToolStripMenuItem.Checked = true;
            this.inverseRelationenAnzeigenToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.inverseRelationenAnzeigenToolStripMenuItem.Name = "inverseRelationenAnzeigenToolStripMenuItem";
            this.inverseRelationenAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.inverseRelationenAnzeigenToolStripMenuItem.Text = "Inverse Relationen anzeigen";
            this.inverseRelationenAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.Umkehr_Click);
            // 
            // fehlerMarkierenToolStripMenuItem
            // 
            this.fehlerMarkierenToolStripMenuItem.Name = "fehlerMarkierenToolStripMenuItem";
            this.fehlerMarkierenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.fehlerMarkierenToolStripMenuItem.Text = "Fehler markieren";
            this.fehlerMarkierenToolStripMenuItem.Click += new System.EventHandler(this.fehlerMarkierenToolStripMenuItem_Click);
            // 
            // relationenRekursivVerfolgenToolStripMenuItem
            // 
            this.relationenRekursivVerfolgenToolStripMenuItem.Name = "relationenRekursivVerfolgenToolStripMenuItem";
            this.relationenRekursivVerfolgenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.relationenRekursivVerfolgenToolStripMenuItem.Text = "Relationen rekursiv verfolgen";
            this.relationenRekursivVerfolgenToolStripMenuItem.Click += new System.EventHandler(this.Rekursiv_Click);
            // 
            // leereRelationenImBaumZeigenToolStripMenuItem
            // 
            this.leereRelationenImBaumZeigenToolStripMenuItem.Checked = true;
            this.leereRelationenImBaumZeigenToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.leereRelationenImBaumZeigenToolStripMenuItem.Name = "leereRelationenImBaumZeigenToolStripMenuItem";
            this.leereRelationenImBaumZeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.leereRelationenImBaumZeigenToolStripMenuItem.Text = "Leere Knoten im Baum zeigen";
            this.leereRelationenImBaumZeigenToolStripMenuItem.Click += new System.EventHandler(this.leereRelationenImBaumZeigenToolStripMenuItem_Click);
            // 
            // leereRelationenInListeZeigenToolStripMenuItem
            // 
            this.leereRelationenInListeZeigenToolStripMenuItem.Name = "leereRelationenInListeZeigenToolStripMenuItem";
            this.leereRelationenInListeZeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.leereRelationenInListeZeigenToolStripMenuItem.Text = "Leere Einträge in Liste zeigen";
            this.leereRelationenInListeZeigenToolStripMenuItem.Click += new System.EventHandler(this.leereRelationenInListeZeigenToolStripMenuItem_Click);
            // 
            // toolStripBlockTextBox
            // 
            this.toolStripBlockTextBox.AcceptsReturn = true;
            this.toolStripBlockTextBox.AcceptsTab = true;
            this.toolStripBlockTextBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripBlockTextBox.Name = "toolStripBlockTextBox";
            this.toolStripBlockTextBox.Size = new System.Drawing.Size(150, 23);
            this.toolStripBlockTextBox.Text = "25 weitere Elemente zeigen";
            this.toolStripBlockTextBox.ToolTipText = "Blockgröße";
            this.toolStripBlockTextBox.Enter += new System.EventHandler(this.SetzeBlockgröße);
            this.toolStripBlockTextBox.MouseLeave += new System.EventHandler(this.ÜbernimmBlockgröße);
            this.toolStripBlockTextBox.TextChanged += new System.EventHandler(this.PrüfeBlockgröße);
            // 
            // fachbedeutungenToolStripMenuItem
            // 
            this.fachbedeutungenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.version16ToolStripMenuItem,
            this.version15ToolStripMenuItem,
            this.version14ToolStripMenuItem,
            this.version13ToolStripMenuItem,
            this.ohneToolStripMenuItem,
            this.bekannteFehlerUnterdrückenToolStripMenuItem});
            this.fachbedeutungenToolStripMenuItem.Name = "fachbedeutungenToolStripMenuItem";
            this.fachbedeutungenToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.fachbedeutungenToolStripMenuItem.Text = "Fachbedeutungen";
            this.fachbedeutungenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fb_DropDownOpening);
            // 
            // version16ToolStripMenuItem
            // 
            this.version16ToolStripMenuItem.Name = "version16ToolStripMenuItem";
            this.version16ToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.version16ToolStripMenuItem.Text = "Version 1.6";
            // 
            // version15ToolStripMenuItem
            // 
            this.version15ToolStripMenuItem.Name = "version15ToolStripMenuItem";
            this.version15ToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.version15ToolStripMenuItem.Text = "Version 1.5";
            // 
            // version14ToolStripMenuItem
            // 
            this.version14ToolStripMenuItem.Name = "version14ToolStripMenuItem";
            this.version14ToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.version14ToolStripMenuItem.Text = "Version 1.4";
            // 
            // version13ToolStripMenuItem
            // 
            this.version13ToolStripMenuItem.Name = "version13ToolStripMenuItem";
            this.version13ToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.version13ToolStripMenuItem.Text = "Version 1.3";
            // 
            // ohneToolStripMenuItem
            // 
            this.ohneToolStripMenuItem.Name = "ohneToolStripMenuItem";
            this.ohneToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.ohneToolStripMenuItem.Text = "ohne Prüfung";
            this.ohneToolStripMenuItem.Click += new System.EventHandler(this.OhneFBListe_Click);
            // 
            // bekannteFehlerUnterdrückenToolStripMenuItem
            // 
            this.bekannteFehlerUnterdrückenToolStripMenuItem.Checked = true;
            this.bekannteFehlerUnterdrückenToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.bekannteFehlerUnterdrückenToolStripMenuItem.Name = "bekannteFehlerUnterdrückenToolStripMenuItem";
            this.bekannteFehlerUnterdrückenToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.bekannteFehlerUnterdrückenToolStripMenuItem.Text = "einfache Prüfung";
            this.bekannteFehlerUnterdrückenToolStripMenuItem.Click += new System.EventHandler(this.FbFehlerUnterdrücken_Click);
            // 
            // ausgabeToolStripMenuItem
            // 
            this.ausgabeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normiertToolStripMenuItem,
            this.chronologischToolStripMenuItem,
            this.ohneSortierungToolStripMenuItem,
            this.gMLIDToolStripMenuItem});
            this.ausgabeToolStripMenuItem.Name = "ausgabeToolStripMenuItem";
            this.ausgabeToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.ausgabeToolStripMenuItem.Text = "Ausgabe";
            // 
            // normiertToolStripMenuItem
            // 
            this.normiertToolStripMenuItem.Name = "normiertToolStripMenuItem";
            this.normiertToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.normiertToolStripMenuItem.Text = "Normiert";
            this.normiertToolStripMenuItem.Click += new System.EventHandler(this.normiertToolStripMenuItem_Click);
            // 
            // chronologischToolStripMenuItem
            // 
            this.chronologischToolStripMenuItem.Name = "chronologischToolStripMenuItem";
            this.chronologischToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.chronologischToolStripMenuItem.Text = "Chronologisch";
            this.chronologischToolStripMenuItem.Click += new System.EventHandler(this.chronologischToolStripMenuItem_Click);
            // 
            // ohneSortierungToolStripMenuItem
            // 
            this.ohneSortierungToolStripMenuItem.Name = "ohneSortierungToolStripMenuItem";
            this.ohneSortierungToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.ohneSortierungToolStripMenuItem.Text = "Ohne Sortierung";
            this.ohneSortierungToolStripMenuItem.Click += new System.EventHandler(this.ohneSortierungToolStripMenuItem_Click);
            // 
            // gMLIDToolStripMenuItem
            // 
            this.gMLIDToolStripMenuItem.Name = "gMLIDToolStripMenuItem";
            this.gMLIDToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.gMLIDToolStripMenuItem.Text = "GML-ID";
            this.gMLIDToolStripMenuItem.Click += new System.EventHandler(this.gmlidSortierungToolStripMenuItem_Click);
            // 
            // grafischeAnzeigeToolStripMenuItem
            // 
            this.grafischeAnzeigeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.standardBrowserToolStripMenuItem,
            this.internetExplorerToolStripMenuItem});
            this.grafischeAnzeigeToolStripMenuItem.Name = "grafischeAnzeigeToolStripMenuItem";
            this.grafischeAnzeigeToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.grafischeAnzeigeToolStripMenuItem.Text = "Grafische Anzeige";
            // 
            // standardBrowserToolStripMenuItem
            // 
            this.standardBrowserToolStripMenuItem.Checked = true;
            this.standardBrowserToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.standardBrowserToolStripMenuItem.Name = "standardBrowserToolStripMenuItem";
            this.standardBrowserToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.standardBrowserToolStripMenuItem.Text = "Standard-Browser";
            this.standardBrowserToolStripMenuItem.Click += new System.EventHandler(this.standardBrowserToolStripMenuItem_Click);
            // 
            // internetExplorerToolStripMenuItem
            // 
            this.internetExplorerToolStripMenuItem.Enabled = false;
            this.internetExplorerToolStripMenuItem.Name = "internetExplorerToolStripMenuItem";
            this.internetExplorerToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.internetExplorerToolStripMenuItem.Text = "MS Edge";
            this.internetExplorerToolStripMenuItem.Click += new System.EventHandler(this.internetExplorerToolStripMenuItem_Click);
            this.internetExplorerToolStripMenuItem.Visible = false;
            // 
            // koordinatensystemToolStripMenuItem
            // 
            this.koordinatensystemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ausEingabeToolStripMenuItem,
            this.gitterdateiToolStripMenuItem});
            this.koordinatensystemToolStripMenuItem.Name = "koordinatensystemToolStripMenuItem";
            this.koordinatensystemToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.koordinatensystemToolStripMenuItem.Text = "Koordinatensystem";
            this.koordinatensystemToolStripMenuItem.DropDownOpening += new System.EventHandler(this.koordinatensystemToolStripMenuItem_DropDownOpening);
            // 
            // ausEingabeToolStripMenuItem
            // 
            this.ausEingabeToolStripMenuItem.Checked = true;
            this.ausEingabeToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ausEingabeToolStripMenuItem.Name = "ausEingabeToolStripMenuItem";
            this.ausEingabeToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.ausEingabeToolStripMenuItem.Text = "Aus Eingabedaten";
            // 
            // gitterdateiToolStripMenuItem
            // 
            this.gitterdateiToolStripMenuItem.Name = "gitterdateiToolStripMenuItem";
            this.gitterdateiToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.gitterdateiToolStripMenuItem.Text = "Gitterdatei...";
            // 
            // geometrieToolStripMenuItem
            // 
            this.geometrieToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kompatibilitätsmodusToolStripMenuItem});
            this.geometrieToolStripMenuItem.Name = "geometrieToolStripMenuItem";
            this.geometrieToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.geometrieToolStripMenuItem.Text = "Geometrie...";
            // 
            // kompatibilitätsmodusToolStripMenuItem
            // 
            this.kompatibilitätsmodusToolStripMenuItem.Name = "kompatibilitätsmodusToolStripMenuItem";
            this.kompatibilitätsmodusToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.kompatibilitätsmodusToolStripMenuItem.Text = "Kompatibilitätsmodus";
            this.kompatibilitätsmodusToolStripMenuItem.CheckedChanged += new System.EventHandler(this.kompatibilitätsmodusToolStripMenuItem_CheckedChanged);
            this.kompatibilitätsmodusToolStripMenuItem.Click += new System.EventHandler(this.kompatibilitätsmodusToolStripMenuItem_Click);
            // 
            // umgebungToolStripMenuItem
            // 
            this.umgebungToolStripMenuItem.Name = "umgebungToolStripMenuItem";
            this.umgebungToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.umgebungToolStripMenuItem.Text = "Umgebung...";
            this.umgebungToolStripMenuItem.Click += new System.EventHandler(this.umgebungToolStripMenuItem_Click);
            // 
            // mehrereDatenbeständeToolStripMenuItem
            // 
            this.mehrereDatenbeständeToolStripMenuItem.Name = "mehrereDatenbeständeToolStripMenuItem";
            this.mehrereDatenbeständeToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.mehrereDatenbeständeToolStripMenuItem.Text = "Mehrere Datenbestände";
            this.mehrereDatenbeständeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.mehrereDatenbeständeToolStripMenuItem_CheckedChanged);
            this.mehrereDatenbeständeToolStripMenuItem.Click += new System.EventHandler(this.mehrereDatenbeständeToolStripMenuItem_Click);
            // 
            // hilfeToolStripMenuItem
            // 
            this.hilfeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hilfeAnzeigenToolStripMenuItem,
            this.toolStripSeparator2,
            this.protokollToolStripMenuItem,
            this.protokolldateiWählenToolStripMenuItem,
            this.toolStripSeparator3,
            this.oKSTRAImWebToolStripMenuItem,
            this.infoToolStripMenuItem});
            this.hilfeToolStripMenuItem.Name = "hilfeToolStripMenuItem";
            this.hilfeToolStripMenuItem.Size = new System.Drawing.Size(25, 21);
            this.hilfeToolStripMenuItem.Text = "?";
            // 
            // hilfeAnzeigenToolStripMenuItem
            // 
            this.hilfeAnzeigenToolStripMenuItem.Name = "hilfeAnzeigenToolStripMenuItem";
            this.hilfeAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.hilfeAnzeigenToolStripMenuItem.Text = "Hilfe anzeigen...";
            this.hilfeAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.hilfeToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(205, 6);
            // 
            // protokollToolStripMenuItem
            // 
            this.protokollToolStripMenuItem.Name = "protokollToolStripMenuItem";
            this.protokollToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.protokollToolStripMenuItem.Text = "Protokoll anzeigen...";
            this.protokollToolStripMenuItem.Click += new System.EventHandler(this.Protokoll_Click);
            // 
            // protokolldateiWählenToolStripMenuItem
            // 
            this.protokolldateiWählenToolStripMenuItem.Name = "protokolldateiWählenToolStripMenuItem";
            this.protokolldateiWählenToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.protokolldateiWählenToolStripMenuItem.Text = "Protokolldatei wählen...";
            this.protokolldateiWählenToolStripMenuItem.Click += new System.EventHandler(this.pNGDateiToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(205, 6);
            // 
            // oKSTRAImWebToolStripMenuItem
            // 
            this.oKSTRAImWebToolStripMenuItem.Name = "oKSTRAImWebToolStripMenuItem";
            this.oKSTRAImWebToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.oKSTRAImWebToolStripMenuItem.Text = "OKSTRA® im Web...";
            this.oKSTRAImWebToolStripMenuItem.Click += new System.EventHandler(this.Web_Click);
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.infoToolStripMenuItem.Text = "Info...";
            this.infoToolStripMenuItem.Click += new System.EventHandler(this.ZeigeInfo_Click);
            // 
            // patternToolStripTextBox
            // 
            this.patternToolStripTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.patternToolStripTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.patternToolStripTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.patternToolStripTextBox.Name = "patternToolStripTextBox";
            this.patternToolStripTextBox.Size = new System.Drawing.Size(116, 21);
            // Mono bemisst die Box nach der bevorzugten Breite ihres Textfelds (leer: 0)
            this.patternToolStripTextBox.TextBox.MinimumSize = this.patternToolStripTextBox.Size;
            this.patternToolStripTextBox.ToolTipText = "Suchmuster für Objektsuche";
            // 
            // imWerkzeugToolStripMenuItem
            // 
            this.imWerkzeugToolStripMenuItem.Name = "imWerkzeugToolStripMenuItem";
            this.imWerkzeugToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.imWerkzeugToolStripMenuItem.Text = "Im Werkzeug";
            this.imWerkzeugToolStripMenuItem.Visible = false;
            this.imWerkzeugToolStripMenuItem.Click += new System.EventHandler(this.imWerkzeugToolStripMenuItem_Click);
            // 
            // srsMenuItem
            // 
            this.srsMenuItem.Text = "";
            // 
            // fbvMenuItem
            // 
            this.fbvMenuItem.Text = "Fachbedeutungen...";
            // 
            // panelDialog
            // 
            this.panelDialog.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.panelDialog.Controls.Add(this.panelOben);
            this.panelDialog.Controls.Add(this.panelUnten);
            this.panelDialog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDialog.Location = new System.Drawing.Point(0, 25);
            this.panelDialog.Name = "panelDialog";
            this.panelDialog.Size = new System.Drawing.Size(414, 318);
            this.panelDialog.TabIndex = 1;
            // 
            // panelOben
            // 
            this.panelOben.BackColor = System.Drawing.SystemColors.MenuBar;
            this.panelOben.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelOben.BackgroundImage")));
            this.panelOben.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.panelOben.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelOben.Controls.Add(this.panelInfoBox);
            this.panelOben.Controls.Add(this.comboBoxBestände);
            this.panelOben.Controls.Add(this.textBoxBestand);
            this.panelOben.Controls.Add(this.textBoxProfil);
            this.panelOben.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOben.Location = new System.Drawing.Point(0, 0);
            this.panelOben.Name = "panelOben";
            this.panelOben.Size = new System.Drawing.Size(414, 222);
            this.panelOben.TabIndex = 1;
            this.panelOben.Resize += new System.EventHandler(this.panelOben_Resize);
            // 
            // panelInfoBox
            // 
            this.panelInfoBox.BackColor = System.Drawing.Color.Transparent;
            this.panelInfoBox.Controls.Add(this.panelInfoBoxUnten);
            this.panelInfoBox.Controls.Add(this.panelInfoBoxOben);
            this.panelInfoBox.Location = new System.Drawing.Point(202, 5);
            this.panelInfoBox.Name = "panelInfoBox";
            this.panelInfoBox.Size = new System.Drawing.Size(204, 91);
            this.panelInfoBox.TabIndex = 3;
            // 
            // panelInfoBoxUnten
            // 
            this.panelInfoBoxUnten.Controls.Add(this.listViewInfoBox);
            this.panelInfoBoxUnten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelInfoBoxUnten.Location = new System.Drawing.Point(0, 28);
            this.panelInfoBoxUnten.Name = "panelInfoBoxUnten";
            this.panelInfoBoxUnten.Size = new System.Drawing.Size(204, 63);
            this.panelInfoBoxUnten.TabIndex = 2;
            // 
            // listViewInfoBox
            // 
            this.listViewInfoBox.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.infoBoxEigenschaft,
            this.infoBoxWert});
            this.listViewInfoBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewInfoBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewInfoBox.FullRowSelect = true;
            this.listViewInfoBox.GridLines = true;
            this.listViewInfoBox.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewInfoBox.HideSelection = false;
            this.listViewInfoBox.Location = new System.Drawing.Point(0, 0);
            this.listViewInfoBox.MultiSelect = false;
            this.listViewInfoBox.Name = "listViewInfoBox";
            this.listViewInfoBox.Size = new System.Drawing.Size(204, 63);
            this.listViewInfoBox.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.listViewInfoBox, "Metadaten werden kursiv dargestellt");
            this.listViewInfoBox.UseCompatibleStateImageBehavior = false;
            this.listViewInfoBox.View = System.Windows.Forms.View.Details;
            this.listViewInfoBox.Visible = false;
            // 
            // infoBoxEigenschaft
            // 
            this.infoBoxEigenschaft.Text = "Eigenschaft";
            // 
            // infoBoxWert
            // 
            this.infoBoxWert.Text = "Wert";
            // 
            // panelInfoBoxOben
            // 
            this.panelInfoBoxOben.Controls.Add(this.buttonInfoDropOut);
            this.panelInfoBoxOben.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInfoBoxOben.Location = new System.Drawing.Point(0, 0);
            this.panelInfoBoxOben.Name = "panelInfoBoxOben";
            this.panelInfoBoxOben.Size = new System.Drawing.Size(204, 28);
            this.panelInfoBoxOben.TabIndex = 1;
            this.panelInfoBoxOben.Visible = false;
            // 
            // buttonInfoDropOut
            // 
            this.buttonInfoDropOut.BackColor = System.Drawing.Color.LightSkyBlue;
            this.buttonInfoDropOut.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonInfoDropOut.Font = new System.Drawing.Font("Webdings", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonInfoDropOut.Location = new System.Drawing.Point(176, 0);
            this.buttonInfoDropOut.Name = "buttonInfoDropOut";
            this.buttonInfoDropOut.Size = new System.Drawing.Size(28, 28);
            this.buttonInfoDropOut.TabIndex = 0;
            this.buttonInfoDropOut.Text = "i";
            this.navigatorFormTip.SetToolTip(this.buttonInfoDropOut, "Infobereich...");
            this.buttonInfoDropOut.UseVisualStyleBackColor = false;
            this.buttonInfoDropOut.Click += new System.EventHandler(this.buttonInfoDropOut_Click);
            // 
            // comboBoxBestände
            // 
            this.comboBoxBestände.DropDownWidth = 500;
            // Nur Auswahl: Monos Textfeld in der 19 Pixel breiten Box bliebe mit Text beim Schließen in einer Endlosschleife
            this.comboBoxBestände.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBestände.FormattingEnabled = true;
            this.comboBoxBestände.Location = new System.Drawing.Point(3, 3);
            this.comboBoxBestände.Margin = new System.Windows.Forms.Padding(1, 5, 1, 0);
            this.comboBoxBestände.Name = "comboBoxBestände";
            this.comboBoxBestände.Size = new System.Drawing.Size(19, 21);
            this.comboBoxBestände.TabIndex = 2;
            this.navigatorFormTip.SetToolTip(this.comboBoxBestände, "Auswahl Datenbestand");
            this.comboBoxBestände.SelectedIndexChanged += new System.EventHandler(this.comboBoxBestände_SelectedIndexChanged);
            // 
            // textBoxBestand
            // 
            this.textBoxBestand.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxBestand.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxBestand.Enabled = false;
            this.textBoxBestand.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxBestand.Location = new System.Drawing.Point(102, 204);
            this.textBoxBestand.Name = "textBoxBestand";
            this.textBoxBestand.Size = new System.Drawing.Size(306, 14);
            this.textBoxBestand.TabIndex = 1;
            this.textBoxBestand.Text = "keine Daten geladen";
            this.textBoxBestand.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxProfil
            // 
            this.textBoxProfil.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxProfil.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxProfil.Enabled = false;
            this.textBoxProfil.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxProfil.Location = new System.Drawing.Point(160, 186);
            this.textBoxProfil.Name = "textBoxProfil";
            this.textBoxProfil.Size = new System.Drawing.Size(248, 14);
            this.textBoxProfil.TabIndex = 0;
            this.textBoxProfil.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // panelUnten
            // 
            this.panelUnten.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelUnten.Controls.Add(this.textBoxMeldungen);
            this.panelUnten.Controls.Add(this.panelStatus);
            this.panelUnten.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelUnten.Location = new System.Drawing.Point(0, 222);
            this.panelUnten.Name = "panelUnten";
            this.panelUnten.Size = new System.Drawing.Size(414, 96);
            this.panelUnten.TabIndex = 0;
            // 
            // textBoxMeldungen
            // 
            this.textBoxMeldungen.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxMeldungen.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxMeldungen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxMeldungen.Location = new System.Drawing.Point(0, 0);
            this.textBoxMeldungen.Multiline = true;
            this.textBoxMeldungen.Name = "textBoxMeldungen";
            this.textBoxMeldungen.ReadOnly = true;
            this.textBoxMeldungen.Size = new System.Drawing.Size(410, 66);
            this.textBoxMeldungen.TabIndex = 1;
            this.navigatorFormTip.SetToolTip(this.textBoxMeldungen, "Beschreibungen");
            this.textBoxMeldungen.TextChanged += new System.EventHandler(this.textBoxMeldungen_TextChanged);
            // 
            // panelStatus
            // 
            this.panelStatus.Controls.Add(this.panelStatusLeft);
            this.panelStatus.Controls.Add(this.textBoxStatus);
            this.panelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelStatus.Location = new System.Drawing.Point(0, 66);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Size = new System.Drawing.Size(410, 26);
            this.panelStatus.TabIndex = 0;
            // 
            // panelStatusLeft
            // 
            this.panelStatusLeft.Controls.Add(this.labelProgress);
            this.panelStatusLeft.Controls.Add(this.buttonStop);
            this.panelStatusLeft.Controls.Add(this.progressBar1);
            this.panelStatusLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStatusLeft.Location = new System.Drawing.Point(0, 0);
            this.panelStatusLeft.Name = "panelStatusLeft";
            this.panelStatusLeft.Size = new System.Drawing.Size(326, 26);
            this.panelStatusLeft.TabIndex = 2;
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.BackColor = System.Drawing.SystemColors.Window;
            this.labelProgress.Location = new System.Drawing.Point(155, 7);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(0, 13);
            this.labelProgress.TabIndex = 3;
            this.labelProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonStop
            // 
            this.buttonStop.BackColor = System.Drawing.SystemColors.Control;
            this.buttonStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonStop.BackgroundImage")));
            this.buttonStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonStop.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonStop.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonStop.Enabled = false;
            this.buttonStop.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStop.Location = new System.Drawing.Point(296, 0);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(30, 26);
            this.buttonStop.TabIndex = 2;
            this.navigatorFormTip.SetToolTip(this.buttonStop, "Laufenden Arbeitsschritt beenden");
            this.buttonStop.UseVisualStyleBackColor = false;
            this.buttonStop.Click += new System.EventHandler(this.Abbrechen_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(326, 26);
            this.progressBar1.TabIndex = 1;
            this.navigatorFormTip.SetToolTip(this.progressBar1, "Fortschritt");
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxStatus.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxStatus.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBoxStatus.Enabled = false;
            this.textBoxStatus.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxStatus.Location = new System.Drawing.Point(326, 0);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            this.textBoxStatus.Size = new System.Drawing.Size(84, 26);
            this.textBoxStatus.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.textBoxStatus, "Hinweise zum Arbeitsschritt");
            // 
            // OKSTRAWerkzeug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonStop;
            this.ClientSize = new System.Drawing.Size(414, 343);
            this.Controls.Add(this.panelDialog);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = true;
            this.MaximumSize = new System.Drawing.Size(3840, 2160);
            this.MinimizeBox = true;
            this.MinimumSize = new System.Drawing.Size(430, 381);
            this.Name = "OKSTRAWerkzeug";
            this.Text = "OKSTRA-Werkzeug";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.form_Closing);
            this.Load += new System.EventHandler(this.OKSTRAWerkzeug_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelDialog.ResumeLayout(false);
            this.panelOben.ResumeLayout(false);
            this.panelOben.PerformLayout();
            this.panelInfoBox.ResumeLayout(false);
            this.panelInfoBoxUnten.ResumeLayout(false);
            this.panelInfoBoxOben.ResumeLayout(false);
            this.panelUnten.ResumeLayout(false);
            this.panelUnten.PerformLayout();
            this.panelStatus.ResumeLayout(false);
            this.panelStatus.PerformLayout();
            this.panelStatusLeft.ResumeLayout(false);
            this.panelStatusLeft.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
