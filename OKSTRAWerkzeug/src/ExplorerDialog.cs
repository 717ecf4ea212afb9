/*
 * Provides a base dialog with a folder tree on the left, a detail list on the right, an optional
 * info box under the list and a status bar with two texts and a progress bar. InitializeComponent
 * builds and docks all these controls once, in the constructor. Derived dialogs override the
 * virtual hooks (Editiere, Zeige, ExplorerDialogBaumAfterSelect, FrischeRegisterAuf) to fill the
 * tree and list. Long operations report through Fortschritt, which counts steps in auffrischung
 * and only repaints the whole dialog every intervall steps.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OKSTRAWerkzeug   
{
  /// <summary>
	/// Basisklasse für einen Dialog mit werteordientierter Darstellung.
	/// </summary>
	public class ExplorerDialog : NavigatorForm
  {
    protected ArrayList  explorerDialogRegisterSortierReihenfolge;
    protected SortOrder  explorerDialogRegisterSortierOrdnung;
    protected ToolStripMenuItem explorerDialogDropMenüKopieren;
    protected ToolStripMenuItem explorerDialogDropMenüVerschieben;
    protected ToolStripMenuItem explorerDialogDropMenüTrenn1;
    protected ToolStripMenuItem explorerDialogDropMenüAbbrechen;
    protected ContextMenuStrip explorerDialogKontextMenü;
    protected Panel        explorerDialogPanel1;
    protected RichTextBox  explorerDialogInfoBox;
    protected Splitter     explorerDialogSplitter2;
    protected ListView     explorerDialogRegister;
    protected ColumnHeader explorerDialogSpalte1;
    protected Splitter     explorerDialogSplitter1;
    protected TreeView     explorerDialogBaum;
    protected Panel        explorerDialogPanelOben;
    protected Panel        explorerDialogPanelUnten;
    protected Panel        explorerDialogPanelStatusLinks;
    protected Label        explorerDialogStatusTextRechts;
    protected ProgressBar  explorerDialogStatusFortschritt;
    protected Label        explorerDialogStatusTextLinks;
    protected Panel        explorerDialogPanelStatusRechts;
    protected Panel        explorerDialogPanelStatusRechtsLinks;
    public virtual bool DialogSchliesst
    {
      get
      {
        return schliesst;
      }
    }
    /// <summary>
    /// Only read through DialogSchliesst; nothing here sets it to true, so derived dialogs must do
    /// that.
    /// </summary>
    protected bool         schliesst = false;
    protected readonly int explorerDialogRegisterSpaltenzahl = -1;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// auffrischung counts progress units since the last reset; intervall is how many units pass
    /// between full dialog refreshes.
    /// </summary>
    public int  auffrischung = 0;
    public int  intervall    = 500;

    // Öffentlicher KONSTRUKTOR /////////////////////////////////////////////////
    public ExplorerDialog() : this(true) {}
    // Öffentlicher KONSTRUKTOR /////////////////////////////////////////////////
    public ExplorerDialog(bool speichernEreignis)
    : base(speichernEreignis)
    {
      // All controls exist only after this call, so derived constructors may touch them only after
      // base construction.
      InitializeComponent();
    }
    /// <summary>
    /// Passing false takes the info box and its splitter out of the panel and lets the list fill
    /// the freed space; passing true leaves the layout unchanged.
    /// </summary>
    protected void ExplorerDialogNachbehandlung(bool sichtbar)
    {
      if(!sichtbar)
      {
        explorerDialogPanel1.Controls.Remove(explorerDialogSplitter2);
        explorerDialogPanel1.Controls.Remove(explorerDialogInfoBox);
        explorerDialogRegister.Dock= DockStyle.Fill;
      }
    }
    protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

    /// <summary>
    /// Within each container, controls are docked in reverse order of adding, so each Fill control
    /// is added first and takes the space left by the Left or Bottom siblings added after it.
    /// </summary>
    private void InitializeComponent()
    {
      this.explorerDialogDropMenüKopieren = new ToolStripMenuItem();
      this.explorerDialogDropMenüVerschieben = new ToolStripMenuItem();
      this.explorerDialogDropMenüTrenn1 = new ToolStripMenuItem();
      this.explorerDialogDropMenüAbbrechen = new ToolStripMenuItem();
      this.explorerDialogKontextMenü = new ContextMenuStrip();
      this.explorerDialogPanelOben = new Panel();
      this.explorerDialogPanel1 = new Panel();
      this.explorerDialogRegister = new ListView();
      this.explorerDialogSpalte1 = new ColumnHeader();
      this.explorerDialogSplitter2 = new Splitter();
      this.explorerDialogInfoBox = new RichTextBox();
      this.explorerDialogSplitter1 = new Splitter();
      this.explorerDialogBaum = new TreeView();
      this.explorerDialogPanelUnten = new Panel();
      this.explorerDialogPanelStatusRechts = new Panel();
      this.explorerDialogStatusTextRechts = new Label();
      this.explorerDialogPanelStatusRechtsLinks = new Panel();
      this.explorerDialogStatusFortschritt = new ProgressBar();
      this.explorerDialogPanelStatusLinks = new Panel();
      this.explorerDialogStatusTextLinks = new Label();
      this.explorerDialogPanelOben.SuspendLayout();
      this.explorerDialogPanel1.SuspendLayout();
      this.explorerDialogPanelUnten.SuspendLayout();
      this.explorerDialogPanelStatusRechts.SuspendLayout();
      this.explorerDialogPanelStatusRechtsLinks.SuspendLayout();
      this.explorerDialogPanelStatusLinks.SuspendLayout();
      base.SuspendLayout();

      this.explorerDialogDropMenüKopieren.Text = "";
      this.explorerDialogDropMenüVerschieben.Text = "";
      this.explorerDialogDropMenüTrenn1.Text = "";
      this.explorerDialogDropMenüAbbrechen.Text = "";

      // 
      // explorerDialogPanelOben
      // 
      this.explorerDialogPanelOben.Controls.Add(this.explorerDialogPanel1);
      this.explorerDialogPanelOben.Controls.Add(this.explorerDialogSplitter1);
      this.explorerDialogPanelOben.Controls.Add(this.explorerDialogBaum);
      this.explorerDialogPanelOben.Dock = DockStyle.Fill;
      this.explorerDialogPanelOben.Location = new Point(6, 0);
      this.explorerDialogPanelOben.Name = "explorerDialogPanelOben";
      this.explorerDialogPanelOben.Size = new Size(996, 552);
      this.explorerDialogPanelOben.TabIndex = 7;
      // 
      // explorerDialogPanel1
      // 
      this.explorerDialogPanel1.Controls.Add(this.explorerDialogRegister);
      this.explorerDialogPanel1.Controls.Add(this.explorerDialogSplitter2);
      this.explorerDialogPanel1.Controls.Add(this.explorerDialogInfoBox);
      this.explorerDialogPanel1.Dock = DockStyle.Fill;
      this.explorerDialogPanel1.Location = new Point(190, 0);
      this.explorerDialogPanel1.Name = "explorerDialogPanel1";
      this.explorerDialogPanel1.Size = new Size(806, 552);
      this.explorerDialogPanel1.TabIndex = 9;
      // 
      // explorerDialogRegister
      // 
      this.explorerDialogRegister.AllowColumnReorder = true;
      this.explorerDialogRegister.AllowDrop = true;
      this.explorerDialogRegister.Columns.AddRange(new ColumnHeader[] {
      this.explorerDialogSpalte1});
      this.explorerDialogRegister.ContextMenuStrip = this.explorerDialogKontextMenü;
      this.explorerDialogRegister.Dock = DockStyle.Fill;
      this.explorerDialogRegister.FullRowSelect = true;
      this.explorerDialogRegister.HideSelection = false;
      this.explorerDialogRegister.LabelEdit = true;
      this.explorerDialogRegister.Location = new Point(0, 0);
      this.explorerDialogRegister.Name = "explorerDialogRegister";
      this.explorerDialogRegister.Size = new Size(806, 461);
      this.explorerDialogRegister.TabIndex = 1;
      this.explorerDialogRegister.Tag = "";
      navigatorFormTip.SetToolTip(this.explorerDialogRegister, "Werteliste");
      this.explorerDialogRegister.UseCompatibleStateImageBehavior = false;
      this.explorerDialogRegister.View = View.Details;
      // 
      // explorerDialogSpalte1
      // 
      this.explorerDialogSpalte1.Text = "Name";
      this.explorerDialogSpalte1.Width = 150;
      // 
      // explorerDialogSplitter2
      // 
      this.explorerDialogSplitter2.Dock = DockStyle.Bottom;
      this.explorerDialogSplitter2.Enabled = false;
      this.explorerDialogSplitter2.Location = new Point(0, 461);
      this.explorerDialogSplitter2.Name = "explorerDialogSplitter2";
      this.explorerDialogSplitter2.Size = new Size(806, 6);
      this.explorerDialogSplitter2.TabIndex = 2;
      this.explorerDialogSplitter2.TabStop = false;
      this.explorerDialogSplitter2.Visible = false;
      // 
      // explorerDialogInfoBox
      // 
      this.explorerDialogInfoBox.Dock = DockStyle.Bottom;
      this.explorerDialogInfoBox.Enabled = false;
      this.explorerDialogInfoBox.Font = new Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.explorerDialogInfoBox.Location = new Point(0, 467);
      this.explorerDialogInfoBox.Name = "explorerDialogInfoBox";
      this.explorerDialogInfoBox.ReadOnly = true;
      this.explorerDialogInfoBox.Size = new Size(806, 85);
      this.explorerDialogInfoBox.TabIndex = 3;
      this.explorerDialogInfoBox.Text = "Kein Element ausgewählt...";
      this.explorerDialogInfoBox.Visible = false;
      // 
      // explorerDialogSplitter1
      // 
      this.explorerDialogSplitter1.Location = new Point(184, 0);
      this.explorerDialogSplitter1.Name = "explorerDialogSplitter1";
      this.explorerDialogSplitter1.Size = new Size(6, 552);
      this.explorerDialogSplitter1.TabIndex = 8;
      this.explorerDialogSplitter1.TabStop = false;
      // 
      // explorerDialogBaum
      // 
      this.explorerDialogBaum.AllowDrop = true;
      this.explorerDialogBaum.ContextMenuStrip = this.explorerDialogKontextMenü;
      this.explorerDialogBaum.Dock = DockStyle.Left;
      this.explorerDialogBaum.HideSelection = false;
      this.explorerDialogBaum.LabelEdit = true;
      this.explorerDialogBaum.Location = new Point(0, 0);
      this.explorerDialogBaum.Name = "explorerDialogBaum";
      this.explorerDialogBaum.PathSeparator = "/";
      this.explorerDialogBaum.Size = new Size(184, 552);
      this.explorerDialogBaum.TabIndex = 7;
      this.explorerDialogBaum.Tag = "";
      this.explorerDialogBaum.MouseDown += ExplorerDialogBaumMouseDown;
      // 
      // explorerDialogPanelUnten
      // 
      this.explorerDialogPanelUnten.Controls.Add(this.explorerDialogPanelStatusRechts);
      this.explorerDialogPanelUnten.Controls.Add(this.explorerDialogPanelStatusLinks);
      this.explorerDialogPanelUnten.Dock = DockStyle.Bottom;
      this.explorerDialogPanelUnten.Location = new Point(6, 552);
      this.explorerDialogPanelUnten.Name = "explorerDialogPanelUnten";
      this.explorerDialogPanelUnten.Padding = new Padding(0, 8, 0, 0);
      this.explorerDialogPanelUnten.Size = new Size(996, 27);
      this.explorerDialogPanelUnten.TabIndex = 8;
      // 
      // explorerDialogPanelStatusRechts
      // 
      this.explorerDialogPanelStatusRechts.Controls.Add(this.explorerDialogStatusTextRechts);
      this.explorerDialogPanelStatusRechts.Controls.Add(this.explorerDialogPanelStatusRechtsLinks);
      this.explorerDialogPanelStatusRechts.Dock = DockStyle.Fill;
      this.explorerDialogPanelStatusRechts.Location = new Point(200, 8);
      this.explorerDialogPanelStatusRechts.Name = "explorerDialogPanelStatusRechts";
      this.explorerDialogPanelStatusRechts.Size = new Size(796, 19);
      this.explorerDialogPanelStatusRechts.TabIndex = 1;
      // 
      // explorerDialogStatusTextRechts
      // 
      this.explorerDialogStatusTextRechts.BorderStyle = BorderStyle.Fixed3D;
      this.explorerDialogStatusTextRechts.Dock = DockStyle.Fill;
      this.explorerDialogStatusTextRechts.Location = new Point(200, 0);
      this.explorerDialogStatusTextRechts.Name = "explorerDialogStatusTextRechts";
      this.explorerDialogStatusTextRechts.Size = new Size(596, 19);
      this.explorerDialogStatusTextRechts.TabIndex = 1;
      this.explorerDialogStatusTextRechts.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // explorerDialogPanelStatusRechtsLinks
      // 
      this.explorerDialogPanelStatusRechtsLinks.Controls.Add(this.explorerDialogStatusFortschritt);
      this.explorerDialogPanelStatusRechtsLinks.Dock = DockStyle.Left;
      this.explorerDialogPanelStatusRechtsLinks.Location = new Point(0, 0);
      this.explorerDialogPanelStatusRechtsLinks.Name = "explorerDialogPanelStatusRechtsLinks";
      this.explorerDialogPanelStatusRechtsLinks.Padding = new Padding(0, 0, 8, 0);
      this.explorerDialogPanelStatusRechtsLinks.Size = new Size(200, 19);
      this.explorerDialogPanelStatusRechtsLinks.TabIndex = 0;
      // 
      // explorerDialogStatusFortschritt
      // 
      this.explorerDialogStatusFortschritt.Dock = DockStyle.Fill;
      this.explorerDialogStatusFortschritt.Location = new Point(0, 0);
      this.explorerDialogStatusFortschritt.Name = "explorerDialogStatusFortschritt";
      this.explorerDialogStatusFortschritt.Size = new Size(192, 19);
      this.explorerDialogStatusFortschritt.Step = 1;
      this.explorerDialogStatusFortschritt.TabIndex = 0;
      // 
      // explorerDialogPanelStatusLinks
      // 
      this.explorerDialogPanelStatusLinks.Controls.Add(this.explorerDialogStatusTextLinks);
      this.explorerDialogPanelStatusLinks.Dock = DockStyle.Left;
      this.explorerDialogPanelStatusLinks.Location = new Point(0, 8);
      this.explorerDialogPanelStatusLinks.Name = "explorerDialogPanelStatusLinks";
      this.explorerDialogPanelStatusLinks.Padding = new Padding(0, 0, 8, 0);
      this.explorerDialogPanelStatusLinks.Size = new Size(200, 19);
      this.explorerDialogPanelStatusLinks.TabIndex = 0;
      // 
      // explorerDialogStatusTextLinks
      // 
      this.explorerDialogStatusTextLinks.BorderStyle = BorderStyle.Fixed3D;
      this.explorerDialogStatusTextLinks.Dock = DockStyle.Fill;
      this.explorerDialogStatusTextLinks.Location = new Point(0, 0);
      this.explorerDialogStatusTextLinks.Name = "explorerDialogStatusTextLinks";
      this.explorerDialogStatusTextLinks.Size = new Size(192, 19);
      this.explorerDialogStatusTextLinks.TabIndex = 0;
      this.explorerDialogStatusTextLinks.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // ExplorerDialog
      // 
      this.AutoScaleBaseSize = new Size(5, 13);
      this.ClientSize = new Size(1008, 585);
      this.Controls.Add(this.explorerDialogPanelOben);
      this.Controls.Add(this.explorerDialogPanelUnten);
      this.HelpButton = true;
      this.MaximizeBox = true;
      this.MinimumSize = new Size(500, 300);
      this.MinimizeBox = true;
      this.Name = "ExplorerDialog";
      this.Padding = new Padding(6, 0, 6, 6);
      this.hilfeAnbieter.SetShowHelp(this, true);
      this.Text = "Explorer";
      this.explorerDialogPanelOben.ResumeLayout(false);
      this.explorerDialogPanel1.ResumeLayout(false);
      this.explorerDialogPanelUnten.ResumeLayout(false);
      this.explorerDialogPanelStatusRechts.ResumeLayout(false);
      this.explorerDialogPanelStatusRechtsLinks.ResumeLayout(false);
      this.explorerDialogPanelStatusLinks.ResumeLayout(false);
      base.ResumeLayout(false);
    }

    /// <summary>
    /// Saving and closing are not told apart here; both go straight to the inherited Schließe.
    /// </summary>
    protected virtual void SpeichereSchließe(object o, EventArgs a) { base.Schließe(o, a); }
    protected override void Schließe(object o, EventArgs a){ base.Schließe(o, a);}
    protected override void BrichAb(object o, EventArgs a) { base.BrichAb(o, a);}
    /// <summary>
    /// Opening is treated as editing unless a derived dialog overrides it.
    /// </summary>
    protected virtual void Öffne(object o, EventArgs a) { Editiere(o, a); }
    /// <summary>
    /// Derived dialogs are expected to override this; the base version only reports an
    /// implementation error naming the concrete class.
    /// </summary>
    protected virtual void Editiere(object o, EventArgs a)
    {
      string meldung = "Die Methode \"Editiere\" in der wurde nicht richtig implementiert für die Klasse " +
                       this.GetType().Name;
      Fehlermeldung.Implementierung(meldung);
    }
    protected virtual void Zeige(object o, EventArgs a)
    {
      string meldung = "Die Methode \"Zeige\" in der wurde nicht richtig implementiert für die Klasse "+
                        this.GetType().Name;
      Fehlermeldung.Implementierung(meldung);
    }
    /// <summary>
    /// Both handlers apply the inherited list-view overloads to the detail list.
    /// </summary>
    protected void MarkiereAlles(object sender, EventArgs e) { MarkiereAlles(explorerDialogRegister); }
    protected void KehreMarkierungUm(object sender, EventArgs e) { KehreMarkierungUm(explorerDialogRegister); }
    /////////////////////////////////////////////// Ereignisse fuer den Ordnerbaum
    protected void ExplorerDialogBaumMouseDown(object sender, MouseEventArgs e)
		{
			// A right click on a node selects it first, so the shared context menu then acts on
			// that node.
			TreeView treeView = (TreeView)sender;
      TreeNode treeNode= treeView.GetNodeAt(e.X,e.Y);
			if (treeNode != null  && e.Button == MouseButtons.Right)
			{
        explorerDialogBaum.SelectedNode= treeNode;
      }
			else
      {
        // Any other click, including a right click on empty space, selects the node under the
        // cursor; on empty space that is null, and the detail list is emptied to match.
        if(explorerDialogBaum.Nodes.Count>0)
        {
          explorerDialogBaum.SelectedNode=treeNode;
          if(treeNode==null)
            explorerDialogRegister.Items.Clear();
        }
			}
		}
    protected void ExplorerDialogBaumAfterCollapse(object sender, TreeViewEventArgs e)
    {
      // The node's icon shows the closed or opened folder image depending on whether it was
      // collapsed or expanded.
      e.Node.ImageIndex= (int) Verzeichnisse.Geschlossen;
    }
    protected void ExplorerDialogBaumAfterExpand(object sender, TreeViewEventArgs e)
    {
      e.Node.ImageIndex= (int) Verzeichnisse.Geöffnet;
    }
    protected virtual void ExplorerDialogBaumAfterSelect(object sender, TreeViewEventArgs e)
    {
    }
    ///////////////////////////////////////////// Ereignisse fuer das Explorer-Register
    protected void ExplorerDialogRegisterSelectedIndexChanged(object sender, EventArgs e)
    {
      SchreibeRegisterInformation();
    }
    protected void ExplorerDialogRegisterColumnClick
                  (object sender,ColumnClickEventArgs e)
    {
      int spaltennummer = e.Column;
      if (spaltennummer <= explorerDialogRegisterSpaltenzahl)
      {
        if (spaltennummer == (int) explorerDialogRegisterSortierReihenfolge[0])
        {
          explorerDialogRegisterSortierOrdnung =
          explorerDialogRegisterSortierOrdnung == SortOrder.Ascending
          ? SortOrder.Descending : SortOrder.Ascending;
        }
        else
        {
          ArrayList neueReihenfolge =
          new ArrayList(explorerDialogRegisterSpaltenzahl);
          neueReihenfolge.Add(spaltennummer);
          int i=0;
          while(i<explorerDialogRegisterSpaltenzahl)
          {
            if((int) explorerDialogRegisterSortierReihenfolge[i]
              !=spaltennummer)
                neueReihenfolge.Add(explorerDialogRegisterSortierReihenfolge[i]);
            i++;
          }
          explorerDialogRegisterSortierReihenfolge= neueReihenfolge;
          explorerDialogRegisterSortierOrdnung= SortOrder.Ascending;
        }
      }
    }
    protected virtual void FrischeRegisterAuf(TreeNode knoten)
    {}
    /// <summary>
    /// Does nothing while the info box is hidden. With no selection it writes the placeholder text,
    /// with several it writes the count, for example "3 Elemente ausgewählt..."; exactly one
    /// selected item leaves the box cleared.
    /// </summary>
    protected void SchreibeRegisterInformation()
    {
      if(explorerDialogInfoBox.Visible)
      {
        explorerDialogInfoBox.Clear();
        int numberOfSelectedItems= explorerDialogRegister.SelectedItems.Count;
        if(numberOfSelectedItems<1)
        {
          explorerDialogInfoBox.AppendText
          ("Kein Element ausgewählt...");
        }
        else if(numberOfSelectedItems>1)
        {
          explorerDialogInfoBox.AppendText
          (numberOfSelectedItems.ToString()+" Elemente ausgewählt...");
        }
      }
    }
    /// <summary>
    /// Searches only the direct children of the selected tree node and compares Tags by reference;
    /// returns null if nothing is selected or no child carries the object.
    /// </summary>
    protected TreeNode FindeKnoten(object obj)
    {
      TreeNode verzeichnisknoten= explorerDialogBaum.SelectedNode;
      if(verzeichnisknoten!=null)
        foreach(TreeNode knoten in verzeichnisknoten.Nodes)
          if(knoten.Tag== obj)
            return knoten;
      return null;
    }
    /// <summary>
    /// True for exactly one selected item, or for several whose Tags are all non-null and share the
    /// same runtime type (a subclass counts as a different type); false for an empty selection.
    /// </summary>
    protected bool PrüfeRegisterSelektionsTyp()
    {
      ListView.SelectedListViewItemCollection auswahl= explorerDialogRegister.SelectedItems;
      int anzahl= auswahl.Count;
      if(anzahl>1)
      {
        // prüfe ob es alles der selbe Typ
        if(auswahl[0].Tag==null)
          return false;
        Type typ= auswahl[0].Tag.GetType();
        int i=1;
        while(i<anzahl)
        {
          object o= auswahl[i++].Tag;
          if(o==null || typ!=o.GetType())
            return false;
        }
        return true;
      }
      else
        return anzahl==1;
    }

    protected override void ÖffneInfo(object sender, EventArgs e)
    {
      base.ÖffneInfo(sender, e);
    }

    #region Fortschritt und Statustext

    [DefaultValue(1)]
    public int Fortschrittinkrement
    {
      get
      {
        return explorerDialogStatusFortschritt.Step;
      }
      set
      {
        explorerDialogStatusFortschritt.Step= value;
      }
    }
    [DefaultValue(0)]
    public int Fortschrittmaximum
    {
      get
      {
        return explorerDialogStatusFortschritt.Maximum;
      }
      set
      {
        explorerDialogStatusFortschritt.Maximum= value;
      }
    }
    [DefaultValue(1)]
    public int FortschrittAuffrischung
    {
      get { return intervall; }
      // Values below 5 are raised to 5, so a setting of 2 yields a refresh every 5 units.
      set { intervall= Math.Max(value, 5); }
    }
    /// <summary>
    /// Advances the bar by its Step. On every intervall-th call (with 500: calls 500, 1000, …) it
    /// yields the thread and refreshes the whole dialog; otherwise only the bar repaints.
    /// </summary>
    public void Fortschritt()
    {
      explorerDialogStatusFortschritt.PerformStep();
      auffrischung++;
      if(auffrischung%intervall==0)
      {
        System.Threading.Thread.Sleep(0);
        NavigatorForm.FrischeDialogAuf(null);
      }
      else
        explorerDialogStatusFortschritt.Refresh();
    }
    /// <summary>
    /// Moves the bar by step, which may be negative, while the counter always grows by its absolute
    /// value. A full refresh happens when an intervall boundary is crossed: with intervall 500,
    /// counter 480 and step 30 or -30, 480/500 = 0 and 510/500 = 1 differ, so the dialog refreshes.
    /// </summary>
    public void Fortschritt(int step)
    {
      explorerDialogStatusFortschritt.Value+= step;
      
      // Wert von auffrischung von vor der Erhöhung sichern.
      int fq= auffrischung;
      // Erhöhung von auffrischung durch den betrag von step.
      auffrischung+= Math.Abs(step);
      // erhöht wird auffrischung immer...egal ob step positiv oder negativ ist.
      if(fq/intervall!=auffrischung/intervall)
      {
        NavigatorForm.FrischeDialogAuf(null);
      }
      else
      {
        explorerDialogStatusFortschritt.Refresh();
      }
    }
    /// <summary>
    /// Zeige einen Statustext z.B. "Vorgang wird durchgeführt".
    /// </summary>
    /// <param name="text">Der Text der angezeigt wird.</param>
    public void ZeigeStatustext(string text)
    {
      explorerDialogStatusTextLinks.Text=  text;
      explorerDialogStatusTextLinks.Refresh();
    }
    /// <summary>
    /// Zeige einen Zweitstatustext z.B. den aktuellen Dateinamem
    /// </summary>
    /// <param name="text">Der Text der angezeigt wird.</param>
    public void ZeigeStatustext2(string text)
    {
      explorerDialogStatusTextRechts.Text=  text;
      explorerDialogStatusTextRechts.Refresh();
    }
    /// <summary>
    /// With bProgressOnly true only the bar value returns to 0; the texts and the refresh counter
    /// keep their state.
    /// </summary>
    public void FortschrittReset(bool bProgressOnly)
    {
      explorerDialogStatusFortschritt.Value= 0;
      if(!bProgressOnly)
      {
        explorerDialogStatusFortschritt.Refresh();
        explorerDialogStatusTextLinks.Text= "";
        explorerDialogStatusTextLinks.Refresh();
        explorerDialogStatusTextRechts.Text= "";
        explorerDialogStatusTextRechts.Refresh();
        auffrischung= 0;
      }
    }
		#endregion Fortschritt und Statustext
  }
}
