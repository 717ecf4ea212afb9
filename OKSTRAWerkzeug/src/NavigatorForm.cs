using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
/// <summary>
/// <title> Basisklasse für alle Nutzerschnittstellen</title>
/// <version>2010-11-23</version>
/// <description> Die Klasse bietet die Grundeigenschaften für Nutzeroberflächen. Als Standard-Anhängsel enthält
/// die Oberfläche einfache Schaltflächen zum Abbrechen, Bestätigen und um die Hilfe aufzurufen.
/// </description>
/// </summary>
public class NavigatorForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Remembers the field forced into re-entry, so events from that field do not trigger
	/// validation again while the user corrects it.
	/// </summary>
	private System.Windows.Forms.Control ungültig = null;		// das letzte Element, welches bei der Änderung ungültig wurde
	protected static Color aktivFarbe = Color.FromArgb(224, 255, 255);
	protected static Color inaktivFarbe = Color.FromArgb(240, 240, 240);
	protected HelpProvider hilfeAnbieter;
	protected Color hintergrundFarbe = System.Windows.Forms.Control.DefaultBackColor;
	private bool nurLesen = true;
	private bool geändert = false;
	private bool geschlossen = false;	// aktuell durch Schliessen ausgezeichnet
	private bool abgebrochen = false;	// aktuell durch Abbrechen ausgezeichnet
	private bool escapeTaste = false;	// durch die ESC-Taste unterbrochen
	
	#region Definition der Containerklassen
	/// <summary>
	/// Definition des Delegaten für Manipulationsereignisse
	/// </summary>
	public delegate void EintragGewählt(object sender, System.EventArgs e);
	public delegate void DialogAktiviert(object sender, System.EventArgs e);

	/// <summary>
	/// Definition des Delegaten für Aktivierungsereignisse
	/// </summary>
	public static event NavigatorForm.DialogAktiviert OnDialogAktiviert;
	#endregion

	public NavigatorForm() : this(true) {
	} // default constructor

  private bool speichernRegistriert = false;
  public NavigatorForm(bool ereignis) {
    InitializeComponent();
    // Both flags must hold; the registration is dropped again when the dialog closes.
    if (applicationActive & ereignis) {
      speichernRegistriert = true;
    }
  } // Konstruktor

	#region Komponenten, welche oft benötigt und deshalb hier definiert werden
	protected System.Windows.Forms.ToolTip navigatorFormTip;
	private System.ComponentModel.IContainer components;
	#endregion
	#region Allgemeine statische Eigenschaften
	private static bool applicationActive = false; // Der Navigator wird angezeigt.
	public static bool ApplikationIstAktiv { 
		get { return applicationActive; } 
		set { applicationActive = value; } 
	}
	public virtual string TypName {
		get { return NavigatorObjekt.GibOklabiTyp(this); }
	} // TypName
	#endregion

	#region Methoden, welche für alle Dialoge relevant sind
	#region Bildliche Dialogmethoden
	public static void ZeigeWarteCursor(NavigatorForm dialog, bool einschalten) {
		if (einschalten) {
			if (dialog != null) dialog.Cursor = Cursors.WaitCursor; 
		} else {
			if (dialog != null) dialog.Cursor = Cursors.Default;
		}
	} // ZeigeWarteCursor

	public static void FrischeDialogAuf(NavigatorForm dialog) {
		if (dialog != null) dialog.Refresh(); 
	}
	#endregion

	#region Reaktive Methoden
	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	} // Dispose

	protected bool NurLesen {
		get { return nurLesen; }
		set { nurLesen = value; }
	}	// NurLesen
	[DefaultValue(false)]
	public bool Geändert {
		get { return geändert; }
		set { geändert = value; }
	}	// Geändert
	public virtual void Zeige() {
		if (this.WindowState == FormWindowState.Minimized) 
			this.WindowState = FormWindowState.Normal;
		this.Activate();
		this.Refresh();
	} // Zeige

	/// <summary>
	/// forciert die Änderung eines einzigen Feldes, was bei Eingabefehlern benötigt wird.
	/// </summary>
	/// <param name="t">Das Textfeld, welches verändert werden soll/muss</param>
	protected void ErzwingeNeueingabe(TextBox t) {
		ungültig = t;
		GeheZu(t); 
	} // ErzwingeNeueingabe

	/// <summary>
	/// ist beim Fortsetzen einer Aktion nicht ein bestimmter Wert gesetzt, wird die entspechende Aktion ausgezeichnet.
	/// </summary>
	protected virtual void Prüfe(object sender, System.EventArgs e) {
		// Events from the field being re-entered are ignored and that field stays remembered; any
		// other sender clears it and validates the whole dialog.
		if (sender != (object) ungültig) {
			ungültig = null;
			Prüfe();
		}
	}	// Prüfe
	protected virtual void Prüfe() {
	}	// Prüfe

	/// <summary>
	/// ist beim Fortsetzen einer Aktion nicht ein bestimmter Wert gesetzt, wird die entspechende Aktion ausgezeichnet.
	/// </summary>
	protected virtual bool PrüfeLeer(TextBox t, object control) {
		// Only blanks are stripped, so a text of spaces counts as empty, while tabs or line breaks
		// count as filled.
		bool ausgefüllt = t.Text.Replace(" ", "") != "";
		if (!ausgefüllt) {
			// No warning when the empty box is itself the control passed in, but it still gets the
			// focus and selection.
			if (t != control) Fehlermeldung.Warnung("Bitte einen nicht leeren Wert angeben!"); 
			this.ErzwingeNeueingabe(t); 
		} 
		return ausgefüllt;
	} // PrüfeLeer
	
	/// <summary>
	/// Überprüft Ordnerpfade.
	/// </summary>
	protected virtual bool PrüfeVerzeichnis(TextBox t) {
		bool gültig = true;
		string pfad = t.Text;
		try {
			// ValidiereOrdner signals failure by throwing; the message ends up as the warning
			// text.
			if (!this.ValidiereOrdner(pfad))	throw new Exception(pfad + " existiert nicht");
		}
		catch (Exception ex) {
			// Library exceptions carry their text in GibMeldungstext rather than in Message.
			string meldung = NavigatorObjekt.PrüfeTyp(ex, typeof(Oklabi_NET.Ausnahme)) ? 
				((Oklabi_NET.Ausnahme) ex).GibMeldungstext() : ex.Message;
			Fehlermeldung.Warnung(meldung);
			gültig = false;
		}
		return gültig;
	}	// PrüfeVerzeichnis

	/// <summary>
	/// Sorgt für die Validierung eines Ordners: Gibt den Ordner und die Art des Validitätstests an.
	/// </summary>
	/// <param name="pfad">Der Ordner</param>
	protected virtual bool ValidiereOrdner(string pfad)	{
		bool gültig = false;
		string meldung = "existiert nicht";
		// An empty path throws here, before any file system access.
		if (pfad == "") throw new Exception("Kein Ordner angegeben.");
		try {
			// A missing folder leaves gültig false and keeps the default message "existiert
			// nicht".
			gültig = new DirectoryInfo(pfad).Exists;
		}
		catch (DirectoryNotFoundException) {
			// Ordner noch nicht vorhanden -* wird von ABSCH angelegt
		}
		catch (ArgumentException) {
			meldung = "enthält ungültige Zeichen";
		}
		catch (PathTooLongException) {
			meldung = "ist zu lang";
		}
		catch (System.Security.SecurityException) {
			meldung = "ist geschützt";
		}
		if (!gültig)	{
			throw new Exception(pfad + " " + meldung + ".");
		}
		// Reached only when the folder exists, so this always returns true.
		return gültig;

	} // ValidiereOrdner

	protected void GeheZu(TextBox t) {
		// TextBoxsensitiv
		t.Select(0, t.Text.Length);
		t.Focus();
	} // GeheZu

	/// <summary>
	/// Bounds are inclusive. Empty text gives val 0, and unparsable text gives NaN; both return
	/// false. Parsing uses the current culture, so "3,5" reads as 3.5 under a German culture.
	/// </summary>
	protected bool TesteIntervall(TextBox t, double min, double max, out double val) {
		// Testet, ob der TextBoxinhalt innerhalb des Intervalles liegt
		string txt = t.Text;
		if (txt == null || txt.Length == 0) {
			val = 0;
			return false;
		}
		try {
			val = Convert.ToDouble(txt);
			return val <= max & val >= min;
		}
		catch {
			val = System.Double.NaN;
			return false;
		}
	} // TesteIntervall

	/// <summary>
	/// Hook for derived dialogs; Schließe calls it before closing.
	/// </summary>
	protected virtual void Speichere(object o, System.EventArgs a) {
		// abstrakte Methode
	} // Speichere

	/// <summary>
	/// zeigt an, daß das letzte Signal Schließen war
	/// </summary>
	[DefaultValue(false)]
	public  bool Geschlossen {
		get { return geschlossen; }
		set { geschlossen = value; }
	}	// Geschlossen
	
	/// <summary>
	/// zeigt an, dass aktuell Abbrechen ausgewählt wurde
	/// </summary>
	[DefaultValue(false)]
	public bool Abgebrochen {
		get { return abgebrochen; }
		set { abgebrochen = value; }
	}	// Abgebrochen

	/// <summary>
	/// schliesst den Dialog und überträgt die Daten zur Ergebnisausgabe nach OTL.
	/// </summary>
	protected virtual void Schließe(object o, System.EventArgs a) {
		// geht aus Sicherheitsgründen erstmal von anonymen Änderungen aus
		this.Speichere(o, a);
    // Speichere has already run even if the dialog was already closed.
    try {
      if (!geschlossen) {
        // Set before Close so that the FormClosing handler does not treat this close as a cancel.
        this.geschlossen = true;
        this.Close();
      }
    } catch (Exception e) {
      MeldeProblem("(schliessen)", "Schließe", e);
    }
	}	// Schließe

  /// <summary>
  /// bricht den Dialog ab und setzt alle Felder auf Vorgabewerte.
  /// </summary>
  protected virtual void BrichAb(object o, System.EventArgs a) {
    try {
      if (!geschlossen) {
        // Both flags are set before Close; ExitKnopf then sees geschlossen and does not call
        // BrichAb a second time.
        geschlossen = true;
        abgebrochen = true;
        this.Close();
      }
    } catch (Exception e) {
      MeldeProblem("(schliessen)", "BrichAb", e);
    }
  } // BrichAb
  private void MeldeProblem(string diagnose, string ort, Exception ex) {
    Protokoll.Schreibe("Beim Bearbeiten " + diagnose + " eines Dialoges vom Typ " + NavigatorObjekt.GibOklabiTyp(this) + 
      " ist in der Methode " + ort + " eine Ausnahme vom Typ " + ex.GetType().FullName + " aufgetreten.", Protokoll.Ebene.Debug);
  }
  /// <summary>
  /// Any close not started by Schließe or BrichAb, such as the window's close box, is handled as a
  /// cancel.
  /// </summary>
  protected virtual void ExitKnopf(object o, System.Windows.Forms.FormClosingEventArgs e) {
    if (!geschlossen) BrichAb(o, e);
  }

  // Erlaubt es, einen registrierten Dialog wie einen gewöhnlichen aufzumachen und wieder freizugeben
  private void DialogNachbehandlung(object sender, System.EventArgs e) {
    lock (this) {
      if (speichernRegistriert) {
        speichernRegistriert = false;
      }
    }
  } // DialogNachbehandlung

	#region Hilferoutinen über die Hilfedateien
	/// <summary>
	/// Only menu items and buttons yield a form; any other sender shows the general help page.
	/// </summary>
	protected virtual void Hilf(object o, System.EventArgs a) {
		Form form = null;
		if (o != null) {
			Type oTyp = o.GetType();
			if (oTyp == typeof(ToolStripMenuItem) || oTyp.IsSubclassOf(typeof(ToolStripMenuItem))) 
				form = ((ToolStripMenuItem) o).GetCurrentParent().FindForm();
			else if (oTyp == typeof(System.Windows.Forms.Button) || oTyp.IsSubclassOf(typeof(System.Windows.Forms.Button))) 
				form = ((System.Windows.Forms.Button) o).FindForm();
		}
		StarteHilfe(form, null);
	} // Hilf

	protected virtual void KontextHilfe(object sender, System.Windows.Forms.HelpEventArgs hlpevent) {
		if (sender != null) {
			try {
				Type oTyp = sender.GetType();
				if (oTyp == typeof(Form) || oTyp.IsSubclassOf(typeof(Form))) {
					StarteHilfe((Form) sender, null);
				}
				else if (oTyp == typeof(ToolStripMenuItem) || oTyp.IsSubclassOf(typeof(ToolStripMenuItem))) {
					StarteHilfe(((ToolStripMenuItem) sender).GetCurrentParent().FindForm(), null);
				}
				else if (oTyp == typeof(Control) || oTyp.IsSubclassOf(typeof(Control))) {
					Control control = (Control) sender; 
					StarteHilfe(control.FindForm(), control);
				}
			} catch {
				Fehlermeldung.Fehler("Beim Anzeigen der Hilfe ist ein Fehler aufgetreten.");
			}
		}
	} // KontextHilfe

	protected void StarteHilfe(System.Windows.Forms.Form form, System.Windows.Forms.Control control) {
		// The help file is looked up in the current working directory, not beside the program.
		// Example: form "Prüfung" gives "Prüfung" with ü replaced, i.e. "Pr_fung.htm".
		string dateiName = System.Environment.CurrentDirectory + @"\" + 
			this.TrimName(form != null ? form.Name : "OKSTRAWerkzeug") + ".htm";
		if (File.Exists(dateiName))	{
			// The control's name becomes the anchor, and only when the file exists.
			if (control != null) dateiName += "#" + this.TrimName(control.Name);
			Help.ShowHelp(this, dateiName);
		}
		else {
			Fehlermeldung.Information("Die Hilfedatei '" + dateiName + "' ist nicht vorhanden.\nLeider kann " +
			  "die Hilfe nicht angezeigt werden.");
		}
	}	// StarteHilfe

	private static void OnIEQuit() {
	} // OnIEQuit   
	/// <summary>
	/// Replaces each German umlaut and ß with "_". Example: "Größe" becomes "Gr__e".
	/// </summary>
	public string TrimName(string name ) 
	{
		name = name.Replace("ä","_");
		name = name.Replace("ö","_");
		name = name.Replace("ü","_");
		name = name.Replace("ß","_");
		name = name.Replace("Ä","_");
		name = name.Replace("Ö","_");
		name = name.Replace("Ü","_");
		return name;
	}
	#endregion

	// nach Aktivierung des Dialoges vom Typ Navigator wird OnDialogAktiviert als
	// Ereignis ausgelöst.
	private void BeiAktivierung(object sender, System.EventArgs e) {
		// The event is static, so every subscriber hears the activation of any dialog; sender is
		// the activated form.
		if (OnDialogAktiviert != null) OnDialogAktiviert(sender, e);			
	} // BeiAktivierung
	#endregion

	#region Maus- und Tastenroutinen
	protected virtual void TreeViewMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
		// Tooltips update only while no mouse button is pressed, so dragging does not change them.
		if (e.Button == System.Windows.Forms.MouseButtons.None )	{
			System.Windows.Forms.TreeView treeView = (System.Windows.Forms.TreeView)sender;
			System.Windows.Forms.TreeNode node = treeView.GetNodeAt(e.X, e.Y);
			SetzeToolTip(treeView,
				node != null ? node.Tag : null,
				GibToolTipVorgabe(treeView),
				e.X, e.Y);
		}
	}	// TreeViewMouseMove
	protected virtual void ListViewMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
		if (e.Button == System.Windows.Forms.MouseButtons.None)	{
			System.Windows.Forms.ListView listView = (System.Windows.Forms.ListView)sender;
			System.Windows.Forms.ListViewItem item = listView.GetItemAt(e.X, e.Y);
			SetzeToolTip(listView,
				item != null ? item.Tag : null,
				GibToolTipVorgabe(listView),
				e.X, e.Y);
		}
	}	// ListViewMouseMove

	/// <summary>Liefert TextFaktor, wenn für control.Tag eine entsprechende Zeichenkette vorgegeben ist</summary>
	protected virtual string GibToolTipVorgabe(System.Windows.Forms.Control control) {
			// Only a string Tag serves as tooltip; any other Tag gives "".
			return (control.Tag != null && control.Tag.GetType() == typeof(string)) ? (string) control.Tag : "";
	} // GibToolTipVorgabe
	
	/// <summary>Bearbeitet ToolTips neu</summary>
	protected virtual void SetzeToolTip(System.Windows.Forms.Control control, object obj, string vorgabe, 
		int ix, int iy) {
		// The base version ignores obj and the coordinates; derived classes may use them.
		string text = vorgabe;
		string alt = navigatorFormTip.GetToolTip(control);
		// Skips re-setting an unchanged text on every mouse move.
		if (alt != text) navigatorFormTip.SetToolTip(control, text); 
	} // SetzeToolTip
	#endregion

	#region Hilfsmethoden für Auswahllisten
	/// <summary>markiert alle Elemente der ListView (sofern noch nicht markiert)</summary>
	protected virtual void MarkiereAlles(System.Windows.Forms.ListView view) {
		if (view != null) {
			view.Focus();
			// Suppresses a redraw for each item while the selection changes.
			view.BeginUpdate();
			foreach (System.Windows.Forms.ListViewItem item in view.Items) 
				if (!item.Selected) item.Selected = true;
			view.EndUpdate();
		}
	} // MarkiereAlles

	/// <summary>kehrt die Markierungen des Dialoges um</summary>
	protected virtual void KehreMarkierungUm(System.Windows.Forms.ListView view) {
		if (view != null) {
			view.Focus();
			view.BeginUpdate();
			foreach (System.Windows.Forms.ListViewItem item in view.Items) {
				bool markiert = item.Selected; 
				item.Selected = !markiert;
			}
			view.EndUpdate();
		}
	} // KehreMarkierungUm
	#endregion

	#region Haken für von abgeleitetrn Klassen aufzurufende Funktionen
	protected virtual void ÖffneInfo(object sender, System.EventArgs e) {
		// virtuelle Methoden bleibt leer
	} // ÖffneInfo

	protected void ListViewLayout(object sender, System.Windows.Forms.LayoutEventArgs e) {
		((ListView) sender).Refresh();
	} // ListViewLayout
  
	protected void PanelLayout(object sender, System.Windows.Forms.LayoutEventArgs e) {
		((Panel) sender).Refresh();
	} // PanelLayout

	protected void DateiverweisLinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e) {
		try {
			// The link text is handed to the shell, so it may open a file, folder or web page;
			// failures only raise a warning.
			if (e.LinkText.Length > 0) System.Diagnostics.Process.Start(e.LinkText);
		}
		catch (Exception ex) {
			Fehlermeldung.Warnung("Beim Öffnen des Verweises auf " + e.LinkText + " ist ein Fehler aufgetreten. " +
				"Die Meldung lautet:\n" + ex.Message);
		}
	}	// DateiverweisLinkClicked 
	#endregion
	#endregion

	#region Komponentenkonstruktor
	[DefaultValue(false)]
	public bool Unterbrechung {
		get { return escapeTaste; }
		set { escapeTaste = value; }
	}	// Unterbrechung

	/// <summary>
	/// KeyPreview lets the form see keys before its controls. Closed, Activated and FormClosing are
	/// wired here, so every derived dialog gets the close and activation handling.
	/// </summary>
	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = 
			new System.ComponentModel.ComponentResourceManager(typeof(NavigatorForm));
		this.navigatorFormTip = new System.Windows.Forms.ToolTip(this.components);
		this.hilfeAnbieter = new System.Windows.Forms.HelpProvider();
		this.SuspendLayout();
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
		this.ClientSize = new System.Drawing.Size(292, 273);
		this.Font = new System.Drawing.Font("Segoe UI", 9F);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "NavigatorForm";
		this.Closed += new System.EventHandler(this.DialogNachbehandlung);
		this.Activated += new EventHandler(this.BeiAktivierung);
		this.FormClosing += new FormClosingEventHandler(this.ExitKnopf);
		this.ResumeLayout(false);
	}	// Constructor
	#endregion
} // NavigatorForm
} // OKSTRAWerkzeug
