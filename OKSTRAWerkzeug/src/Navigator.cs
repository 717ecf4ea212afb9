/*
 * Shows one shared explorer window in one of two modes: a set of Fachobjekt instances, or a single
 * Profil in schema mode. Its static members create the one instance on first access, expose its
 * edited objects and profile, and tear it down again in SchließeNavigator. The Öffne overloads
 * show the window only once, tracked by geöffnet, and pass a list to InitialisiereDarstellung.
 * Value changes arrive as static events that the instance subscribes to in its constructor.
 * EditiereWert picks an in-place editor for the selected list row from the row's tag, the tree
 * node's tag and the data type.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Oklabi_NET;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OKSTRAWerkzeug
{
  public partial class Navigator
    : ExplorerDialog
  {

    /// <summary>
    /// Menu items whose Visible and Enabled states are switched by the constructor, the Tool and
    /// ProfilEditieren setters and the parameterless Öffne, depending on the mode.
    /// </summary>
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuNeu;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuNeuFläche;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuNeuPunkt;
    protected System.Windows.Forms.ToolStripMenuItem menuItemPunktDummy;
    protected System.Windows.Forms.ToolStripMenuItem menuItemLinieDummy;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuNeuRelation;
    protected System.Windows.Forms.ToolStripMenuItem menuItemRelationDummy;
    protected System.Windows.Forms.MenuStrip menuStrip1;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuLöscheRelation;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuLöscheObjekt;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuGeheDorthin;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuNeuLinie;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuSetzeZurück;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuSchemaToggle;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuOaToggle;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuSrsRemove;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuFbvRemove;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuKtToggle;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuKtRemove;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuKtAdd;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuKtClose;
    protected System.Windows.Forms.ToolStripMenuItem dateiToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem entladenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem entleerenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem schliessenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem ansichtToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem herkunftAnzeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem künstlicheEigenschaftenAnzeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem leereKnotenImBaumZeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem leereEinträgeInListeZeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripTextBox toolStripBlockTextBox;
    protected System.Windows.Forms.ToolStripMenuItem inverseRelationenAnzeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem speichernToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem kontextMenuExportiere;
    protected System.Windows.Forms.ToolStripMenuItem öffnenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem hilfeToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem hilfeAnzeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    protected System.Windows.Forms.ToolStripMenuItem protokollAnzeigenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    protected System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem profildateiToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem bearbeitenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem prüfeToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem nächstePositionToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem zumAnfangToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem vorherigePositionToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem beendenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    protected System.Windows.Forms.ToolStripMenuItem datentypenErgänzenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem schlüsseltabellenErgänzenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem fileOpenToolStripMenuItem;
    protected System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    protected System.Windows.Forms.ToolStripMenuItem openOkstraWerkzeug;


    #region Singleton implementation
    /// <summary>
    /// The one instance; null until GibNavigator is first read, and null again after
    /// SchließeNavigator.
    /// </summary>
    private static Navigator navigatorSingleton = null;

    /// <summary>
    /// Creates the instance lazily on first read, with no locking, and returns the same object on
    /// later reads.
    /// </summary>
    public static Navigator GibNavigator
    {
      get
      {
        if (navigatorSingleton == null)
        {
          navigatorSingleton = new Navigator();
        }
        return navigatorSingleton;
      }
    } //GibNavigator

    /// <summary>
    /// True only when an instance exists and one of the Öffne paths has already shown it.
    /// </summary>
    public static bool IstGeöffnet
    {
      get { return (navigatorSingleton != null && navigatorSingleton.geöffnet); }
    }//IstGeöffnet

    /// <summary>
    /// Returns a new empty list when there is no instance; otherwise it returns the live
    /// objektListe, so a caller that changes the result changes the navigator's own list.
    /// </summary>
    public static System.Collections.ArrayList EditierteObjekte
    {
      get { return (navigatorSingleton == null) ? new System.Collections.ArrayList() : navigatorSingleton.objektListe; }
    }//EditierteObjekte

    /// <summary>
    /// Returns the first element of profile only when its runtime type is exactly Profil, since
    /// GetType is compared rather than tested with is. It returns null when there is no instance,
    /// no profile list, or an empty one.
    /// </summary>
    public static Profil EditiertesProfil
    {
      get { return (navigatorSingleton == null) ? null : (navigatorSingleton.profile == null ? null : (navigatorSingleton.profile.Count > 0 && navigatorSingleton.profile[0].GetType() == typeof(Oklabi_NET.Profil)) ? (Profil)navigatorSingleton.profile[0] : null); }
    }//EditiertesProfil

    #endregion

    #region Navigator Properties
    private static CultureInfo MyCultureInfo = new CultureInfo("en-US");

    private ImageList navigatorImageList;
    private ColumnHeader navigatorSpalte2;
    private Hashtable oaGültigkeit = null;
    private Hashtable oaSchemaNodes = null;
    private List<TreeNode> keyTableList=null;
    private bool bAllowAddOns = true;
    private bool bAllowProfileEdit = false;
    private bool bShowSrsFbvNodes = false;
    private bool bLookupProfile = true;
    private bool bIfcProfile = false;
    private string extendText = "... beliebige weitere Einträge";
    private Color inactiveColor = Color.FromArgb(153, 153, 153); // Terminus -> Color.FromArgb(153, 153, 153), Fettdruck für obligatorische Eigenschaften: Color.FromArgb(0, 0, 0), Details: Color.FromArgb(153, 153, 153), Termini des Fachrahmens: Color.FromArgb(0, 0, 255)
    private Color kardColor = Color.FromArgb(0, 128, 255); // Schrittweitenbeschränkung
    private Color addedColor = Color.FromArgb(0, 204, 0); // Hinzugefügt zu Schemabaustein
    private Color deletedColor = Color.FromArgb(255, 153, 10); // Entfällt in Schemabaustein

    /// <summary>
    /// The in-place editor that is currently open; EditiereWert closes the previous one before it
    /// creates another, and SchließeEditierfeld clears it.
    /// </summary>
    private EditierFeld editBox = null;

    /// <summary>
    /// Set when the window is first shown, so the Öffne paths call Show only once.
    /// </summary>
    private bool geöffnet = false;
    /// <summary>
    /// Set by Öffne(Profil) and by the profile-editor branch of Öffne(). It selects the title
    /// prefix in the Version setter and SetzeNamen, and the rebuild path in ErzeugeNeu.
    /// </summary>
    private bool schemaMode = false;
    private bool profilGeändert = false;
    /// <summary>
    /// Created in the constructor; in object mode it holds the distinct objects shown.
    /// </summary>
    private ArrayList objektListe = null;
    /// <summary>
    /// Öffne(Profil) replaces this with a one-element list, or with an empty list for null, so
    /// EditiertesProfil reads element 0.
    /// </summary>
    private ArrayList profile = null;
    private SortedList profilListe = null;
    private OKSTRAWerkzeug tool = null;
    private Oklabi_NET.Version version = null;
    private System.Collections.Hashtable Datenbestände = null;
    private System.Collections.Hashtable Fachobjekte = null;
    private System.ComponentModel.IContainer components = null;

    private TreeNode targetNode = null;
    private ListViewItem targetItem = null;
    private Hashtable markiertItems = null;
    private Fachobjekt targetObject = null;
    private bool bAllowProtected = true;
    private string knotenCaption = "weitere Elemente zeigen";
    /// <summary>
    /// Passed to ZeigeKnoten in the constructor.
    /// </summary>
    private int blockung = 25;
    private List<TreeNode> prüfKnoten = null;
    private List<TreeNode> datentypKnoten = null;
    private List<TreeNode> schlüsselKnoten = null;
    private List<string> pflichtDatentyp = null;
    private int nodeIndex = -1;
    /// <summary>
    /// Starts true, so ProfilGeändert marks the check nodes only after this has been set to false.
    /// </summary>
    private bool bGeändertNachPrüfung = true;


    [DefaultValue(null)]
    public Oklabi_NET.Version Version
    {
      get { return version; }
      set
      {
        version = value;
        // Concatenating "Profiln" or "N" with "avigator (" gives "Profilnavigator (" or "Navigator
        // (". For example, model X with version text 1 gives "Navigator (X Version 1)"; a null
        // version gives "Navigator ( Version ???)". schemaMode is read from the static instance,
        // not from this, so navigatorSingleton must already be assigned.
        this.Text = (navigatorSingleton.schemaMode ? "Profiln" : "N") + "avigator (" + ((version != null) ? version.GibFachdatenmodell().GibName() : "") +  " Version " + ((version != null) ? version.GibText() : "???") + ")";
      }
    }//Version

    /// <summary>
    /// Replaces the part of the title before " (" with the given name. "Navigator (X Version 1)"
    /// with name P becomes "P (X Version 1)", or "Profil P (X Version 1)" in schema mode. Null or
    /// blank names, and titles with no " (" after the first character such as
    /// "OKSTRA-Profileditor", leave the title unchanged.
    /// </summary>
    public void SetzeNamen(string name)
    {
      if (name != null && name.Trim().Length > 0)
      {
        int pos = this.Text.IndexOf(" (");
        if (pos > 0)
        {
          if (schemaMode)
            this.Text = "Profil " + name + this.Text.Substring(pos);
          else
            this.Text = name + this.Text.Substring (pos);
        }
      }
    }//SetzeNamen

    public static void ErzeugeNeu()
    {
        // Does nothing when no instance exists.
        if (navigatorSingleton != null)
        {
            // Outside schema mode the object view is rebuilt. In schema mode the profile view is
            // rebuilt when profile editing is on; otherwise origin display and list are refreshed.
            // The wait cursor set below is reset after the rebuild.
            if (!navigatorSingleton.schemaMode)
                navigatorSingleton.InitialisiereDarstellung(navigatorSingleton.objektListe, null, null);
            else
            {
                NavigatorForm.ZeigeWarteCursor(navigatorSingleton, true);
                if (!navigatorSingleton.ProfilEditieren)
                {
                  // Uses the tool's ZeigeHerkunft setting, or true when no tool is set.
                  navigatorSingleton.toggleHerkunft(navigatorSingleton.explorerDialogBaum.Nodes, (navigatorSingleton.tool != null) ? navigatorSingleton.tool.ZeigeHerkunft : true);
                  navigatorSingleton.FrischeRegisterAuf(navigatorSingleton.explorerDialogBaum.SelectedNode);
                }
                else
                  navigatorSingleton.InitialisiereDarstellung(navigatorSingleton.profile, null, null);
                NavigatorForm.ZeigeWarteCursor(navigatorSingleton, false);
                navigatorSingleton.ZeigeStatustext2("");
            }
        }
    }//ErzeugeNeu
    /// <summary>
    /// Clears the list and tree only while profile editing is allowed; objektListe and profile are
    /// kept.
    /// </summary>
    public static void Leere()
    {
        if (navigatorSingleton != null)
            if (navigatorSingleton.ProfilEditieren)
            {
                navigatorSingleton.explorerDialogRegister.Items.Clear();
                navigatorSingleton.explorerDialogBaum.Nodes.Clear();
                navigatorSingleton.ZeigeStatustext2("");
            }
    }//Leere

    // Ereignisse zur  Publikation von Attributsänderungen

    public static event AttributGeändert OnAttributGeändert;

    /// <summary>
    /// The null check skips raising the event when nobody subscribes. While an instance exists, its
    /// RegistriereÄnderung is subscribed, so every call reaches it.
    /// </summary>
    public static void SendeAttributEreignis(Fachobjekt obj, Eigenschaft att, AnyType wert)
    {
      if (OnAttributGeändert != null)
        OnAttributGeändert(obj, new AttributGeändertEventArgs(att, wert));
    }//SendeAttributEreignis


    public static event WertGeändert OnWertGeändert;

    /// <summary>
    /// Each overload wraps its arguments in the WertGeändertEventArgs constructor with matching
    /// parameter types and raises OnWertGeändert if it has subscribers. This one carries only a
    /// string value.
    /// </summary>
    public static void SendeProfilEreignis(ProfilEintrag obj, string wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(wert));
    }//SendeProfilEreignis
    /// <summary>
    /// Carries an entry kind together with an int value; the overloads below pair the string alt
    /// with a typed value.
    /// </summary>
    public static void SendeProfilEreignis(ProfilEintrag obj, EintragArt typ, int wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(typ, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, string wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, int wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, float wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, double wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, long wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, bool wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis
    public static void SendeProfilEreignis(ProfilEintrag obj, string alt, Verweistyp wert)
    {
      if (OnWertGeändert != null)
        OnWertGeändert(obj, new WertGeändertEventArgs(alt, wert));
    }//SendeProfilEreignis

    /// <summary>
    /// Does nothing without an instance. The handlers are removed with new delegate instances; this
    /// works because delegate equality compares target and method. With schließe false the form is
    /// not closed, but the data sets are still destroyed and the instance is dropped.
    /// </summary>
    public static void SchließeNavigator(bool schließe)
    {
      if (navigatorSingleton != null)
      {
        NavigatorForm.OnDialogAktiviert -= new NavigatorForm.DialogAktiviert(navigatorSingleton.SchließeEditierfeld);
        OnAttributGeändert -= new Navigator.AttributGeändert(navigatorSingleton.RegistriereÄnderung);
        OnWertGeändert -= new Navigator.WertGeändert(navigatorSingleton.RegistriereÄnderung);
        if (schließe)
          navigatorSingleton.Close();
        // Checked again after Close, so nothing is dereferenced if the close handlers have already
        // cleared the instance.
        if (navigatorSingleton != null)
        {
          navigatorSingleton.BeseitigeDatenbestände();
          navigatorSingleton = null;
        }
      }
    }//SchließeNavigator
    /// <summary>
    /// Calls Vernichte on each non-null value, then clears the table and sets it to null, so a
    /// second call does nothing. The enumerator is taken from the static instance's table, which is
    /// the same table when the call comes from SchließeNavigator.
    /// </summary>
    private void BeseitigeDatenbestände()
    {
      if (Datenbestände != null)
      {
        System.Collections.IDictionaryEnumerator enumerator = navigatorSingleton.Datenbestände.GetEnumerator();
        while (enumerator.MoveNext())
        {
          Datenbestand datenbestand = (Datenbestand)enumerator.Value;
          if (datenbestand != null)
            datenbestand.Vernichte();
        }//while (enumerator.MoveNext ())
        Datenbestände.Clear();
        Datenbestände = null;
      }
    }//BeseitigeDatenbestände
    /// <summary>
    /// Refreshes the list for the selected tree node; it does nothing without an instance.
    /// </summary>
    public static void FrischeAuf()
    {
      if (navigatorSingleton == null)
        return;
      navigatorSingleton.FrischeRegisterAuf(navigatorSingleton.explorerDialogBaum.SelectedNode);
    }//FrischeAuf
    #endregion

    #region Konstruktor
    /// <summary>
    /// Private, so instances come only from GibNavigator. InitializeComponent runs first because
    /// the following lines configure its controls. The three subscriptions made here are the ones
    /// SchließeNavigator removes.
    /// </summary>
    private Navigator()
    {
      InitializeComponent();
      ExplorerDialogNachbehandlung(false);
      dateiToolStripMenuItem.Visible = bAllowAddOns;
      kontextMenuNeu.Visible = bAllowAddOns;
      ZeigeKnoten(blockung);
      ansichtToolStripMenuItem.Visible = false;
      hilfeToolStripMenuItem.Visible = false;
      geöffnet = false;
      objektListe = new ArrayList();
      NavigatorForm.OnDialogAktiviert += new NavigatorForm.DialogAktiviert(SchließeEditierfeld);
      OnAttributGeändert += new Navigator.AttributGeändert(RegistriereÄnderung);
      OnWertGeändert += new Navigator.WertGeändert(RegistriereÄnderung);
      ZeigeStatustext2("Oklabi-Version " + Umgebung.GibOKLABIReleaseVersion());
      ZeigeStatustext("");
    }//Navigator

    /// <summary>
    /// Shows the window on the first call, then replaces objektListe with the given objects.
    /// Duplicates are dropped by Contains while the first occurrences keep their order, so [a, b,
    /// a] becomes [a, b].
    /// </summary>
    private void ZeigeDialog(Fachobjekt[] fObj)
    {
      if (!geöffnet)
      {
        geöffnet = true;
        Show();
      }
      objektListe.Clear();
      foreach (Fachobjekt obj in fObj)
      {
        if (!objektListe.Contains(obj))
          objektListe.Add(obj);
      }
      InitialisiereDarstellung(objektListe, null, null);
    }//ZeigeDialog
    #endregion

    #region Navigator Eigenschaften
    /// <summary>
    /// The three menus follow IstProfilEditor; setting null leaves their visibility as it is.
    /// </summary>
    [DefaultValue(null)]
    public OKSTRAWerkzeug Tool
    {
      get { return tool; }
      set
      {
        tool = value;
        if (tool != null)
        {
          ansichtToolStripMenuItem.Visible = tool.IstProfilEditor;
          bearbeitenToolStripMenuItem.Visible = tool.IstProfilEditor;
          hilfeToolStripMenuItem.Visible = tool.IstProfilEditor;
        }
      }
    }//Tool

    /// <summary>
    /// Same as Öffne(true, fObj): the object is added with selection enabled.
    /// </summary>
    public void Öffne(Fachobjekt fObj)
    {
      Öffne(true, fObj);
    }//Öffne

    public void Öffne(Profil profil)
    {
      // Sets schema mode on the static instance, which is this object when it was reached through
      // GibNavigator.
      navigatorSingleton.schemaMode = true;
      // The cached profilListe is discarded only when a different profile from the one held is
      // opened.
      if (profile != null && profile.Count > 0 && !Object.Equals(profile[0], profil))
        profilListe = null;
      // Profile sind immer nur einzeln
      if (profil != null)
      {
        profile = new ArrayList(1);
        profile.Add (profil);
        // Runs before SetzeNamen because SetzeNamen needs the " (" that the Version setter writes
        // into the title.
        Version = profil.GibVersion();
        SetzeNamen(profil.GibName());
        // Wenn OKSTRA-Profileditor
        ansichtToolStripMenuItem.Visible = true;
        hilfeToolStripMenuItem.Visible = true;
      }
      else 
        profile = new ArrayList();
      // Uses the ArrayList overload, which shows the window if needed and builds the view, empty
      // for a null profile.
      Öffne(profile);
    }//Öffne

    /// <summary>
    /// While editing is allowed, the items for empty nodes, empty entries and inverse relations are
    /// hidden, and the matching tool flags are forced to true. The two flag writes are enclosed
    /// between setting UnterdrückeNeuaufbau to true and back to false.
    /// </summary>
    [DefaultValue(false)]
    public bool ProfilEditieren
    {
      get { return bAllowProfileEdit; }
      set
      {
        bAllowProfileEdit = value;
        fileOpenToolStripMenuItem.Enabled = bAllowProfileEdit;
        fileOpenToolStripMenuItem.Visible = bAllowProfileEdit;
        speichernToolStripMenuItem.Enabled = bAllowProfileEdit;
        beendenToolStripMenuItem.Enabled = bAllowProfileEdit;
        leereEinträgeInListeZeigenToolStripMenuItem.Visible = !bAllowProfileEdit;
        leereKnotenImBaumZeigenToolStripMenuItem.Visible = !bAllowProfileEdit;
        inverseRelationenAnzeigenToolStripMenuItem.Visible = !bAllowProfileEdit;
        if (tool != null && bAllowProfileEdit)
        {
          tool.UnterdrückeNeuaufbau = true;
          tool.ZeigeLeereRelationenBaum = true;
          tool.ZeigeLeereEinträgeListe = true;
          tool.UnterdrückeNeuaufbau = false;
        }
      }
    }//ProfilEditieren

    /// <summary>
    /// Setting true marks prüfKnoten with 2 only when bGeändertNachPrüfung is false, then sets that
    /// flag, so further changes do not mark them again. Setting false leaves the flag and the marks
    /// untouched.
    /// </summary>
    [DefaultValue(false)]
    public bool ProfilGeändert
    {
      get { return profilGeändert; }
      set
      {
        profilGeändert = value;
        if (profilGeändert)
        {
          if (!bGeändertNachPrüfung)
          {
            if (prüfKnoten != null)
              MarkiereKnoten(prüfKnoten, 2);
          }
          bGeändertNachPrüfung = true;
        }
      }
    }//ProfilGeändert

    #endregion

    public void Öffne(bool select, Fachobjekt fObj)
    {
      Öffne (select, fObj, false);
    }//Öffne

	/// <summary>
	/// The first call shows only this object and ignores select and lookup; later calls add the
	/// object to the current view.
	/// </summary>
	public void Öffne(bool select, Fachobjekt fObj, bool lookup)
	{
		if (!geöffnet)
            ZeigeDialog(new Fachobjekt[]{fObj});
		else
			FügeObjektHinzu(select, fObj, lookup);
	}//Öffne

    /// <summary>
    /// Always replaces the displayed objects; see ZeigeDialog.
    /// </summary>
    public void Öffne(Fachobjekt[] fObj)
    {
      ZeigeDialog(fObj);
    }//Öffne

    /// <summary>
    /// Acts only the first time the window opens. In profile-editor mode it sets bAllowProfileEdit
    /// directly, so the menu changes in the ProfilEditieren setter are not applied here. An already
    /// chosen profile is opened only after Show.
    /// </summary>
    public void Öffne()
    {
      if (!geöffnet)
      {
        if (Tool != null && Tool.IstProfilEditor)
        {
          schemaMode = true;
          bAllowProfileEdit = true;
          this.Text = "OKSTRA-Profileditor";
          explorerDialogSpalte1.Text = "";
          navigatorSpalte2.Text = "";
          öffnenToolStripMenuItem.Enabled = true;
          öffnenToolStripMenuItem.Visible = true;
          tool.ZeigeImplizit = false;
        }
        geöffnet = true;
        Show();
        if (Tool != null && Tool.IstProfilEditor && Tool.GewähltesProfil != null)
        {
            BringToFront();
            Öffne(Tool.GewähltesProfil);
        }
      }
    }//Öffne

    /// <summary>
    /// A null list is ignored entirely, and the window is not shown.
    /// </summary>
    public void Öffne(ArrayList fList)
    {
      if (fList != null)
      {
        if (!geöffnet)
        {
          geöffnet = true;
          Show();
        }
        InitialisiereDarstellung(fList, null, null);
      }
    }//Öffne
    /// <summary>
    /// Only keys that are Fachobjekt instances are collected; values are ignored, and their order
    /// follows Hashtable enumeration, which is not defined.
    /// </summary>
    public void Öffne(Hashtable fTable)
    {
      if (fTable != null)
      {
        ArrayList list = new ArrayList();
        IDictionaryEnumerator enu = fTable.GetEnumerator();
        while (enu.MoveNext())
        {
          if (NavigatorObjekt.PrüfeTyp (enu.Key, typeof (Fachobjekt)))
            list.Add (enu.Key);
        }
        if (!geöffnet)
        {
          geöffnet = true;
          Show();
        }
        InitialisiereDarstellung(list, null, null);
      }
    }//Öffne

    #region Kontextmenüaktionen
    private Hashtable oaNodeTable = null;
    private bool bProfClose = true;
    private bool bOhneSpeichern = false;
    private bool bUmlModelliert = false;
    #endregion

    #region Navigator besondere Ereignisbehandlung
    /// <summary>
    /// Runs Zeige first, then continues only when the list has focus and exactly one row is
    /// selected. It unwraps ProfilEintrag tags on the row and on the selected tree node to their
    /// Eintrag payload, keeping the row's entry kind.
    /// </summary>
    private void EditiereWert(Object sender, EventArgs e)
    {
        Zeige(sender, e);
        if (explorerDialogRegister.Focused && explorerDialogRegister.SelectedItems.Count == 1)
        {
            System.Windows.Forms.ListViewItem di = explorerDialogRegister.SelectedItems[0];
            if (di != null)
            {
                ProfilEintrag entry = null;
                ProfilEintrag parentEntry = null;
                EintragArt edType = EintragArt.Unbekannt;
                object o = di.Tag;
                if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
                {
                    entry = o as ProfilEintrag;
                    o = entry.Eintrag;
                    edType = entry.Typ;
                }
                object tag = explorerDialogBaum.SelectedNode.Tag;
                if (NavigatorObjekt.PrüfeTyp(tag, typeof(ProfilEintrag)))
                {
                    parentEntry = tag as ProfilEintrag;
                    tag = parentEntry.Eintrag;
                }

                // Only rows whose payload is an Eigenschaft, ProfilEintrag or Profil are edited;
                // any other row does nothing.
                if (NavigatorObjekt.PrüfeTyp(o, typeof(Eigenschaft)) || NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)) || NavigatorObjekt.PrüfeTyp(o, typeof(Profil)))
                {
                    // Wenn die Zelle nicht sichtbar ist verschieben
                    di.EnsureVisible();
                    Fachobjekt fObj = null;
                    Eigenschaft att = null;
                    eTyp dataType = eTyp.unbekannt;
                    bool isLangtext = false;
                    bool isKennung = false;
                    Profil editProfile = EditiertesProfil;
                    // With a profile open, rows are read-only unless profile editing is allowed;
                    // without a profile, nothing is read-only at this point.
                    bool bReadOnly = ((editProfile != null) ?  !bAllowProfileEdit : false);

                    // Closes any open editor so that at most one exists.
                    if (editBox != null)
                    {
                        editBox.Schließe();
                        editBox = null;
                    }

                    // A Profil row is edited as text, and KardMin or KardMax entries as integers.
                    // Every other payload is cast to Eigenschaft, and its type and read-only flag
                    // come from the attribute.
                    if (NavigatorObjekt.PrüfeTyp(o, typeof(Profil)))
                    {
                        dataType = eTyp.textlit;
                        editBox = new Textfeld();
                        bReadOnly = !bAllowProfileEdit;
                    }
                    else if (edType == EintragArt.KardMax || edType == EintragArt.KardMin)
                    {
                        dataType = eTyp.integer;
                        editBox = new Textfeld();
                        bReadOnly = !bAllowProfileEdit;
                    }
                    else
                    {
                        att = (Eigenschaft)o;
                        dataType = att.GibTyp();
                        bReadOnly = ((editProfile != null) ? !bAllowProfileEdit : att.IstNurLesbar());
                    }

                    if (NavigatorObjekt.PrüfeTyp(tag, typeof(Fachobjekt)))
                    {
                        fObj = (Fachobjekt)tag;
                        // In a key table the Kennung and Langtext attributes switch to
                        // schluesselString, so a Klappbox is used. With a profile open, they
                        // become read-only unless the object type is extendable.
                        if (fObj.GibObjektart().IstSchluesseltabelle())
                        { // Objektart ist Schlüsseltabelle
                            if (att.IstKennung())
                            {
                                isKennung = true;
                                dataType = eTyp.schluesselString;
                            }
                            else if (att.IstLangtext())
                            {
                                isLangtext = true;
                                dataType = eTyp.schluesselString;
                            }
                            if (editProfile != null)
                                bReadOnly = !fObj.GibObjektart().IstErweiterbar();
                        }
                        // Maps the data type to an editor: a dropdown for key strings, a text
                        // field for strings, integers and text, and a date field for dates.
                        // Aggregations are shown read-only. Other types show a notice and create
                        // no new editor.
                        switch (dataType)
                        {
                            case eTyp.schluesselString:
                                editBox = new Klappbox();
                                break;
                            case eTyp.string255:
                            case eTyp.string1024:
                            case eTyp.integer:
                            case eTyp.textlit:
                                editBox = new Textfeld();
                                break;
                            case eTyp.date:
                                editBox = new Datumfeld();
                                break;
                            case eTyp.aggregation:
                                bReadOnly = true;
                                editBox = new Textfeld();
                                break;
                            default:
                                Fehlermeldung.Information("Wert kann nicht editiert werden.");
                                break;
                        }
                    }
                    else if (NavigatorObjekt.PrüfeTyp(tag, typeof(Eigenschaft)))
                    {
                        // When the row itself is a ProfilEintrag, the tree node's entry is
                        // dropped, so the row's own entry is edited.
                        if (entry != null)
                            parentEntry = null;
                        switch (dataType)
                        {
                            case eTyp.textlit:
                                // These cases match the displayed row text literally, so the texts
                                // must match those written into the list. A length row is edited
                                // as an integer and is read-only when the attribute has no
                                // variable length.
                                if (di.Text == "maximale Länge" || di.Text == "minimale Länge")
                                {
                                    if (!att.HatVariableLaenge())
                                        bReadOnly = true;
                                    editBox = new Textfeld();
                                    dataType = eTyp.integer;
                                }
                                else if (di.Text == "Muster")
                                    editBox = new Textfeld();
                                break;
                            case eTyp.integer:
                            case eTyp.string255:
                            case eTyp.string1024:
                            case eTyp.textref:
                                // IndexOf > 0 requires the phrase to appear after the first
                                // character. Such rows get a dropdown typed as schluesselString.
                                if (di.Text.IndexOf("grenze ausgeschlossen") > 0)
                                {
                                    editBox = new Klappbox();
                                    dataType = eTyp.schluesselString;
                                }
                                else if (di.Text.StartsWith("Wert "))
                                {
                                    editBox = new Textfeld();
                                }
                                else if (di.Text.StartsWith("maximale"))
                                {
                                    editBox = new Textfeld();
                                    dataType = eTyp.integer;
                                }
                                break;
                            case eTyp.enumeration:
                                if (di.Text == "Verweistyp")
                                {
                                    editBox = new Klappbox();
                                    editBox.Werteliste = new string[] { "Objektverweis oder Fachkennung", "nur per Objektverweis", "nur per Fachkennung (symbolisch)" }; // Reihenfolge der Elemente im Profileditor muss hier mitberücksichtigt sein.
                                }
                                break;
                        }
                    }


                    // All context is set before Öffne. The editor is editable only if
                    // KannObjektEditieren allows it and the row is not read-only. Objekt is set
                    // only when the tree node holds a Fachobjekt.
                    if (editBox != null)
                    {
                        editBox.Knoten = explorerDialogBaum.SelectedNode;
                        editBox.Feld = di;
                        editBox.Position = 1;
                        editBox.Objekt = fObj;
                        editBox.Eintrag = (parentEntry != null) ? parentEntry : entry;
                        editBox.EditierterTyp = edType;
                        editBox.EintragDatentyp = dataType;
                        editBox.Attributschema = att;
                        editBox.IstLangtext = isLangtext;
                        editBox.IstSchlüssel = isKennung;
                        editBox.Öffne(KannObjektEditieren(editBox.Objekt, editBox.Eintrag) && !bReadOnly);
                    }
                }
            }
        }
    }//EditiereWert
    /// <summary>
    /// Returns true for any Fachobjekt. Otherwise it returns true only for an entry whose payload
    /// is a Profil, Eigenschaft or Objektart, and false when the entry is null.
    /// </summary>
    private bool KannObjektEditieren(OklabiObjekt obj, ProfilEintrag entry)
    {
        if (NavigatorObjekt.PrüfeTyp(obj, typeof(Fachobjekt)))
            return true;
        else if (entry != null)
            return (NavigatorObjekt.PrüfeTyp(entry.Eintrag, typeof(Profil)) || NavigatorObjekt.PrüfeTyp(entry.Eintrag, typeof(Eigenschaft)) || NavigatorObjekt.PrüfeTyp(entry.Eintrag, typeof(Objektart)));
        else return false;
    }//KannObjektEditieren
    #endregion

    #region Verarbeitung von Änderungen des Datenbestandes
    /// <summary>
    /// Handles every attribute event raised through SendeAttributEreignis. It sets the value by
    /// attribute name and refreshes the list only when the selected tree node shows that object.
    /// Failures are reported in a message box, using Ausnahme's own message text when available.
    /// </summary>
    private void RegistriereÄnderung(object o, AttributGeändertEventArgs e)
    {
      if (NavigatorObjekt.PrüfeTyp(o, typeof(Fachobjekt)))
      {
        try
        {
          ((Fachobjekt)o).Setze(e.Attribut.GibName(), e.Wert);
          if (explorerDialogBaum.SelectedNode != null && Object.Equals(explorerDialogBaum.SelectedNode.Tag, o))
            FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
        }
        catch (Exception ex)
        {
          string meldung = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
          OKSTRAWerkzeug.MessageBoxShow("Fehler bei Änderung der Eigenschaft " + e.Attribut.GibName() + " Meldung lautet:\n" + meldung, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
        }
      }
    }//RegistriereÄnderung
    #endregion

    #region Aufruf Editierfeld
    /// <summary>
    /// Ignores activations whose sender is an EditierFeld or a subclass, so the editor's own
    /// activation does not close it. editBox is cleared only when Schließe returns true.
    /// </summary>
    private void SchließeEditierfeld(object sender, EventArgs e)
    {
        if (editBox != null)
        {
            System.Type s = sender.GetType();
            if (s != typeof(EditierFeld) && !s.IsSubclassOf(typeof(EditierFeld)))
            {
                if (editBox.Schließe())
                {
                    editBox = null;
                }
            }
        }
    }//SchließeEditierfeld
    #endregion
  }//Navigator
}//OKSTRAWerkzeug
