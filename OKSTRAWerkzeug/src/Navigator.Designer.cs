namespace OKSTRAWerkzeug {
	partial class Navigator {
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Navigator));
            this.navigatorSpalte2 = new System.Windows.Forms.ColumnHeader();
            this.navigatorImageList = new System.Windows.Forms.ImageList(this.components);
            this.kontextMenuNeu = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuNeuPunkt = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPunktDummy = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuNeuLinie = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLinieDummy = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuNeuRelation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRelationDummy = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuNeuFläche = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.öffnenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profildateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.entladenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.entleerenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.speichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.schliessenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.beendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bearbeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prüfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vorherigePositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nächstePositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zumAnfangToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.datentypenErgänzenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.schlüsseltabellenErgänzenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.openOkstraWerkzeug = new System.Windows.Forms.ToolStripMenuItem();
            this.ansichtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.herkunftAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.künstlicheEigenschaftenAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverseRelationenAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leereKnotenImBaumZeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leereEinträgeInListeZeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBlockTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.hilfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hilfeAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.protokollAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuLöscheRelation = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuLöscheObjekt = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuGeheDorthin = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuSetzeZurück = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuExportiere = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuSchemaToggle = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuOaToggle = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuSrsRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuFbvRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuKtToggle = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuKtRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuKtAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.kontextMenuKtClose = new System.Windows.Forms.ToolStripMenuItem();
            this.explorerDialogPanel1.SuspendLayout();
            this.explorerDialogPanelOben.SuspendLayout();
            this.explorerDialogPanelUnten.SuspendLayout();
            this.explorerDialogPanelStatusLinks.SuspendLayout();
            this.explorerDialogPanelStatusRechts.SuspendLayout();
            this.explorerDialogPanelStatusRechtsLinks.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // explorerDialogKontextMenü
            // 
            this.explorerDialogKontextMenü.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kontextMenuNeu,
            this.kontextMenuLöscheRelation,
            this.kontextMenuLöscheObjekt,
            this.kontextMenuSetzeZurück,
            this.kontextMenuGeheDorthin,
            this.kontextMenuExportiere,
            this.kontextMenuSchemaToggle,
            this.kontextMenuOaToggle,
            this.kontextMenuSrsRemove,
            this.kontextMenuFbvRemove,
            this.kontextMenuKtToggle,
            this.kontextMenuKtRemove,
            this.kontextMenuKtAdd,
            this.kontextMenuKtClose});
            this.explorerDialogKontextMenü.Opening += new System.ComponentModel.CancelEventHandler(this.KontextMenüPopup);
            // 
            // explorerDialogPanel1
            // 
            this.explorerDialogPanel1.Location = new System.Drawing.Point(383, 24);
            this.explorerDialogPanel1.Size = new System.Drawing.Size(597, 509);
            // 
            // explorerDialogInfoBox
            // 
            this.explorerDialogInfoBox.Dock = System.Windows.Forms.DockStyle.None;
            this.explorerDialogInfoBox.Location = new System.Drawing.Point(0, 576);
            this.explorerDialogInfoBox.Size = new System.Drawing.Size(798, 8);
            this.explorerDialogInfoBox.Visible = true;
            // 
            // explorerDialogSplitter2
            // 
            this.explorerDialogSplitter2.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.explorerDialogSplitter2.Dock = System.Windows.Forms.DockStyle.Right;
            this.explorerDialogSplitter2.Location = new System.Drawing.Point(591, 0);
            this.explorerDialogSplitter2.MinExtra = 0;
            this.explorerDialogSplitter2.MinSize = 0;
            this.explorerDialogSplitter2.Size = new System.Drawing.Size(6, 509);
            this.explorerDialogSplitter2.Visible = true;
            // 
            // explorerDialogRegister
            // 
            this.explorerDialogRegister.AllowColumnReorder = false;
            this.explorerDialogRegister.AllowDrop = false;
            this.explorerDialogRegister.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.navigatorSpalte2});
            this.explorerDialogRegister.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.explorerDialogRegister.GridLines = true;
            this.explorerDialogRegister.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.explorerDialogRegister.LabelEdit = false;
            this.explorerDialogRegister.MultiSelect = false;
            this.explorerDialogRegister.ShowItemToolTips = true;
            this.explorerDialogRegister.Size = new System.Drawing.Size(591, 509);
            this.navigatorFormTip.SetToolTip(this.explorerDialogRegister, "Werteliste");
            this.explorerDialogRegister.SelectedIndexChanged += new System.EventHandler(this.NavigatorRegisterSelectedIndexChanged);
            this.explorerDialogRegister.DoubleClick += new System.EventHandler(this.EditiereWert);
            // 
            // explorerDialogSpalte1
            // 
            this.explorerDialogSpalte1.Text = "Attribut";
            this.explorerDialogSpalte1.Width = 280;
            // 
            // explorerDialogSplitter1
            // 
            this.explorerDialogSplitter1.Location = new System.Drawing.Point(377, 24);
            this.explorerDialogSplitter1.Size = new System.Drawing.Size(6, 509);
            // 
            // explorerDialogBaum
            // 
            this.explorerDialogBaum.ImageIndex = 0;
            this.explorerDialogBaum.ImageList = this.navigatorImageList;
            this.explorerDialogBaum.LabelEdit = false;
            this.explorerDialogBaum.LineColor = System.Drawing.Color.Black;
            this.explorerDialogBaum.Location = new System.Drawing.Point(0, 24);
            this.explorerDialogBaum.SelectedImageIndex = 0;
            this.explorerDialogBaum.Size = new System.Drawing.Size(377, 509);
            this.explorerDialogBaum.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.ExplorerDialogBaumBeforeExpand);
            this.explorerDialogBaum.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.NavigatorBaumAfterSelect);
            // 
            // explorerDialogPanelOben
            // 
            this.explorerDialogPanelOben.Controls.Add(this.menuStrip1);
            this.explorerDialogPanelOben.Size = new System.Drawing.Size(980, 533);
            this.explorerDialogPanelOben.Controls.SetChildIndex(this.menuStrip1, 0);
            this.explorerDialogPanelOben.Controls.SetChildIndex(this.explorerDialogBaum, 0);
            this.explorerDialogPanelOben.Controls.SetChildIndex(this.explorerDialogSplitter1, 0);
            this.explorerDialogPanelOben.Controls.SetChildIndex(this.explorerDialogPanel1, 0);
            // 
            // explorerDialogPanelUnten
            // 
            this.explorerDialogPanelUnten.Location = new System.Drawing.Point(6, 533);
            this.explorerDialogPanelUnten.Size = new System.Drawing.Size(980, 27);
            // 
            // explorerDialogStatusTextRechts
            // 
            this.explorerDialogStatusTextRechts.Size = new System.Drawing.Size(580, 19);
            // 
            // explorerDialogPanelStatusRechts
            // 
            this.explorerDialogPanelStatusRechts.Size = new System.Drawing.Size(780, 19);
            // 
            // navigatorSpalte2
            // 
            this.navigatorSpalte2.Text = "Wert";
            this.navigatorSpalte2.Width = 300;
            // 
            // navigatorImageList
            // 
            this.navigatorImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("navigatorImageList.ImageStream")));
            this.navigatorImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.navigatorImageList.Images.SetKeyName(0, "blank.ico");
            this.navigatorImageList.Images.SetKeyName(1, "error (1).ico");
            this.navigatorImageList.Images.SetKeyName(2, "error (1)_grey.ico");
            // 
            // kontextMenuNeu
            // 
            this.kontextMenuNeu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kontextMenuNeuPunkt,
            this.kontextMenuNeuLinie,
            this.kontextMenuNeuRelation,
            this.kontextMenuNeuFläche});
            this.kontextMenuNeu.Text = "Neu...";
            this.kontextMenuNeu.Visible = false;
            // 
            // kontextMenuNeuPunkt
            // 
            this.kontextMenuNeuPunkt.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemPunktDummy});
            this.kontextMenuNeuPunkt.Text = "Punkt";
            this.kontextMenuNeuPunkt.Visible = false;
            this.kontextMenuNeuPunkt.DropDownOpening += new System.EventHandler(this.neuerPunktPopup);
            // 
            // menuItemPunktDummy
            // 
            this.menuItemPunktDummy.Text = "Dummy";
            // 
            // kontextMenuNeuLinie
            // 
            this.kontextMenuNeuLinie.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemLinieDummy});
            this.kontextMenuNeuLinie.Text = "Linie";
            this.kontextMenuNeuLinie.Visible = false;
            this.kontextMenuNeuLinie.DropDownOpening += new System.EventHandler(this.neueLiniePopup);
            // 
            // menuItemLinieDummy
            // 
            this.menuItemLinieDummy.Text = "Dummy";
            // 
            // kontextMenuNeuRelation
            // 
            this.kontextMenuNeuRelation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRelationDummy});
            this.kontextMenuNeuRelation.Text = "Relation";
            this.kontextMenuNeuRelation.Click += new System.EventHandler(this.kontextMenuNeuRelation_Click);
            this.kontextMenuNeuRelation.DropDownOpening += new System.EventHandler(this.neueRelationPopup);
            // 
            // menuItemRelationDummy
            // 
            this.menuItemRelationDummy.Checked = true;
            this.menuItemRelationDummy.Text = "Dummy";
            // 
            // kontextMenuNeuFläche
            // 
            this.kontextMenuNeuFläche.Text = "Fläche mit Loch";
            this.kontextMenuNeuFläche.Click += new System.EventHandler(this.Fläche_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem,
            this.bearbeitenToolStripMenuItem,
            this.ansichtToolStripMenuItem,
            this.hilfeToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(980, 24);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.öffnenToolStripMenuItem,
            this.fileOpenToolStripMenuItem,
            this.entladenToolStripMenuItem,
            this.entleerenToolStripMenuItem,
            this.speichernToolStripMenuItem,
            this.schliessenToolStripMenuItem,
            this.beendenToolStripMenuItem});
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            this.dateiToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.dateiToolStripMenuItem.Text = "Datei";
            this.dateiToolStripMenuItem.DropDownOpening += new System.EventHandler(this.dateiToolStripMenuItem_DropDownOpening);
            // 
            // öffnenToolStripMenuItem
            // 
            this.öffnenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.profildateiToolStripMenuItem});
            this.öffnenToolStripMenuItem.Enabled = false;
            this.öffnenToolStripMenuItem.Name = "öffnenToolStripMenuItem";
            this.öffnenToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.öffnenToolStripMenuItem.Text = "Profile...";
            this.öffnenToolStripMenuItem.ToolTipText = "Wähle Profil aus";
            this.öffnenToolStripMenuItem.Visible = false;
            this.öffnenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.öffnenToolStripMenuItem_DropDownOpening);
            // 
            // profildateiToolStripMenuItem
            // 
            this.profildateiToolStripMenuItem.Name = "profildateiToolStripMenuItem";
            this.profildateiToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.profildateiToolStripMenuItem.Text = "Profildatei...";
            this.profildateiToolStripMenuItem.ToolTipText = "Profil über Datei und Namen auswählen";
            this.profildateiToolStripMenuItem.Visible = false;
            this.profildateiToolStripMenuItem.Click += new System.EventHandler(this.profildateiToolStripMenuItem_Click);
            // 
            // fileOpenToolStripMenuItem
            // 
            this.fileOpenToolStripMenuItem.Enabled = false;
            this.fileOpenToolStripMenuItem.Name = "fileOpenToolStripMenuItem";
            this.fileOpenToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.fileOpenToolStripMenuItem.Text = "Profildatei einbinden...";
            this.fileOpenToolStripMenuItem.ToolTipText = "Nimmt Profildatei in Sammlung auf";
            this.fileOpenToolStripMenuItem.Visible = false;
            this.fileOpenToolStripMenuItem.Click += new System.EventHandler(this.fileOpenToolStripMenuItem1_Click);
            // 
            // entladenToolStripMenuItem
            // 
            this.entladenToolStripMenuItem.Name = "entladenToolStripMenuItem";
            this.entladenToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.entladenToolStripMenuItem.Text = "Entladen";
            this.entladenToolStripMenuItem.Click += new System.EventHandler(this.entladenToolStripMenuItem_Click);
            // 
            // entleerenToolStripMenuItem
            // 
            this.entleerenToolStripMenuItem.Name = "entleerenToolStripMenuItem";
            this.entleerenToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.entleerenToolStripMenuItem.Text = "Markierung aufheben";
            this.entleerenToolStripMenuItem.Click += new System.EventHandler(this.entleerenToolStripMenuItem_Click);
            // 
            // speichernToolStripMenuItem
            // 
            this.speichernToolStripMenuItem.Name = "speichernToolStripMenuItem";
            this.speichernToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.speichernToolStripMenuItem.Text = "Profil speichern";
            this.speichernToolStripMenuItem.ToolTipText = "Speichert das Profil";
            this.speichernToolStripMenuItem.Click += new System.EventHandler(this.speichernToolStripMenuItem_Click);
            // 
            // schliessenToolStripMenuItem
            // 
            this.schliessenToolStripMenuItem.Name = "schliessenToolStripMenuItem";
            this.schliessenToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.schliessenToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.schliessenToolStripMenuItem.Text = "Speichern und Beenden";
            this.schliessenToolStripMenuItem.ToolTipText = "Dialog beenden, Änderungen speichern";
            this.schliessenToolStripMenuItem.Click += new System.EventHandler(this.Schließe);
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.beendenToolStripMenuItem.Text = "Abbrechen";
            this.beendenToolStripMenuItem.ToolTipText = "Dialog verlassen ohne Änderungen zu speichern";
            this.beendenToolStripMenuItem.Click += new System.EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // bearbeitenToolStripMenuItem
            // 
            this.bearbeitenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.prüfeToolStripMenuItem,
            this.vorherigePositionToolStripMenuItem,
            this.nächstePositionToolStripMenuItem,
            this.zumAnfangToolStripMenuItem,
            this.toolStripSeparator3,
            this.datentypenErgänzenToolStripMenuItem,
            this.schlüsseltabellenErgänzenToolStripMenuItem,
            this.toolStripSeparator4,
            this.openOkstraWerkzeug});
            this.bearbeitenToolStripMenuItem.Name = "bearbeitenToolStripMenuItem";
            this.bearbeitenToolStripMenuItem.Size = new System.Drawing.Size(81, 20);
            this.bearbeitenToolStripMenuItem.Text = "Bearbeiten";
            this.bearbeitenToolStripMenuItem.DropDownOpening += new System.EventHandler(this.bearbeitenToolStripMenuItem_DropDownOpening);
            // 
            // prüfeToolStripMenuItem
            // 
            this.prüfeToolStripMenuItem.Name = "prüfeToolStripMenuItem";
            this.prüfeToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.prüfeToolStripMenuItem.Text = "Prüfe Profil";
            this.prüfeToolStripMenuItem.ToolTipText = "Prüfe Plausibilität des Profils";
            this.prüfeToolStripMenuItem.Click += new System.EventHandler(this.prüfeToolStripMenuItem_Click);
            // 
            // vorherigePositionToolStripMenuItem
            // 
            this.vorherigePositionToolStripMenuItem.Name = "vorherigePositionToolStripMenuItem";
            this.vorherigePositionToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.vorherigePositionToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.vorherigePositionToolStripMenuItem.Text = "Vorherige Position";
            this.vorherigePositionToolStripMenuItem.ToolTipText = "Gehe zur vorherigen Position der Prüfergebnisse";
            this.vorherigePositionToolStripMenuItem.Click += new System.EventHandler(this.vorherigePositionToolStripMenuItem_Click);
            // 
            // nächstePositionToolStripMenuItem
            // 
            this.nächstePositionToolStripMenuItem.Name = "nächstePositionToolStripMenuItem";
            this.nächstePositionToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.nächstePositionToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.nächstePositionToolStripMenuItem.Text = "Nächste Position";
            this.nächstePositionToolStripMenuItem.ToolTipText = "Gehe zur nächsten Position der Prüfergebnisse";
            this.nächstePositionToolStripMenuItem.Click += new System.EventHandler(this.nächstePositionToolStripMenuItem_Click);
            // 
            // zumAnfangToolStripMenuItem
            // 
            this.zumAnfangToolStripMenuItem.Name = "zumAnfangToolStripMenuItem";
            this.zumAnfangToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.zumAnfangToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.zumAnfangToolStripMenuItem.Text = "Erste Position";
            this.zumAnfangToolStripMenuItem.ToolTipText = "Gehe zur ersten Position der Prüfergebnisse";
            this.zumAnfangToolStripMenuItem.Click += new System.EventHandler(this.zumAnfangToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(226, 6);
            // 
            // datentypenErgänzenToolStripMenuItem
            // 
            this.datentypenErgänzenToolStripMenuItem.Name = "datentypenErgänzenToolStripMenuItem";
            this.datentypenErgänzenToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.datentypenErgänzenToolStripMenuItem.Text = "Datentypen ergänzen";
            this.datentypenErgänzenToolStripMenuItem.ToolTipText = "Aktiviert benötigte Datentypen";
            this.datentypenErgänzenToolStripMenuItem.Click += new System.EventHandler(this.datentypenErgänzenToolStripMenuItem_Click);
            // 
            // schlüsseltabellenErgänzenToolStripMenuItem
            // 
            this.schlüsseltabellenErgänzenToolStripMenuItem.Name = "schlüsseltabellenErgänzenToolStripMenuItem";
            this.schlüsseltabellenErgänzenToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.schlüsseltabellenErgänzenToolStripMenuItem.Text = "Schlüsseltabellen ergänzen";
            this.schlüsseltabellenErgänzenToolStripMenuItem.ToolTipText = "Aktiviert benötigte Schlüsseltabellen";
            this.schlüsseltabellenErgänzenToolStripMenuItem.Click += new System.EventHandler(this.schlüsseltabellenErgänzenToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(226, 6);
            // 
            // openOkstraWerkzeug
            // 
            this.openOkstraWerkzeug.Name = "openOkstraWerkzeug";
            this.openOkstraWerkzeug.Size = new System.Drawing.Size(229, 22);
            this.openOkstraWerkzeug.Text = "OKSTRA-Werkzeug...";
            this.openOkstraWerkzeug.Click += new System.EventHandler(this.openOkstraWerkzeug_Click);
            // 
            // ansichtToolStripMenuItem
            // 
            this.ansichtToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.herkunftAnzeigenToolStripMenuItem,
            this.künstlicheEigenschaftenAnzeigenToolStripMenuItem,
            this.inverseRelationenAnzeigenToolStripMenuItem,
            this.leereKnotenImBaumZeigenToolStripMenuItem,
            this.leereEinträgeInListeZeigenToolStripMenuItem,
            this.toolStripBlockTextBox});
            this.ansichtToolStripMenuItem.Name = "ansichtToolStripMenuItem";
            this.ansichtToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.ansichtToolStripMenuItem.Text = "Ansicht";
            this.ansichtToolStripMenuItem.DropDownOpening += new System.EventHandler(this.AktiviereAnsicht);
            // 
            // herkunftAnzeigenToolStripMenuItem
            // 
            this.herkunftAnzeigenToolStripMenuItem.Name = "herkunftAnzeigenToolStripMenuItem";
            this.herkunftAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.herkunftAnzeigenToolStripMenuItem.Text = "Herkunft anzeigen";
            this.herkunftAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.herkunftAnzeigenToolStripMenuItem_Click);
            // 
            // künstlicheEigenschaftenAnzeigenToolStripMenuItem
            // 
            this.künstlicheEigenschaftenAnzeigenToolStripMenuItem.Name = "künstlicheEigenschaftenAnzeigenToolStripMenuItem";
            this.künstlicheEigenschaftenAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.künstlicheEigenschaftenAnzeigenToolStripMenuItem.Text = "Künstliche Eigenschaften anzeigen";
            this.künstlicheEigenschaftenAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.künstlicheEigenschaftenAnzeigenToolStripMenuItem_Click);
            // 
            // inverseRelationenAnzeigenToolStripMenuItem
            // 
            this.inverseRelationenAnzeigenToolStripMenuItem.Checked = true;
            this.inverseRelationenAnzeigenToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.inverseRelationenAnzeigenToolStripMenuItem.Name = "inverseRelationenAnzeigenToolStripMenuItem";
            this.inverseRelationenAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.inverseRelationenAnzeigenToolStripMenuItem.Text = "Inverse Relationen anzeigen";
            this.inverseRelationenAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.inverseRelationenAnzeigenToolStripMenuItem_Click);
            // 
            // leereKnotenImBaumZeigenToolStripMenuItem
            // 
            this.leereKnotenImBaumZeigenToolStripMenuItem.Name = "leereKnotenImBaumZeigenToolStripMenuItem";
            this.leereKnotenImBaumZeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.leereKnotenImBaumZeigenToolStripMenuItem.Text = "Leere Elemente im Baum zeigen";
            this.leereKnotenImBaumZeigenToolStripMenuItem.Click += new System.EventHandler(this.leereKnotenImBaumZeigenToolStripMenuItem_Click);
            // 
            // leereEinträgeInListeZeigenToolStripMenuItem
            // 
            this.leereEinträgeInListeZeigenToolStripMenuItem.Name = "leereEinträgeInListeZeigenToolStripMenuItem";
            this.leereEinträgeInListeZeigenToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.leereEinträgeInListeZeigenToolStripMenuItem.Text = "Leere Elemente in Liste zeigen";
            this.leereEinträgeInListeZeigenToolStripMenuItem.Click += new System.EventHandler(this.leereEinträgeInListeZeigenToolStripMenuItem_Click);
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
            // hilfeToolStripMenuItem
            // 
            this.hilfeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hilfeAnzeigenToolStripMenuItem,
            this.toolStripSeparator1,
            this.protokollAnzeigenToolStripMenuItem,
            this.toolStripSeparator2,
            this.infoToolStripMenuItem});
            this.hilfeToolStripMenuItem.Name = "hilfeToolStripMenuItem";
            this.hilfeToolStripMenuItem.Size = new System.Drawing.Size(25, 20);
            this.hilfeToolStripMenuItem.Text = "?";
            // 
            // hilfeAnzeigenToolStripMenuItem
            // 
            this.hilfeAnzeigenToolStripMenuItem.Name = "hilfeAnzeigenToolStripMenuItem";
            this.hilfeAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.hilfeAnzeigenToolStripMenuItem.Text = "Hilfe anzeigen...";
            this.hilfeAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.Öffne_Hilfe);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(188, 6);
            // 
            // protokollAnzeigenToolStripMenuItem
            // 
            this.protokollAnzeigenToolStripMenuItem.Name = "protokollAnzeigenToolStripMenuItem";
            this.protokollAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.protokollAnzeigenToolStripMenuItem.Text = "Protokoll anzeigen...";
            this.protokollAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.Öffne_Protokoll);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(188, 6);
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.infoToolStripMenuItem.Text = "Info...";
            this.infoToolStripMenuItem.Click += new System.EventHandler(this.Öffne_Info);
            // 
            // kontextMenuLöscheRelation
            // 
            this.kontextMenuLöscheRelation.Text = "Lösche Relation";
            this.kontextMenuLöscheRelation.Click += new System.EventHandler(this.löscheRelation_Click);
            // 
            // kontextMenuLöscheObjekt
            // 
            this.kontextMenuLöscheObjekt.Text = "Lösche Objekt";
            this.kontextMenuLöscheObjekt.Click += new System.EventHandler(this.löscheObjekt_Click);
            // 
            // kontextMenuGeheDorthin
            // 
            this.kontextMenuGeheDorthin.Text = "Gehe dorthin";
            this.kontextMenuGeheDorthin.Click += new System.EventHandler(this.geheDorthin_Click);
            // 
            // kontextMenuSetzeZurück
            // 
            this.kontextMenuSetzeZurück.Text = "Lösche Attributwert";
            this.kontextMenuSetzeZurück.Click += new System.EventHandler(this.setzeZurück_Click);
            // 
            // kontextMenuExportiere
            // 
            this.kontextMenuExportiere.Text = "Markiere";
            this.kontextMenuExportiere.Click += new System.EventHandler(this.markiere_Click);
            // 
            // kontextMenuSchemaToggle
            // 
            this.kontextMenuSchemaToggle.Text = "Ändere Verfügbarkeit Schema";
            this.kontextMenuSchemaToggle.Click += new System.EventHandler(this.toggleSchema_Click);
            // 
            // kontextMenuOaToggle
            // 
            this.kontextMenuOaToggle.Text = "Ändere Verfügbarkeit Objektart";
            this.kontextMenuOaToggle.Click += new System.EventHandler(this.toggleOa_Click);
            // 
            // kontextMenuSrsRemove
            // 
            this.kontextMenuSrsRemove.Text = "Entferne Koordinatenreferenzsystem";
            this.kontextMenuSrsRemove.Click += new System.EventHandler(this.srs_Remove);
            // 
            // kontextMenuFbvRemove
            // 
            this.kontextMenuFbvRemove.Text = "Entferne Fachbedeutungsliste";
            this.kontextMenuFbvRemove.Click += new System.EventHandler(this.fbv_Remove);
            // 
            // kontextMenuKtToggle
            // 
            this.kontextMenuKtToggle.Text = "Ändere Verfügbarkeit Schlüsseltabelleneintrag";
            this.kontextMenuKtToggle.Click += new System.EventHandler(this.toggleKt_Click);
            // 
            // kontextMenuKtRemove
            // 
            this.kontextMenuKtRemove.Text = "Entferne Schlüsseltabelleneintrag";
            this.kontextMenuKtRemove.Click += new System.EventHandler(this.toggleKt_Click);
            // 
            // kontextMenuKtAdd
            // 
            this.kontextMenuKtAdd.Text = "Füge Schlüsseltabelleneintrag hinzu";
            this.kontextMenuKtAdd.Click += new System.EventHandler(this.addKt_Click);
            // 
            // kontextMenuKtClose
            // 
            this.kontextMenuKtClose.Text = "Schliesse Schlüsseltabelle";
            this.kontextMenuKtClose.Click += new System.EventHandler(this.closeKt_Click);
            // 
            // Navigator
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(992, 566);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Navigator";
            this.hilfeAnbieter.SetShowHelp(this, true);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Navigator";
            this.Activated += new System.EventHandler(this.Aktiviere);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BrichAb);
            this.explorerDialogPanel1.ResumeLayout(false);
            this.explorerDialogPanelOben.ResumeLayout(false);
            this.explorerDialogPanelOben.PerformLayout();
            this.explorerDialogPanelUnten.ResumeLayout(false);
            this.explorerDialogPanelStatusLinks.ResumeLayout(false);
            this.explorerDialogPanelStatusRechts.ResumeLayout(false);
            this.explorerDialogPanelStatusRechtsLinks.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
	}
}
