/*
 * Gathers static helpers that log a message to Protokoll at a matching severity and then pass it
 * to GibAus to show it in a message box with a fixed title and icon. Abbruch is the exception: it
 * logs and throws a NavigatorException instead of showing anything. When a MeldungProtokoll has
 * been installed through ProtokolliereMeldungen, GibAus also appends each message to it, and its
 * Benutzeraktion decides whether the box still appears, which allows runs without dialogs. The
 * private constructor leaves the class usable only through its static members.
 */
using System;
using System.Collections;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Praesentiere Fehurmeldungen auf verhaeltnismaessig gleicher Basis.
	/// Lasse Fehurmeldungen unterdruecken indem ein 
	/// Fehlermeldungsprotokoll eingerichtet wird. (Batchverarbeitung?)
	/// </summary>
	public class Fehlermeldung : NavigatorObjekt
	{
    private static MeldungProtokoll protokoll= null;
    public static MeldungProtokoll GibProtokoll
    {
      get
      {
        return protokoll;
      }
    }
    public static void Abbruch(string meldung)
    {
      Protokoll.Schreibe(meldung, Protokoll.Ebene.KritischerFehler);
      throw new NavigatorException(meldung);
    }
    public static void Implementierung(string meldung)
    {
      Protokoll.Schreibe(meldung, Protokoll.Ebene.Fehler);
      GibAus(meldung, "Implementierungsfehler",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation);
    }
    public static void KritischerFehler(string meldung)
    {
      Protokoll.Schreibe(meldung, Protokoll.Ebene.KritischerFehler);
      GibAus(meldung, "Kritischer Fehler",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Hand);
    }
    public static void KritischerFehler(string meldung, string titel)
    {
      Protokoll.Schreibe(meldung, Protokoll.Ebene.KritischerFehler);
      GibAus(meldung, titel,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Hand);
    }
		public static void Fehler(string meldung)
		{
			Protokoll.Schreibe(meldung, Protokoll.Ebene.Fehler);
			GibAus(meldung, "Fehler",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Question);
		}
		/// <summary>
		/// Joins the entries with line breaks and drops the leading one: ["a", "b"] gives "a\nb",
		/// an empty list gives "". A null list or a non-string entry fails inside the loop and is
		/// replaced by a fixed error text.
		/// </summary>
		public static void Fehler(ArrayList liste)
		{
			string meldung= "";
			try
			{
				foreach(string a in liste)
				{
					meldung= meldung+ "\n" + a;
				}
			}
			catch
			{
				meldung= "Achtung, Systemfehler! Fehler in Meldungsliste!";
			}
      if(meldung.StartsWith("\n"))
        meldung= meldung.Substring(1);
			Protokoll.Schreibe(meldung, Protokoll.Ebene.Fehler);
			GibAus(meldung, "Fehler",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Question);
		}
		public static void Warnung(string meldung)
		{
			Protokoll.Schreibe(meldung, Protokoll.Ebene.Info);
			GibAus(meldung, "Warnung",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation);
		}
		public static void Eingabe(string meldung)
		{
			Protokoll.Schreibe(meldung, Protokoll.Ebene.Info);
			GibAus(meldung, "Ungültige Eingabe",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation);
		}
  	public static void Information(string meldung)
		{
			Protokoll.Schreibe(meldung, Protokoll.Ebene.Info);
			GibAus(meldung, "Information",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Asterisk);
		}
    /// <summary>
    /// Returns the previously installed log so the caller can restore it afterwards; passing null
    /// stops collecting, and every message box is shown again.
    /// </summary>
    public static MeldungProtokoll ProtokolliereMeldungen(MeldungProtokoll prot)
    {
      MeldungProtokoll alt= protokoll;
      protokoll= prot;
      return alt;
    }
    /// <summary>
    /// Messages are collected in the installed log as "Titel:  Meldung". Without a log the box is
    /// always shown; the calls on NavigatorFormTopMost bracket the message box.
    /// </summary>
    private static void GibAus(string meldung, string titel,
            System.Windows.Forms.MessageBoxButtons knöpfe,
            System.Windows.Forms.MessageBoxIcon icon)
    {
      bool frage= true;
      if(protokoll!=null)
      {
        protokoll.FügeHinzu(titel + ":  " + meldung);
        frage= protokoll.Benutzeraktion;          
      }
      if(frage)
      {
        NavigatorFormTopMost.NachUnten();
        OKSTRAWerkzeug.MessageBoxShow
                   (meldung, titel, knöpfe, icon,
                    System.Windows.Forms.DialogResult.No);
        NavigatorFormTopMost.NachOben();
      }
    }
    private Fehlermeldung() {}
  }
}
