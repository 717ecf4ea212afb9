/*
 * Edits one cell of a ListView row in a small top-most form and, on closing, writes the typed text
 * back into the model the cell came from: an attribute of a Fachobjekt, a program setting
 * (Einstellung) or a profile entry. The caller sets the cell through Feld and Position and the
 * target through Objekt with Attributschema, Setting, or Eintrag with EditierterTyp. It may read
 * SpalteSichtbar to get the cell's screen rectangle, then calls Öffne, which records the cell
 * text. Schließe is reached directly or through AcceptEF, the form's AcceptButton, so Enter
 * triggers it. Unless the field was opened read-only, Schließe converts the text with WandleWert
 * and checks it against the target's rules. It then raises the matching Navigator or settings
 * event, or puts the earlier text back into the cell.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Zusammenfassung für EditierFeld.
	/// </summary>
	public class EditierFeld : NavigatorFormTopMost
	{
	    /// <summary>
	    /// Editiertes Feld.
	    /// </summary>
	    protected ListViewItem editiertesFeld = null;
		/// <summary>
		/// Editierter Knoten.
		/// </summary>
		protected TreeNode editierterKnoten = null;
		/// <summary>
		/// Editierte Spalte.
		/// </summary>
		protected int editiertePosition = -1;
		/// <summary>
		/// Editiertes Objekt.
		/// </summary>
		protected Fachobjekt editiertesObjekt = null;
		/// <summary>
		/// Editierter Eintrag.
		/// </summary>
		protected ProfilEintrag editierterEintrag = null;
		/// <summary>
		/// Editierter Typ.
		/// </summary>
		protected EintragArt editierterTyp = EintragArt.Unbekannt; // Kardminimum, Kardmaximum, Objetyp oder Eigenschaft
		/// <summary>
		/// Editierter Datentyp.
		/// </summary>
		protected eTyp eintragDatentyp = eTyp.Unbekannt;
		/// <summary>
		/// Objekt ein Fachobjekt?
		/// </summary>
		protected bool istFachobjekt = false;
		/// <summary>
		/// Objekt ein Profileintrag?
		/// </summary>
		protected bool istProfil = false;
		/// <summary>
		/// Objekt = Schlüsselwert?
		/// </summary>
		protected bool istSchlüssel = false;
		/// <summary>
		/// Objekt = Langtext?
		/// </summary>
		protected bool istLangtext = false;

		/// <summary>
		/// Sicht-Box.
		/// </summary>
		protected Rectangle editierBox = Rectangle.Empty;
		/// <summary>
		/// Sichttoleranz.
		/// </summary>
		protected int toleranz = 32;

		/// <summary>
		/// Für Anzeige editiertes Attribut.
		/// </summary>
		protected Eigenschaft editiertesAttribut;
		/// <summary>
		/// Für Anzeige editierte Werteliste.
		/// </summary>
		protected string[] werteliste = null;
		/// <summary>
		/// Editiertes Einstellungsobjekt.
		/// </summary>
		protected Einstellung editierteSetzung = null;
		/// <summary>
		/// Ist das Feld geöffnet?
		/// </summary>
		protected bool geöffnet = false;

		/// <summary>
		/// EditierFeld ist nur lesbar (true) oder kann geändert werden (false)?
		/// </summary>
		protected bool nurLesen = true;
		/// <summary>
		/// Wert beim Öffnen des EditierFeldes.
		/// </summary>
		protected string wertBeimÖffnen = "";
		/// <summary>
		/// Button zum Übernehmen des Inhalts.
		/// </summary>
		protected System.Windows.Forms.Button AcceptEF;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Default-Konstruktor.
        /// </summary>
        public EditierFeld()
		{
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();
        }

        /// <summary>
        /// Setzt den bearbeitbaren Knoten.
        /// </summary>
        [DefaultValue(null)]
		public TreeNode Knoten
		{
			set 
			{
				editierterKnoten = value;
			}
			get 
			{ 
				return editierterKnoten;
			}
		}

        /// <summary>
        /// Setzt das bearbeitbare Feld.
        /// </summary>
        [DefaultValue(null)]
        public ListViewItem Feld
        {
            set
            {
                editiertesFeld = value;
            }
            get
            {
                return editiertesFeld;
            }
        }

        /// <summary>
        /// Setzt die bearbeitbare Spalte.
        /// </summary>
        [DefaultValue(-1)]
		public int Position
		{
			set 
			{
				editiertePosition = value;
			}
			get 
			{ 
				return editiertePosition;
			}
		}

        /// <summary>
        /// Setzt das bearbeitbare Fachobjekt.
        /// </summary>
        [DefaultValue(null)]
		public Fachobjekt Objekt
		{
			set 
			{	editiertesObjekt = value;
				// istFachobjekt is recalculated on every assignment; Schließe only writes an
				// attribute back to the object while this flag is true, so the object should be
				// assigned through this property.
				istFachobjekt = NavigatorObjekt.PrüfeTyp(editiertesObjekt, typeof(Fachobjekt)); }
			get 
			{ 
				return editiertesObjekt;
			}
		}

        /// <summary>
        /// Setzt den bearbeitbaren Profileintrag.
        /// </summary>
    	[DefaultValue(null)]
		public ProfilEintrag Eintrag
		{
			set 
			{	editierterEintrag = value;
				// istProfil is only true when the value is a ProfilEintrag whose Eintrag is a
				// Profil; in that case Schließe forwards the raw text without any cardinality or
				// property checks.
				istProfil = NavigatorObjekt.PrüfeTyp(editierterEintrag, typeof(ProfilEintrag)) && NavigatorObjekt.PrüfeTyp(editierterEintrag.Eintrag, typeof(Profil)); }
			get 
			{ 
				return editierterEintrag;
			}
		}

        /// <summary>
        /// Setzt die Art des Profiltexteintrags.
        /// </summary>
        /// <remarks>Kardiminimum = eine Zahl vom Typ int</remarks>
        /// <remarks>Kardimaximum = eine Zahl vom Typ int</remarks>
        /// <remarks>Objekttyp = der Name eines Profilobjekttyps</remarks>
        /// <remarks>Eigenschaft = der Name eines Profileigenschaftstyps</remarks>
        [DefaultValue(EintragArt.Unbekannt)]
		public EintragArt EditierterTyp
		{
			set 
			{	editierterTyp = value; }
			get 
			{ 
				return editierterTyp;
			}
		}

        /// <summary>
        /// Setzt den Datentyp, der für die TextBox verwendet werden soll.
        /// </summary>
        [DefaultValue(eTyp.Unbekannt)]
        public eTyp EintragDatentyp
        {
            set
            {   
                // Read only by WandleWert, where it replaces the attribute's own data type unless
                // the field is flagged as key or long text.
                eintragDatentyp = value; }
            get
            {
                return eintragDatentyp;
            }
        }

        /// <summary>
        /// Setzt das bearbeitbare Attribut.
        /// </summary>
        [DefaultValue(null)]
		public Eigenschaft Attributschema
		{
			set 
			{
				editiertesAttribut = value;
			}
			get 
			{ 
				return editiertesAttribut;
			}
		}

        /// <summary>
        /// Setzt den bearbeitbaren Programmeinstellungseintrag.
        /// </summary>
        [DefaultValue(null)]
		public Einstellung Setting
		{
			set 
			{
				editierteSetzung = value;
			}
			get 
			{ 
				return editierteSetzung;
			}
		}

        /// <summary>
        /// Gibt den bearbeiteten Wert zurück.
        /// </summary>
		public virtual string Wert
		{
			// Reads the current text straight from the list cell, so Feld and Position must be set
			// before it is used; Schließe takes the new value from here, and a derived class can
			// override it to supply the text from its own control.
			get { return editiertesFeld.SubItems[editiertePosition].Text; }
		}

        /// <summary>
        /// Setzt die anzuzeigende Werteliste.
        /// </summary>
        [DefaultValue(null)]
		public virtual string[] Werteliste
		{ set { werteliste = value; } get { return werteliste; } }

        /// <summary>
        /// Setzt oder gibt den Wert zurück, ob das EditierFeld für den Fachobjektschlüssel genutzt wird.
        /// </summary>
        [DefaultValue(false)]
        public bool IstSchlüssel
		{
			set 
			{
				istSchlüssel = value;
			}
			get 
			{ 
				return istSchlüssel;
			}
		}

        /// <summary>
        /// Setzt oder gibt den Wert zurück, ob das EditierFeld für den Langtext des Fachobjektes genutzt wird.
        /// </summary>
        [DefaultValue(false)]
        public bool IstLangtext
        {
            set
            {
                istLangtext = value;
            }
            get
            {
                return istLangtext;
            }
        }

        /// <summary>
        /// Prüft, ob die gerade bearbeitete Zelle ausreichend sichtbar ist, und setzt das Rechteck, das sie abdeckt.
        /// </summary>
        public bool SpalteSichtbar
        {
            get
            {
                editierBox = Rectangle.Empty;
                
                // editierBox is cleared first, so every false result leaves it empty; a missing
                // row or a column index outside the list's columns is rejected before any geometry
                // is computed.
                if (editiertesFeld == null || editiertePosition < 0 || editiertePosition >= editiertesFeld.ListView.Columns.Count)
                    return false;

                ListView lvw = editiertesFeld.ListView;
                // GetItemRect gives the whole row in list-view client coordinates; the loop then
                // moves the left edge right by the width of every column before the edited one,
                // e.g. widths 100, 80, 120 and Position 2 give X + 180 and width 120.
                Rectangle felder = lvw.GetItemRect(editiertesFeld.Index);
                Rectangle zelle = felder;
                int j = 0;
                while (j < editiertePosition)
                {
                    zelle.X += lvw.Columns[j++].Width;
                }
                zelle.Width = lvw.Columns[editiertePosition].Width;

                // A column narrower than toleranz (32 pixels) is treated as not visible, before
                // any clipping is done.
                if (zelle.Width < toleranz)
                    return false;

                Rectangle lvwrec = lvw.Bounds;
                // Bounds are in the parent's coordinates, so they are converted through the
                // parent, while the cell corners are list-view client coordinates and are
                // converted through the list view; afterwards all four points are screen
                // coordinates and can be compared.
                Point lvwlo = lvw.Parent.PointToScreen(new Point(lvwrec.Left, lvwrec.Top));
                Point lvwru = lvw.Parent.PointToScreen(new Point(lvwrec.Right, lvwrec.Bottom));
                Point pmin = lvw.PointToScreen(new Point(zelle.X, zelle.Y));
                Point pmax = lvw.PointToScreen(new Point(zelle.X + zelle.Width, zelle.Y + zelle.Height));

                // Only the horizontal extent is clipped to the list view: a cell spanning screen X
                // 700 to 820 in a list whose right edge is at 780 keeps width 80 and counts as
                // visible, while a right edge at 720 leaves 20 and fails the tolerance test.
                pmin.X = Math.Max(pmin.X, lvwlo.X);
                pmax.X = Math.Min(pmax.X, lvwru.X);
                zelle.Width = pmax.X - pmin.X;

                if (zelle.Width < toleranz)
                    return false;
                // editierBox ends up in screen coordinates with the row's unclipped height, ready
                // for positioning the form.
                editierBox = new Rectangle(pmin.X, pmin.Y, zelle.Width, zelle.Height);
                return true;
            }
        }

        /// <summary>
        /// Öffnet das EditierFeld.
        /// </summary>
        /// <param name="ändern">EditierFeld kann geändert werden (true) oder ist lesbar (false).</param>
		public virtual void Öffne(bool ändern)
		{
            // The mode picks the inherited background colour, and nurLesen later decides in
            // Schließe whether anything is written back at all.
            hintergrundFarbe = ändern ? NavigatorForm.aktivFarbe : NavigatorForm.inaktivFarbe;
            nurLesen = !ändern;

			// Snapshot of the cell text; most rejections in Schließe restore the cell from this
			// value. It indexes the cell, so Feld and Position must be set first.
			wertBeimÖffnen = editiertesFeld.SubItems[editiertePosition].Text;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer-created components are released only on an explicit dispose; the base form
			// is disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.AcceptEF = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AcceptEF
            // 
            this.AcceptEF.Location = new System.Drawing.Point(-88, 16);
            this.AcceptEF.Name = "AcceptEF";
            this.AcceptEF.Size = new System.Drawing.Size(83, 23);
            this.AcceptEF.TabIndex = 2;
            this.AcceptEF.TabStop = false;
            this.AcceptEF.Text = "Accept";
            this.AcceptEF.Click += new System.EventHandler(this.Übernimm);
            // 
            // EditierFeld
            // 
            this.AcceptButton = this.AcceptEF;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(298, 6);
            this.ControlBox = false;
            this.Controls.Add(this.AcceptEF);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "EditierFeld";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Schließt das EditierFeld.
        /// </summary>
        /// <returns>Liefert true, wenn das EditierFeld zuvor geöffnet war.</returns>
        public bool Schließe()
		{
			// Nothing happens unless the field is open. geöffnet is cleared before Close, so a
			// second call during or after closing finds it false and skips the write-back.
			if (geöffnet)
			{	geöffnet = false;
				Close();
				// Mono schließt kein Fenster, solange ein anderes modales aktiv ist (Klick in den
				// Einstellungsdialog): dann wie Close freigeben, der Fokus geht an die editierte Liste
				if (!IsDisposed) { Dispose(); editiertesFeld.ListView?.Focus(); }
				NachOben();

                // In read-only mode the cell text is left as it is. Otherwise exactly one target
                // is handled, in this order: object attribute, program setting, profile entry;
                // with none of them set, the opened value is put back.
                if (!nurLesen)
				{	string neuerWert = Wert;

                    // Object attribute branch: it needs both the attribute schema and the object.
                    if (editiertesAttribut != null && editiertesObjekt != null) // Fachobjektattribut wurde geändert
                    {
                        if (editiertesObjekt != null)
                        {
                            // The model's current value is read by the attribute name and compared
                            // as text; an unchanged value sends nothing.
                            AnyType altePrimitive = editiertesObjekt.Gib(editiertesAttribut.GibName());
                            string alterWert = altePrimitive.GibText();
                            if (neuerWert != alterWert)
                            {
                                bool valid = false;
                                bool wrapString = false;
                                // Converts with the attribute's or EintragDatentyp's type; an
                                // asterisk is not accepted here, and a failed conversion leaves
                                // valid false.
                                AnyType neuePrimitive = WandleWert(neuerWert, false, false, false, ref valid, ref wrapString);
                                // An invalid conversion ends in the else branch below, which
                                // restores the model's old text (alterWert) rather than the text
                                // seen at opening.
                                Fachobjekt objekt = valid ? editiertesObjekt : null;
                                if (objekt != null)
                                {
                                    // When the object failed the Fachobjekt type check, nothing is
                                    // sent and the cell keeps the typed text.
                                    if (istFachobjekt)
                                    {
                                        bool übernimm = true;
                                        bool anzeigen = false;
                                        string grund = "ungültig";
                                        if (editierterKnoten != null)
                                        {   if (editiertesAttribut != null && editiertesAttribut.IstKennung())
                                            {   string elemName = objekt.GibObjektartname() + ".";
                                                // Key attributes shown in the tree must stay unique
                                                // labels: an unset value or one whose type differs
                                                // from the attribute's is refused, and only text and
                                                // integer keys are accepted.
                                                if (neuePrimitive.IstUnbelegt() || !(neuePrimitive.GibTyp() == editiertesAttribut.GibTyp()))
                                                {   übernimm = false;
                                                }
                                                else
                                                {
                                                    // The new tree label is the object type name, a dot
                                                    // and the key, e.g. type name X and integer key 17
                                                    // give "X.17"; anzeigen marks that the tree label
                                                    // has to be refreshed after acceptance.
                                                    switch (editiertesAttribut.GibTyp())
                                                    {
                                                        case eTyp.Textzeichenkette:
                                                            anzeigen = true;
                                                            elemName += neuePrimitive.Gib<string>();
                                                            break;
                                                        case eTyp.GanzeZahl:
                                                            anzeigen = true;
                                                            elemName += neuePrimitive.Gib<int>().ToString();
                                                            break;
                                                        default:
                                                            übernimm = false;
                                                            break;
                                                    }
                                                }
                                                // Siblings are the parent's nodes, or the root
                                                // nodes for a root object. The edited node is
                                                // skipped by comparing its own text, so its current
                                                // label never counts as a duplicate.
                                                if (übernimm && editierterKnoten != null)
                                                {   foreach (TreeNode node in (editierterKnoten.Parent != null ? editierterKnoten.Parent.Nodes : editierterKnoten.TreeView.Nodes))
                                                    {   if (node.Text != editierterKnoten.Text) // nicht der aktuelle Objektschlüssel
                                                        {   if (node.Text == elemName) // bereits vorhanden
                                                            {   grund = "bereits vorhanden";
                                                                // The comparison is exact string equality against
                                                                // each sibling label, and the first match stops the
                                                                // search with the reason text used in the message
                                                                // below.
                                                                übernimm = false;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Accepting raises the attribute event for the object with
                                        // the converted value. It then validates the object and
                                        // re-displays unquoted text inside quotes. Finally it
                                        // marks the related profile entry as modified.
                                        if (übernimm)
                                        {   Navigator.SendeAttributEreignis(objekt, editiertesAttribut, neuePrimitive);
                                            // Validation runs after the attribute event has been
                                            // sent; its return value is not used here.
                                            PrüfeWert();
                                            // wrapString is set by WandleWert for non-empty text
                                            // typed without quotes, so typing abc leaves the cell
                                            // showing "abc" with quotes.
                                            if (wrapString)
                                                editiertesFeld.SubItems[editiertePosition].Text = "\"" + neuerWert + "\"";
                                            if (editierterEintrag != null)
                                                editierterEintrag.Modifiziert = true;
                                            // With a tree node, a renamed key sends a profile
                                            // event with the old node text and the object's new
                                            // node id so the tree label can follow; without a tree
                                            // node the navigator is reopened on the object
                                            // instead.
                                            if (editierterKnoten != null)
                                            {   if (anzeigen)
                                                {   string PfadId = Navigator.GibKnotenId(objekt);
                                                    string AlterNodeId = editierterKnoten.Text;
                                                    Navigator.SendeProfilEreignis(editierterEintrag, AlterNodeId, PfadId);
                                                }
                                            }
                                            else Navigator.GibNavigator.Öffne(true, objekt, true);
                                        }
                                        else
                                        {   Fehlermeldung.Information("Die Schlüsselwert ist " + grund + " und wird nicht übernommen.");
                                            // The refusal message uses grund, either the default
                                            // "ungültig" or "bereits vorhanden" from the sibling
                                            // search, and the cell returns to the model's current
                                            // text.
                                            editiertesFeld.SubItems[editiertePosition].Text = alterWert;
                                        }
                                    }
                                }
                                else
                                {   editiertesFeld.SubItems[editiertePosition].Text = alterWert;
                                }
                            }
                        }
                        else 
						{
                            editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
						}
                    }
                    else if (editierteSetzung != null) // Programmeinstellung wurde geändert
                    {   bool valid = false;
                        bool wrapString = false;
                        AnyType neuerInhalt = WandleWert(neuerWert, false, false, false, ref valid, ref wrapString);
                        try
                        {   bool gesetzt = true;
                            // Each supported type reads the converted value as the matching CLR
                            // type and assigns it; other types leave gesetzt false, so no settings
                            // event is raised.
                            switch (editierteSetzung.Typ)
                            {   case eTyp.GanzeZahl : editierteSetzung.Setting = neuerInhalt.Gib<int>(); break;
                                case eTyp.Wahrheitswert : editierteSetzung.Setting = neuerInhalt.Gib<bool>(); break;
                                case eTyp.Fließpunktzahl : editierteSetzung.Setting = neuerInhalt.Gib<double>(); break;
                                case eTyp.Gleitpunktzahl : editierteSetzung.Setting = neuerInhalt.Gib<float>(); break;
                                case eTyp.Textzeichenkette: editierteSetzung.Setting = neuerInhalt.Gib<string>(); break;
                                default : gesetzt = false; break;
                            }
                            // The settings event is only raised after a successful assignment; any
                            // exception from reading or assigning is caught below, nothing is
                            // reported and the cell keeps the typed text.
                            if (gesetzt)
                            {
                                EinstellungenDialog.SendeEinstellungEreignis(this, editierteSetzung);
                            }
                        }
                        catch (Exception e)
                        {   string mld = e.Message;
                        }
                    }
                    else if (editierterEintrag != null) // Profileintrag wurde geändert
					{
						// Profile entry branch: for a Profil entry the raw text is forwarded
						// unchanged; the remaining cases depend on EditierterTyp.
						if (istProfil)
							Navigator.SendeProfilEreignis(editierterEintrag, neuerWert);
						else
						{
							// Cardinality edits accept a whole number or "*", which means
							// unbounded.
							if (editierterTyp == EintragArt.KardMin || editierterTyp == EintragArt.KardMax)
							{
								// l starts at int.MaxValue because "*" short-circuits TryParse and
								// keeps this value; text that is neither "*" nor a number skips to
								// the outer else and restores the opened value.
								long l = int.MaxValue;
								if (neuerWert.Trim() == "*" || long.TryParse(neuerWert, out l))
								{
									bool ok = true;
									string meldung = "";
									// For an Eigenschaft the schema cardinality bounds the
									// profile: the minimum may not drop below the schema minimum,
									// the maximum may not exceed the schema maximum, and min must
									// stay at most max. E.g. schema [0, 5] with current max 3
									// refuses min 4.
									if (NavigatorObjekt.PrüfeTyp(editierterEintrag.Eintrag, typeof(Eigenschaft)))
									{
										// The first element is read as the schema minimum and the
										// second as the schema maximum, both unboxed as int; with
										// a schema maximum of 5, typing "*" (int.MaxValue) is
										// refused.
										ArrayList kardis = (editierterEintrag.Eintrag as Eigenschaft).GibKardinalitaet();
										if (editierterTyp == EintragArt.KardMin)
										{   if ((int)l < (int)kardis[0])
											{   ok = false;
												meldung = "Die minimale Kardinalität darf nicht verringert werden.";
											}
											else if ((int)l > editierterEintrag.KardMax)
											{   ok = false;
												meldung = "Die minimale Kardinalität darf nicht größer als die maximale Kardinalität werden.";
											}
										}
										else if (editierterTyp == EintragArt.KardMax)
										{   if ((int)l > (int)kardis[1])
											{   ok = false;
												meldung = "Die maximale Kardinalität darf nicht vergrößert werden.";
											}
											else if ((int)l < editierterEintrag.KardMin)
											{   ok = false;
												meldung = "Die maximale Kardinalität darf nicht kleiner als die minimale Kardinalität werden.";
											}
										}
									}
									else if (NavigatorObjekt.PrüfeTyp(editierterEintrag.Eintrag, typeof(Objektart)))
									{
										if (editierterTyp == EintragArt.KardMin)
										{   if (l < 0)
											{   ok = false;
												meldung = "Die minimale Kardinalität darf nicht kleiner als Null sein.";
											}
											else if (l > editierterEintrag.KardMax)
											{   ok = false;
												meldung = "Die minimale Kardinalität darf nicht größer als die maximale Kardinalität werden.";
											}
										}
										else if (editierterTyp == EintragArt.KardMax)
										{   if (l < 0)
											{   ok = false;
												meldung = "Die maximale Kardinalität darf nicht kleiner als Null sein.";
											}
											else if (l > (uint)int.MaxValue)
											{   ok = false;
												meldung = "Die maximale Kardinalität darf nicht größer als " + ((uint)int.MaxValue).ToString() + " werden.";
											}
											else if (l < editierterEintrag.KardMin)
											{   ok = false;
												meldung = "Die maximale Kardinalität darf nicht kleiner als die minimale Kardinalität werden.";
											}
										}
									}
									// Accepted values are sent narrowed to int; any refusal shows
									// the collected message and restores the opened value.
									if (ok)
										Navigator.SendeProfilEreignis(editierterEintrag, editierterTyp, (int)l);
									else
									{
										Fehlermeldung.Information(meldung);
										editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
									}
								}
								else
									editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
							}
							else if (editierterTyp == EintragArt.Eigenschaft)
							{
                                // Property edits of an Eigenschaft entry: each case converts the
                                // text, checks the target range and either sends the typed value
                                // or restores the opened value.
                                bool valid = false, wrapString = false;
                                AnyType neuerInhalt = null;
								bool nochOk = true;
								eTyp neuerTyp = eTyp.Unbekannt;
								switch (editierterEintrag.Property)
								{
                                    case EigenschaftProperty.minLaenge:
                                        // Minimum length: an asterisk is not accepted, and only an
                                        // integer conversion result gets past the type check
                                        // below.
                                        neuerInhalt = WandleWert(neuerWert, false, true, false, ref valid, ref wrapString);
                                        if (neuerInhalt.GibTyp() == eTyp.GanzeZahl)
                                        {
											int l = neuerInhalt.Gib<int>();
                                            Eigenschaft eig = editierterEintrag.Eintrag as Eigenschaft;
											eTyp typ = eig != null ? eig.GibTyp() : eTyp.Unbekannt;
											nochOk = false;
											if (typ == eTyp.Textzeichenkette)
											{
                                                // Schema length 0 together with schema minimum 0
                                                // means unlimited, and a current maximum of 0 is
                                                // also read as unlimited. The current limits come
                                                // from the owning entry (Besitzer) when there is
                                                // one, otherwise from the schema.
                                                int stdMaxLaenge = eig.GibLaenge();
                                                int stdMinLaenge = eig.GibLaengeMin();
                                                if (stdMaxLaenge == 0 && stdMinLaenge == 0)
                                                    stdMaxLaenge = int.MaxValue;
                                                int aktMinLaenge = editierterEintrag.Besitzer == null ? stdMinLaenge : editierterEintrag.Besitzer.MinLaenge;
                                                int aktMaxLaenge = editierterEintrag.Besitzer == null ? stdMaxLaenge : editierterEintrag.Besitzer.MaxLaenge;
                                                if (aktMaxLaenge == 0)
													aktMaxLaenge = int.MaxValue;
												// The new minimum must lie between the schema
												// minimum and the current maximum; e.g. schema
												// minimum 0 and owner maximum 20 accept 10 and
												// refuse 25. Non-text attributes are refused.
												if (l<=aktMaxLaenge && l>=stdMinLaenge)
													nochOk = true;
											}
											if (nochOk)
												Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, l);
											else
												editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
                                        }
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    case EigenschaftProperty.maxLaenge:
                                        // Maximum length: "*" is accepted and becomes int.MaxValue
                                        // (isMax true, defNull false).
                                        neuerInhalt = WandleWert(neuerWert, true, false, true, ref valid, ref wrapString);
                                        if (neuerInhalt.GibTyp() == eTyp.GanzeZahl)
                                        {
											int l = neuerInhalt.Gib<int>();
                                            Eigenschaft eig = editierterEintrag.Eintrag as Eigenschaft;
											eTyp typ = eig != null ? eig.GibTyp() : eTyp.Unbekannt;
											nochOk = false;
											if (typ == eTyp.Textzeichenkette)
											{
                                                int stdMaxLaenge = eig.GibLaenge();
												int stdMinLaenge = eig.GibLaengeMin();
                                                if (stdMaxLaenge == 0 && stdMinLaenge == 0)
                                                    stdMaxLaenge = int.MaxValue;
                                                int aktMinLaenge = editierterEintrag.Besitzer == null ? stdMinLaenge : editierterEintrag.Besitzer.MinLaenge;
                                                int aktMaxLaenge = editierterEintrag.Besitzer == null ? stdMaxLaenge : editierterEintrag.Besitzer.MaxLaenge;
                                                if (aktMaxLaenge == 0)
													aktMaxLaenge = int.MaxValue;
												// For text the new maximum must lie between the
												// current minimum and the schema maximum, so "*"
												// only passes when the schema sets no length at all
												// (both values 0).
												if (l<=stdMaxLaenge && l>=aktMinLaenge)
													nochOk = true;
											}
											else if (typ == eTyp.Fließpunktzahl || typ == eTyp.Gleitpunktzahl)
											{
                                                // For floating point attributes only the schema
                                                // length bounds the new value, with 0/0 again
                                                // meaning unlimited.
                                                int stdMaxLaenge = eig.GibLaenge();
                                                int stdMinLaenge = eig.GibLaengeMin();
                                                if (stdMaxLaenge == 0 && stdMinLaenge == 0)
                                                    stdMaxLaenge = int.MaxValue;
                                                int grenze = stdMaxLaenge;
                                                if (l<=grenze)
													nochOk = true;
											}
											if (nochOk)
												Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, l);
											else
												editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
                                        }
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    // Pattern: any text result is sent as it is, with surrounding
                                    // quotes already removed by WandleWert.
                                    case EigenschaftProperty.Muster:
										neuerInhalt = WandleWert(neuerWert, false, false, false, ref valid, ref wrapString);
										if (neuerInhalt.GibTyp() == eTyp.Textzeichenkette)
											Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<string>());
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    // Reference kind: only these three display strings map to a
                                    // Verweistyp; any other text restores the opened value.
                                    case EigenschaftProperty.fachid:
										neuerInhalt = WandleWert(neuerWert, false, false, false, ref valid, ref wrapString);
										if (neuerInhalt.GibTyp() == eTyp.Textzeichenkette)
										{	string s = neuerInhalt.Gib<string>();
											Verweistyp t = Verweistyp.Unbekannt;
											if (s=="Objektverweis oder Fachkennung") t = Verweistyp.beides;
											else if (s == "nur per Objektverweis") t = Verweistyp.NurInstanzen;
											else if (s == "nur per Fachkennung (symbolisch)") t = Verweistyp.NurKennungen;
											if (!t.Equals(Verweistyp.Unbekannt))
												Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, t);
											else
												editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										}
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    // Upper bound: "*" becomes the largest value of the conversion
                                    // type.
                                    case EigenschaftProperty.Obergrenze:
                                        neuerInhalt = WandleWert(neuerWert, true, false, true, ref valid, ref wrapString);
                                        neuerTyp = neuerInhalt.GibTyp();
										// The pair check runs only when the owner has a lower
										// bound; without one nochOk keeps its initial true and any
										// numeric value is sent unchecked.
										if (editierterEintrag.Besitzer != null && editierterEintrag.Besitzer.Minimum != null)
                                        {
                                            // Bounds are lists of [value, excluded flag]; the new
                                            // upper value keeps the owner's current upper flag.
                                            System.Collections.ArrayList neueg = new System.Collections.ArrayList(2);
                                            nochOk = true;
                                            switch (neuerTyp)
											{   case eTyp.GanzeZahl : neueg.Add(neuerInhalt.Gib<int>()); break;
                                                case eTyp.Fließpunktzahl : neueg.Add(neuerInhalt.Gib<double>()); break;
                                                case eTyp.Gleitpunktzahl : neueg.Add(neuerInhalt.Gib<float>()); break;
                                                case eTyp.LangeGanzeZahl : neueg.Add(neuerInhalt.Gib<long>()); break;
                                                default : nochOk = false; break;
                                            }
											if (nochOk)
											{	neueg.Add(editierterEintrag.Besitzer.Maximum[1]);
                                                // A failed comparison shows a message here, and the
                                                // cell is then restored below.
                                                nochOk = VergleicheGrenzen(neuerTyp, neueg, editierterEintrag.Besitzer.Minimum);
                                                if (!nochOk) Fehlermeldung.Information("Unter- und Obergrenze passen nicht zusammen");
                                            }
										}
										// Sending is chosen by the conversion result type; a
										// non-numeric result restores the opened value.
										if (nochOk)
										{	if (neuerTyp == eTyp.GanzeZahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<int>());
											else if (neuerInhalt.GibTyp() == eTyp.Fließpunktzahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<double>());
											else if (neuerInhalt.GibTyp() == eTyp.Gleitpunktzahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<float>());
											else if (neuerInhalt.GibTyp() == eTyp.LangeGanzeZahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<long>());
											else editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										}
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    // Lower bound: "*" becomes the smallest value of the
                                    // conversion type (isMax false), e.g. int.MinValue for whole
                                    // numbers.
                                    case EigenschaftProperty.Untergrenze:
                                        neuerInhalt = WandleWert(neuerWert, true, false, false, ref valid, ref wrapString);
                                        neuerTyp = neuerInhalt.GibTyp();
										if (editierterEintrag.Besitzer != null && editierterEintrag.Besitzer.Maximum != null)
                                        {
                                            System.Collections.ArrayList neueg = new System.Collections.ArrayList(2);
                                            nochOk = true;
                                            switch (neuerTyp)
											{   case eTyp.GanzeZahl : neueg.Add(neuerInhalt.Gib<int>()); break;
                                                case eTyp.Fließpunktzahl : neueg.Add(neuerInhalt.Gib<double>()); break;
                                                case eTyp.Gleitpunktzahl : neueg.Add(neuerInhalt.Gib<float>()); break;
                                                case eTyp.LangeGanzeZahl : neueg.Add(neuerInhalt.Gib<long>()); break;
                                                default : nochOk = false; break;
                                            }
											if (nochOk)
											{	neueg.Add(editierterEintrag.Besitzer.Minimum[1]);
                                                // The new lower value with the owner's current lower
                                                // flag is compared against the owner's existing
                                                // upper bound.
                                                nochOk = VergleicheGrenzen(neuerTyp, editierterEintrag.Besitzer.Maximum, neueg);
                                                if (!nochOk) Fehlermeldung.Information("Unter- und Obergrenze passen nicht zusammen");
                                            }
										}
										if (nochOk)
										{	if (neuerTyp == eTyp.GanzeZahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<int>());
											else if (neuerInhalt.GibTyp() == eTyp.Fließpunktzahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<double>());
											else if (neuerInhalt.GibTyp() == eTyp.Gleitpunktzahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<float>());
											else if (neuerInhalt.GibTyp() == eTyp.LangeGanzeZahl) Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, neuerInhalt.Gib<long>());
											else editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										}
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    // Both flag properties take a yes/no value and rebuild the two
                                    // bounds, replacing only the edited flag. The bounds are then
                                    // compared using the attribute's data type.
                                    case EigenschaftProperty.UntergrenzeFlagge:
                                    case EigenschaftProperty.ObergrenzeFlagge:
                                        neuerInhalt = WandleWert(neuerWert, false, false, false, ref valid, ref wrapString);
                                        if (neuerInhalt.GibTyp() == eTyp.Wahrheitswert)
										{	bool wert = neuerInhalt.Gib<bool>();
											System.Collections.ArrayList neueg = new System.Collections.ArrayList(2);
											// Owner, Maximum and Minimum are dereferenced here
											// without a check, so this case relies on the owner
											// having both bounds.
											neueg.Add(editierterEintrag.Besitzer.Maximum[0]);
											neueg.Add(editierterEintrag.Property == EigenschaftProperty.ObergrenzeFlagge ? wert : editierterEintrag.Besitzer.Maximum[1]);
											System.Collections.ArrayList neuel = new System.Collections.ArrayList(2);
											neuel.Add(editierterEintrag.Besitzer.Minimum[0]);
											neuel.Add(editierterEintrag.Property == EigenschaftProperty.UntergrenzeFlagge ? wert : editierterEintrag.Besitzer.Minimum[1]);
											// E.g. bounds 5 and 5, both inclusive, pass; setting
											// either flag to excluded fails the check and restores
											// the cell.
											if (VergleicheGrenzen((editierterEintrag.Eintrag as Eigenschaft).GibTyp(), neueg, neuel))
												Navigator.SendeProfilEreignis(editierterEintrag, (null) as string, wert);
											else
											{	Fehlermeldung.Information("Unter- und Obergrenze passen nicht zusammen");
												editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
											}
										}
										else
											editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
                                    // Any other property is not editable here, and the opened
                                    // value is put back.
                                    default:
										editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
										break;
								}
							}
						}
					}
					else
					{
						// No attribute, setting or profile entry is set, so there is nothing to
						// update and the opened value is restored.
						editiertesFeld.SubItems[editiertePosition].Text = wertBeimÖffnen;
					}
				}
			}
			return geöffnet;
		}

        /// <summary>
        /// Prüft, ob die obere Grenze (in oben) größer als die unter der unteren Grenze (in oben) - und vice versa - des selben Datentyps vt ist.
        /// </summary>
        /// <param name="typ">Datentyp</param>
		/// <param name="oben">Grenzen in einer ArrayList, die übergebenen Obergrenze wird als erster Wert übergeben, Flagge<(isExcluded)> als zweiter Wert.</param>
		/// <param name="unten">Grenzen in einer ArrayList, die übergebenen Untergrenze wird als erster Wert übergeben, Flagge<(isExcluded)> als zweiter Wert.</param>
        /// <returns></returns>
		private bool VergleicheGrenzen(eTyp typ, System.Collections.ArrayList oben, System.Collections.ArrayList unten)
		{	switch (typ)
			{	case eTyp.GanzeZahl : return ((bool)oben[1]) ? (int)unten[0] < (int)oben[0] : (int)unten[0] == (int)oben[0] ? !((bool)unten[1]) : (int)unten[0] <= (int)oben[0];
                // Each case follows the same rule: an excluded upper bound requires lower < upper.
                // If the upper bound is included and the values are equal, the pair is valid only
                // when the lower bound is not excluded. Otherwise lower <= upper is required. E.g.
                // 5/5 is valid only when both bounds are included. The casts need boxed values of
                // exactly the matching CLR type (an int for GanzeZahl), otherwise an
                // InvalidCastException is thrown.
                case eTyp.Fließpunktzahl : return ((bool)oben[1]) ? (double)unten[0] < (double)oben[0] : (double)unten[0] == (double)oben[0] ? !((bool)unten[1]) : (double)unten[0] <= (double)oben[0];
                case eTyp.Gleitpunktzahl : return ((bool)oben[1]) ? (float)unten[0] < (float)oben[0] : (float)unten[0] == (float)oben[0] ? !((bool)unten[1]) : (float)unten[0] <= (float)oben[0];
                case eTyp.LangeGanzeZahl : return ((bool)oben[1]) ? (long)unten[0] < (long)oben[0] : (long)unten[0] == (long)oben[0] ? !((bool)unten[1]) : (long)unten[0] <= (long)oben[0];
            }
			// Types other than the four numeric ones are reported as not matching.
			return false;
		}

		/// <summary>
		/// Wandelt einen string in einen (primitiven) Datentyp.
		/// </summary>
        /// <param name="wert">string.</param>
        /// <param name="allowAsterisk">erlaubt (nicht) ein Sternsymbol.</param>
        /// <param name="defNull">fügt anstelle des Sternsymbols Null (true) oder den Maximalwert (false) - falls isMax - ein; ignoriert, falls !allowAsterisk.</param>
		/// <param name="isMax">(nicht) der Maximalwert (true)</param>
        /// <param name="valid">ist der übergebene Wert gültig (true) oder ungültig (false)?</param>
        /// <param name="wrapString">zeigt an, ob der String in Anführungszeichen gesetzt werden soll.</param>
        /// <returns>(primitiver) Datentyp des Wertes.</returns>
		private AnyType WandleWert(string wert, bool allowAsterisk, bool defNull, bool isMax, ref bool valid, ref bool wrapString)
		{	wrapString = false;
			// Without an attribute or a setting there is no type to convert to, so an empty
			// AnyType is returned as invalid.
			if (editiertesAttribut == null && editierteSetzung == null)
			{
				valid = false;
				return AnyType.Erzeuge(null);
			}

			valid = true;
			// Type choice: for an attribute, EintragDatentyp wins when it is set and the field
			// edits neither the key nor the long text; otherwise the attribute's own type is used.
			// Without an attribute the setting's type is used.
			eTyp eTp = editiertesAttribut != null ? !istSchlüssel && !istLangtext && eintragDatentyp != eTyp.Unbekannt ? eintragDatentyp : editiertesAttribut.GibTyp() : editierteSetzung.Typ;
			// A boolean is true only for "ja" in any letter case; every other text becomes false
			// and still counts as valid.
			switch (eTp)
			{	case eTyp.Wahrheitswert: return AnyType.Erzeuge(wert.ToLower()=="ja");
				case eTyp.LangesDatum:
					try
					{	// Das Datumfeld liefert dd.MM.yyyy, unabhängig von der Ländereinstellung
						// Parsed with German culture, so "03.04.2020" is read as day 3, month 4; a
						// parse failure falls through to the invalid result.
						DateTime t = DateTime.Parse(wert, new CultureInfo("de-DE"));
						return AnyType.Erzeuge(Datum.Erzeuge(t.Year, t.Month, t.Day));
					}
					catch (Exception e) { string m = e.Message; }
					break;
				case eTyp.Fließpunktzahl:
					try
					{
						// With an asterisk allowed, "*" becomes 0 when defNull is set, otherwise
						// the type's largest or smallest value depending on isMax.
						if (allowAsterisk && wert.Trim().Equals("*"))
							return AnyType.Erzeuge(defNull ? (double)0 : isMax ? double.MaxValue : double.MinValue);
                        System.Globalization.CultureInfo en = new CultureInfo("en-US");
                        // A comma is turned into a dot and the text parsed with en-US rules, so
                        // "3,5" and "3.5" both give 3.5.
                        double d = double.Parse(wert.Replace(",", "."), System.Globalization.NumberStyles.Float, en);
						return AnyType.Erzeuge(d);
					}
					catch (Exception e) { string m = e.Message; }
					break;
				case eTyp.Gleitpunktzahl:
					try
					{
						if (allowAsterisk && wert.Trim().Equals("*"))
							return AnyType.Erzeuge(defNull ? 0f : isMax ? float.MaxValue : float.MinValue);
                        System.Globalization.CultureInfo en = new CultureInfo("en-US");
                        // Parsed as double and then narrowed to float.
                        float f = (float)double.Parse(wert.Replace(",", "."), System.Globalization.NumberStyles.Float, en);
						return AnyType.Erzeuge(f);
					}
					catch (Exception e) { string m = e.Message; }
					break;
				case eTyp.GanzeZahl:
					try
					{
						if (allowAsterisk && wert.Trim().Equals("*"))
							return AnyType.Erzeuge(defNull ? 0 : isMax ? int.MaxValue : int.MinValue);
						// int.Parse uses the current culture; malformed or out-of-range input
						// throws, is caught and yields the invalid result.
						return AnyType.Erzeuge(int.Parse(wert));
					}
					catch (Exception e) { string m = e.Message; }
					break;
				case eTyp.LangeGanzeZahl:
					try
					{
						if (allowAsterisk && wert.Trim().Equals("*"))
							return AnyType.Erzeuge(defNull ? 0L : isMax ? long.MaxValue : long.MinValue);
						return AnyType.Erzeuge(long.Parse(wert));
					}
					catch (Exception e) { string m = e.Message; }
					break;
				case eTyp.Textzeichenkette:
					try
					{	if (wert.StartsWith("\"") && wert.EndsWith("\""))
							return AnyType.Erzeuge(wert.Substring(1, wert.Length-2));
						// Text in surrounding quotes is stored without them; unquoted non-empty
						// text sets wrapString so Schließe can display it quoted. A lone quote
						// character makes Substring throw, which the catch turns into an invalid
						// result.
						wrapString = wert.Length > 0;
						return AnyType.Erzeuge(wert);
					}
					catch (Exception e) { string m = e.Message; }
					break;
				// Short text follows the same quoting rules as Textzeichenkette.
				case eTyp.Kurztext:
					try
					{	if (wert.StartsWith("\"") && wert.EndsWith("\""))
							return AnyType.Erzeuge(wert.Substring(1, wert.Length-2));
						wrapString = wert.Length > 0;
						return AnyType.Erzeuge(wert);
					}
					catch (Exception e) { string m = e.Message; }
					break;
				// Any other type shows a message naming the attribute or setting, then falls
				// through to the invalid result.
				default: OKSTRAWerkzeug.MessageBoxShow("Die Eigenschaft " + (editiertesAttribut != null ? editiertesAttribut.GibName() : editierteSetzung.Text) + " kann nicht verändert werden.", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No); break;
			}
			// Every failed conversion ends here with valid false and an empty AnyType.
			valid = false;
			return AnyType.Erzeuge(null);
		}

		/// <summary>
		/// Prüft die Gültigkeit des editierten Fachobjekts und zeigt die Prüfmeldungen an.
		/// </summary>
		/// <returns>false, falls kein Fachobjekt editiert wird, sonst true.</returns>
        private bool PrüfeWert()
		{
			// Only a Fachobjekt can be validated; the caller in Schließe ignores the result.
			if (!istFachobjekt)
				return false;

            // Validation messages are captured by temporarily registering a text-buffer logger;
            // Registriere returns the logger that was active before.
            Textpuffer tpuf = Textpuffer.Erzeuge();
            Ausgabe ausg = tpuf.GibAusgabe();
            TextpufferProtokollant protokollant = TextpufferProtokollant.Erzeuge(ausg);
            Protokollant vorher = Umgebung.Registriere(protokollant);

            Fachobjekt fo = editiertesObjekt;
            // The result of IstGueltig is not used; only the messages written during the check
            // matter.
            bool ok = fo.IstGueltig();

            // Any captured text is also passed on to the previous logger, as one information
            // message, when one was registered.
            string puffer = (ausg as TextpufferAusgabe).GibPuffer();
            if (puffer.Length>0 && vorher!=null)
                vorher.Melde(-1, puffer, eMeldTyp.Information);

            // The previous logger is registered again before any dialog is shown, so later
            // messages go back to it.
            Umgebung.Registriere(vorher);

            // The prefix "Validieren: " is removed from every line before the messages are shown
            // to the user.
            if (puffer.Length>0)
                Fehlermeldung.Information("Die Prüfung ergab folgende Meldungen:\n\n" + puffer.Replace("Validieren: ",""));

            // Returns true whenever an object was checked, whether it proved valid or not.
            return true;
		}

        /// <summary>
        /// Kappselt die Fehlermeldung ein, so dass der Formularteil <paramref name="NavigatorFormTopMost"/> das EditierFeld vorher aus seiner statischen Liste nimmt.
        /// </summary>
        /// <param name="meldung">Meldungstext.</param>
		protected void Information(string meldung)
		{	NavigatorFormTopMost.Entferne(this);
			// Shown only after NavigatorFormTopMost.Entferne has taken this form out of its static
			// list; the order of these two calls matters.
			Fehlermeldung.Information(meldung);
        }

        /// <summary>
        /// Schließt das EditierFeld mit Übernahme des Inhalts.
        /// </summary>
        /// <param name="sender">Button mit dem OK-Symbol</param>
        /// <param name="e">bleibt unbeachtet</param>
		private void Übernimm(object sender, EventArgs e) 
		{	Schließe();
		}
	}
}
