/*
 * Keeps a static table of dialogs so that their TopMost state can be switched all at once. Each
 * NavigatorFormTopMost adds itself in its constructor and removes itself in Dispose, and other
 * NavigatorForm dialogs can be added with Registriere. NachOben and NachUnten both go through
 * SchalteUm, which also drops disposed dialogs from the table.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{
public class NavigatorFormTopMost : NavigatorForm
{
  /// <summary>
  /// Key and value are the same dialog, so the table works as a set. It stays null until the first
  /// Registriere, and until then Entferne and SchalteUm do nothing.
  /// </summary>
  private static Hashtable dialogTabelle;

  private System.ComponentModel.IContainer components = null;

  #region grundlegende Dialogaktionen
  public NavigatorFormTopMost() {
		InitializeComponent();
    Registriere(this);
	} // Konstruktor

  public static void Registriere(NavigatorForm dialog) {
    if (dialogTabelle == null) {
      dialogTabelle = new Hashtable();
    }
    lock (dialogTabelle.SyncRoot) {
      // The Contains check keeps a single entry when the same dialog is registered twice.
      if (!dialogTabelle.Contains(dialog)) dialogTabelle[dialog] = dialog;
    }
  } // Registriere

  public static void Entferne(NavigatorForm dialog) {
    if (dialogTabelle != null) {
      lock (dialogTabelle.SyncRoot) {
        if (dialogTabelle.Contains(dialog)) dialogTabelle.Remove(dialog);
      }
    }
  } // Entferne

  public static void NachUnten() {
    SchalteUm(false);
  }
  public static void NachOben() {
    SchalteUm(true);
  }

  protected override void Dispose( bool disposing ) {
    // Removed before base disposal so that later switches no longer touch this dialog.
    Entferne(this);
		if( disposing ) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	} // Dispose
  #endregion

  #region Komponentenkonstructor
	private void InitializeComponent() {
		this.SuspendLayout();
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
		this.ClientSize = new System.Drawing.Size(292, 273);
    this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.Name = "NavigatorFormTopMost";
		this.ResumeLayout(false);
	} // Constructor
  #endregion

  #region für alle Dialoge relevante Methoden
  /// <summary>
  /// True raises every visible registered dialog, false lowers it, and hidden dialogs keep their
  /// state. Disposed dialogs are collected and removed only after the loop, because the Hashtable
  /// cannot change while it is being enumerated.
  /// </summary>
  private static void SchalteUm(bool wert) {
    if (dialogTabelle != null) {
      lock (dialogTabelle.SyncRoot) {
        ArrayList testListe = null;
        IDictionaryEnumerator enumerator = dialogTabelle.GetEnumerator();
        while (enumerator.MoveNext()) {
          NavigatorForm form = (NavigatorForm) enumerator.Value;
          if (!form.IsDisposed) {
            if (form.Visible) form.TopMost = wert;
          }
          else {
            if (testListe == null) testListe = new ArrayList();
            testListe.Add(form);
          }
        }
        if (testListe != null) {
          foreach (object x in testListe) {
            dialogTabelle.Remove(x);
          }
        }
      }
    }
  } // SchalteUm
  #endregion
} // NavigatorFormTopMost
} // OKSTRAWerkzeug
