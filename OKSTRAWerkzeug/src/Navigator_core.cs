/*
 * Closes the navigator and writes the displayed profile tree to a profile XML file. Schließe and
 * BrichAb share the schliesst flag, so whichever runs first does the shutdown: it offers the save,
 * clears the node caches and leaves schema mode. SpeichereProfil decides from its sender whether
 * to ask the user, then passes a chosen file to ExportiereProfil. ExportiereProfil first fills
 * oaGültigkeit and oaSchemaNodes from all schema nodes, then writes packages, key tables,
 * coordinate reference systems and Fachbedeutungslisten. The Prüfe* methods decide whether a node
 * differs from the model and must be written, and they read those two tables, so they rely on that
 * first pass.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Oklabi_NET;
namespace OKSTRAWerkzeug
{
  public partial class Navigator : ExplorerDialog
  {
    #region Methoden
    /// <summary>
    /// Schließt das Formular des Navigators (Objektart-Navigator oder Profil-Navigator).
    /// </summary>
    ///
    protected override void Schließe(object o, EventArgs a)
    {
      // Both Schließe and BrichAb test and set schliesst, so whichever runs first does the
      // shutdown and the other skips it.
      if (!schliesst)
      {
        schliesst = true;
        // The sender is passed on so SpeichereProfil can tell which menu item started the close
        // and whether to ask before saving.
        if( !bOhneSpeichern ) SpeichereProfil(o, a);
        if (markiertItems != null) markiertItems.Clear();
        navigatorSingleton.schemaMode = false;
        SchließeNavigator(false);
        base.Schließe(o, a);
      }
    }

    /// <summary>
    /// Handler with the FormClosing signature; besides what Schließe does, it also empties the
    /// prüfKnoten, datentypKnoten and schlüsselKnoten collections.
    /// </summary>
    private void BrichAb(object sender, FormClosingEventArgs e)
    {
      if (!schliesst)
      {
        schliesst = true;
        if ( !bOhneSpeichern ) SpeichereProfil(sender, e);
        if (markiertItems != null) markiertItems.Clear();
        if (prüfKnoten != null) prüfKnoten.Clear();
        if (datentypKnoten != null) datentypKnoten.Clear();
        if (schlüsselKnoten != null) schlüsselKnoten.Clear();
        navigatorSingleton.schemaMode = false;
        SchließeNavigator(false);
        base.Schließe(sender, e);
      }
      // This runs even when the shutdown was already done. bProfClose is cleared before
      // Tool.Schließe, so the tool is closed at most once per set flag.
      if ( bProfClose && Tool != null && Tool.IstProfilEditor )
        {
        bProfClose = false;
        Tool.Schließe();
        }
    }

    /// <summary>
    /// Schließt den Navigator, ohne das Profil zu speichern.
    /// </summary>
    ///
    private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // bOhneSpeichern makes Schließe skip the save prompt.
      bOhneSpeichern = true;
      Schließe(sender, e);
      }
    /// <summary>
    /// Bietet zum Speichern eine Datei an
    /// </summary>
    ///
    private void SpeichereProfil(object sender, EventArgs e)
    {
      // TopMost is saved so the finally block can restore it, including after the early return
      // when no profile is found.
      bool bOldTopMost = TopMost;
      try
        {
        NavigatorForm.ZeigeWarteCursor(this, true);
        // TopMost is switched off while the question and file dialogs are shown, and restored in
        // the finally block.
        TopMost = false;
        Profil p = null;
        // FindeProfil returns the profile name and sets p; without a profile nothing is saved.
        string ProfName = FindeProfil(explorerDialogBaum.Nodes, ref p);
        if (p == null)
          {
          return;
          }
        // b is true only for the Speichern menu item, which saves without asking.
        bool b = object.Equals(sender, speichernToolStripMenuItem);
        if ( !b )
          {
          // The Schließen menu item saves only when the profile changed, and then without a
          // question. Any other sender gets a yes/no question whose default answer is No.
          if (!ProfilGeändert && object.Equals(sender, schliessenToolStripMenuItem)) return;
          if (!b && !object.Equals(sender, schliessenToolStripMenuItem))
            {
            string Anfrage = (ProfilGeändert)
              ? "Das angezeigte Profil wurde geändert. Wollen Sie die Änderungen speichern?"
              : "Wollen Sie das Profil speichern?";
            DialogResult dr = OKSTRAWerkzeug.MessageBoxShow(Anfrage, "Bitte bestätigen",
              MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, DialogResult.No);
            if (dr != DialogResult.Yes) return;
            }
          }
        string file = "";
        if (tool != null)
        {
          // A cancelled file dialog gives null, which becomes an empty name, and ExportiereProfil
          // then returns without writing.
          file = tool.WähleDateiAus("(Profildatei)", "Profil-Dateien (*.xml)|*.xml", "", true);
          if (file == null) file = "";
        }
        ZeigeStatustext("Speichere Profil...");
        ExportiereProfil(file, explorerDialogBaum.Nodes);
        }
      finally
        {
        TopMost = bOldTopMost;
        NavigatorForm.ZeigeWarteCursor(this, false);
        ZeigeStatustext("");
        ZeigeStatustext2("");
        // Clears the wait cursor, both status texts and the progress bar, whether the save ran,
        // was declined or was cancelled.
        FortschrittReset(true);
        }
      }

    /// <summary>
    /// Die Profil-XML wird mit diesem Export identisch geschrieben, wenn am TreeNode ein Profil existiert.
    /// </summary>
    ///
    void ExportiereProfil(string file, TreeNodeCollection nodes)
    {
      // Returns silently on an empty tree or a blank file name; the overwrite question can still
      // abort after this.
      if (nodes == null || nodes.Count == 0) return;
      if (file == null || file.Trim().Length == 0) return;
      if (File.Exists(file) &&
           OKSTRAWerkzeug.MessageBoxShow("Wollen Sie die Datei überschreiben?", "Datei existiert", MessageBoxButtons.YesNo,
           MessageBoxIcon.Question, DialogResult.No) == DialogResult.No) return;
      Profil p = null;
      string ProfName = FindeProfil(nodes, ref p);
      if (p == null)
      {
        OKSTRAWerkzeug.MessageBoxShow("Es wurde kein Profil gefunden, der Export wird abgebrochen.", "Kein Profil gefunden",
            MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
        return;
      }
      string ind = "  ";
      string indent = ind;
      // The file is written in the system default encoding, and the XML declaration below names
      // that same encoding through WebName.
      StreamWriter sw = new StreamWriter(file, false, Encoding.Default);
      // profVers is used in both the namespace and the schema location of the root element.
      string profVers = "1.3";
      sw.WriteLine("<?xml version=\"1.0\" encoding=\"" + Encoding.Default.WebName + "\"?>");
      CultureInfo ci = new CultureInfo("de-DE");
      // The header comment puts the current date in German format and the tool title from the
      // settings.
      sw.WriteLine("<!-- Gespeichert am " + DateTime.Now.ToString("dd.MM.yyyy", ci) + ", OKSTRA-Profileditor " +
        Umgebung.GibEinstellung<string>(eEinstellung.Titel2) + ", (c) 2016-" + DateTime.Now.Year.ToString() + " Musterbehörde Verkehrsdaten -->");
      sw.WriteLine("<profile xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"");
      sw.WriteLine(indent + "xsi:schemaLocation=\"" +
        "http://www.okstra.de/profile/" + profVers + " http://www.okstra.de/schema/profile/" + profVers + "/profil.xsd\"");
      sw.WriteLine(indent + "xmlns=\"http://www.okstra.de/profile/" + profVers + "\">");
      Oklabi_NET.Version v = p.GibVersion();
      Fachmodell fm = v.GibFachdatenmodell();
      // ProfName and the model texts are written without XML escaping.
      sw.WriteLine(indent + "<profil name=\"" + ProfName + "\" modellversion=\"" + v.GibText() +
        "\" modell=\"" + fm.GibName() + "\">");
      // The model and version objects are released with Vernichte as soon as their texts have been
      // read.
      fm.Vernichte();
      // bUmlModelliert is a field so PrüfeSchema can read it during the second pass.
      bUmlModelliert = v.GibModellierung() == eModellierung.Uml;
      v.Vernichte();
      List<TreeNode> paketnodes = FindeSchemata(nodes);
      oaGültigkeit = new Hashtable();
      // hier werden die Schemata verwaltet, also die "echten", damit später entschieden werden kann,
      // ob das Prüf-Objekt eine Warnung auslösen soll (Prüfung auf Mutterklasse!!):
      oaSchemaNodes = new Hashtable();

      Oklabi_NET.Version oklaVersion = null;
      // First pass: records for each object type whether it is selected (Wert 1), and remembers
      // its node by name for PrüfeEigenschaft.
      foreach (TreeNode n in paketnodes)
      {
        ErstelleNächsteEbene(1, n);
        foreach (TreeNode child in n.Nodes)
        {
          ErstelleNächsteEbene(1, child);
          object o = child.Tag;
          ProfilEintrag prof = null;
          if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
          {
            prof = o as ProfilEintrag;
            o = prof.Eintrag;
          }
          if (NavigatorObjekt.PrüfeTyp(o, typeof(Objektart)))
          {
            // Objektarten: 
            Objektart oa = o as Objektart;
            // Wert holds a boxed value, so object.Equals compares by value: a boxed 1 counts as
            // selected.
            bool bGültig = object.Equals(prof.Wert, 1);
            string OaName = oa.GibName();
            // This assignment always overwrites, so a type's own entry replaces a value set
            // earlier through a subclass.
            oaGültigkeit[OaName] = bGültig;
            oaSchemaNodes[OaName] = child;
            if (bGültig)
            {
              ArrayList sups = new ArrayList();
              // GibSuperklassen collects superclass names into sups; the type's own name can be
              // among them and is skipped below.
              GibSuperklassen(oa, ref sups);
              // The version of the first selected type is reused for all superclass lookups and
              // released after the loop.
              if (oklaVersion == null) oklaVersion = oa.GibVersion();
              foreach (string sup in sups)
              {
                if (sup != OaName)
                {
                  Objektart osup = Objektart.Gib(sup, oklaVersion);
                  // Only non-instantiable superclasses are marked. For example, if selected type A
                  // has abstract superclass B, B counts as valid, so an association to B is
                  // treated as in use.
                  if (!osup.IstInstanzierbar())
                  {
                    if (!oaGültigkeit.ContainsKey(sup)) // es kamen ggf. vorher auch aus anderen Schemas im Nav gültig geschaltene Objektarten
                      oaGültigkeit[sup] = true;         // herein
                    }
                  }
                }
              }
            }
          }
        }
      if (oklaVersion != null) oklaVersion.Vernichte();
      oklaVersion = null;
      // One progress step per schema node in the second pass.
      Fortschrittmaximum = paketnodes.Count;
      FortschrittReset(true);
      ZeigeStatustext("Speichere Profil (Objektarten)...");
      // Die Schlüsseltabellen können ganz am Schluss geschrieben werden, da sie von der Reihenfolge her
      // unabhängig sind und von keinem anderen Element verwendet werden.
      keyTableList = new List<TreeNode>();
      foreach (TreeNode n in paketnodes)
      {
        Fortschritt(1);
        ErstelleNächsteEbene(1, n);
        // A paket element is written only when PrüfeSchema finds at least one type that counts.
        if (PrüfeSchema(n))
        {
          string paketName = n.Text.Replace("Schema ", "");
          // bKeins opens the objektarten element lazily. A paket with no type passing
          // PrüfeObjektart gets an empty paket element without objektarten.
          bool bKeins = true;
          sw.WriteLine(indent + "<paket name=\"" + paketName + "\">");
          foreach (TreeNode child in n.Nodes)
          {
            ErstelleNächsteEbene(1, child);
            object o = child.Tag;
            ProfilEintrag prof = null;
            if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
            {
              prof = o as ProfilEintrag;
              o = prof.Eintrag;
            }
            if (NavigatorObjekt.PrüfeTyp(o, typeof(Objektart)))
            {
              ZeigeStatustext2(n.Text + " : " + child.Text);
              Objektart oa = o as Objektart;
              // Key tables are collected whether or not PrüfeObjektart passes, so they also get
              // their own tabelle element in the third pass.
              if (oa.IstSchluesseltabelle()) keyTableList.Add(child);
              // Prüfe die Objektart hinsichtlich Kardinalitäten und zugehöriger Fachobjekte etc. ...
              if (PrüfeObjektart(child, prof, oa))
              {
                if (bKeins)
                {
                  bKeins = false;
                  sw.WriteLine(indent + ind + "<objektarten auswahl=\"alle\">");
                }
                // The element is indented two levels below paket. bTableNode is false, so an
                // unselected type becomes a single weg entry.
                SchreibeObjektart(sw, indent + ind + ind, ind, child, prof, oa, false, true);
              }
            }
          }
          if (!bKeins) sw.WriteLine(indent + ind + "</objektarten>");
          sw.WriteLine(indent + "</paket>");
        }
      }
      // Third pass: one progress step per key table collected above.
      Fortschrittmaximum = keyTableList.Count;
      FortschrittReset(true);
      ZeigeStatustext("Speichere Profil (Schlüsseltabellen)...");
      foreach (TreeNode n in keyTableList)
      {
        Fortschritt(1);
        ErstelleNächsteEbene(1, n);
        object o = n.Tag;
        ProfilEintrag prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(Objektart)))
        {
          Objektart oa = o as Objektart;
          bool bErweit = oa.IstErweiterbar();
          // prüfe die Werte-Tabelle hinsichtlich gültiger Fachobjekte, die in das Profil kommen sollen ...
          if (PrüfeTabelle(n, bErweit))
          {
            // Extensible tables are written whenever PrüfeTabelle passes; other tables only when
            // they are also selected.
            if (bErweit || object.Equals(prof.Wert, 1))
            {
              sw.WriteLine(indent + "<tabelle name=\"" + oa.GibName() + "\">");
              // bTableNode is true, so an unselected table still gets its werte list instead of a
              // weg entry.
              SchreibeObjektart(sw, indent + ind, ind, n, prof, oa, true, true);
              sw.WriteLine(indent + "</tabelle>");
            }
          }
        }
      }
      // 
      // Koordinatenbezugssysteme und Fachbedeutungslisten
      // 
      paketnodes = FindeKoordRefSys(nodes);
      foreach (TreeNode n in paketnodes)
      {
        ErstelleNächsteEbene(1, n);
        object o = n.Tag;
        ProfilEintrag prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ArrayList)))
        {
          foreach (eKoordRefSys k in o as ArrayList)
          {
            string kdref = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)k);
            sw.WriteLine(indent + "<koordrefsys name=\"" + kdref + "\"/>");
          }
        }
      }
      // Each node carries an ArrayList of FblVersion entries, written by their version text.
      paketnodes = FindeFachbedeutungen(nodes);
      foreach (TreeNode n in paketnodes)
      {
        ErstelleNächsteEbene(1, n);
        object o = n.Tag;
        ProfilEintrag prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ArrayList)))
        {
          foreach (FblVersion v1 in o as ArrayList)
          {
            sw.WriteLine(indent + "<fbliste name=\"" + v1.GibText() + "\"/>");
          }
        }
      }
      sw.WriteLine(indent + "</profil>");
      sw.WriteLine("</profile>");
      sw.Close();
      // Schemata-Exclusions:
      oaGültigkeit.Clear();
      // The lookup tables exist only for one export and are rebuilt by the next one.
      oaGültigkeit = null;
      oaSchemaNodes.Clear();
      oaSchemaNodes = null;
      keyTableList.Clear();
      keyTableList = null;
      // Resetting ProfilGeändert means a following close through Schließen does not save again.
      ProfilGeändert = false;
      }

    /// <summary>
    /// Exportiert den Knoten in das Profil.
    /// </summary>
    ///
    /// <param name="bFull">Wird an das Schreiben der Fachobjekte weitergegeben.</param>
    ///
    void SchreibeObjektart(StreamWriter sw, string ind, string indent, TreeNode oaNode, ProfilEintrag entry, Objektart oa, bool bTableNode, bool bFull)
    {
      // Key tables get a werte list of Fachobjekte. Other types get an objektart element with the
      // Eigenschaften that differ from the model.
      bool bSchlTab = oa.IstSchluesseltabelle();
      bool bImSchemaNichtkompatibel = ! object.Equals(entry.Wert, 1);
      // An unselected type outside a table node is written as one self-closing element with
      // weg="1".
      if (bImSchemaNichtkompatibel)
      {
        // Kennk!, TKlasse ...
        if (!bTableNode)
        {
          // die Fachobjekte der Schlüsseltabellen werden nicht im Knoten der Schlüsseltabelle 
          // als Wert 1 geschrieben!
          string obj = ind + "<objektart name=\"" + oa.GibName() + "\" weg=\"1\"";
          // min is written only when positive, and max only when it is non-negative and not
          // int.MaxValue. For example, KardMin 1 with KardMax int.MaxValue gives min="1" and no
          // max.
          if (entry.KardMin > 0) obj = obj + " min=\"" + entry.KardMin.ToString() + "\"";
          if (entry.KardMax >= 0 && entry.KardMax != int.MaxValue) obj = obj + " max=\"" + entry.KardMax.ToString() + "\"";
          sw.WriteLine(obj + "/>");
          return;
        }
      }
      // Here min is written for any non-zero value, including negative ones, unlike the weg entry
      // above.
      if (!bSchlTab)
      {
        string obj = ind + "<objektart name=\"" + oa.GibName() + "\"";
        if (entry.KardMin != 0) obj = obj + " min=\"" + entry.KardMin.ToString() + "\"";
        if (entry.KardMax >= 0 && entry.KardMax != int.MaxValue) obj = obj + " max=\"" + entry.KardMax.ToString() + "\"";
        sw.WriteLine(obj + ">");
        foreach (TreeNode child in oaNode.Nodes)
        {
          ErstelleNächsteEbene(1, child);
          object o = child.Tag;
          ProfilEintrag prof = null;
          if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
          {
            prof = o as ProfilEintrag;
            o = prof.Eintrag;
          }
          if (NavigatorObjekt.PrüfeTyp(o, typeof(Eigenschaft)))
          {
            // Each Eigenschaft is indented one step deeper and written only when PrüfeEigenschaft
            // reports a difference.
            if (PrüfeEigenschaft(child)) SchreibeEigenschaft(sw, ind + indent, indent, child, prof, o as Eigenschaft);
          }
        }
        sw.WriteLine(ind + "</objektart>");
      }
      else
      {
        // This branch sees an unselected key table only when bTableNode is true, because the other
        // case returned above.
        bool bErweit = oa.IstErweiterbar();
        if (!bErweit & bImSchemaNichtkompatibel)
        {
          // Sonderfall von Fachobjekten von Schlüsseltabellen: deren Nichtexportieren ist normal.
        }
        else if (PrüfeTabelle(oaNode, bErweit))
        {
          // Werte-Tabelle
          string obj = "<werte auswahl=\"" + (bErweit ? "alle" : "einige") + "\">";
          sw.WriteLine(ind + obj);
          // Kenn-t und Werte-t haben keine Eigenschaften. Zu prüfen sind die Fachobjekte:
          foreach (TreeNode child in oaNode.Nodes)
          {
            ErstelleNächsteEbene(1, child);
            object o = child.Tag;
            ProfilEintrag prof = null;
            if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
            {
              prof = o as ProfilEintrag;
              o = prof.Eintrag;
            }
            if (NavigatorObjekt.PrüfeTyp(o, typeof(Fachobjekt)))
            {
              // The table's flags and bFull are passed on so SchreibeFachobjekt can decide how
              // each value is written.
              SchreibeFachobjekt(sw, ind + indent, indent, child, prof, o as Fachobjekt, bErweit, bImSchemaNichtkompatibel, bFull);
            }
          }
          sw.WriteLine(ind + "</werte>");
        }
      }
    }

    /// <summary>
    /// prüft ein komplettes Paket-Schema
    /// </summary>
    ///
    bool PrüfeSchema(TreeNode schNode)
    {
      // Returns true at the first selected object type. In UML models an unselected conceptual
      // type or key table also counts. An empty schema gives false.
      foreach (TreeNode child in schNode.Nodes)
      {
        ErstelleNächsteEbene(1, child);
        object o = child.Tag;
        ProfilEintrag prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(Objektart)))
        {
          if (object.Equals(prof.Wert, 1)){
            // Objektart muss immer drin sein!
            return true;
            }
          else if ( bUmlModelliert)
            {
            // in UML-Version wird bei konzeptionellen Objektarten auch im geöffneten
            // Schema die Selektion geprüft, um zu zeigen ob eine da ist:
            Objektart oa = o as Objektart;
            if ( oa.IstKonzeptionell() || oa.IstSchluesseltabelle() ) return true;
            }
          }
      }
      return false;
    }

    /// <summary>
    /// prüft ein komplettes Paket-Schema mit oberer Tabelle und unteren Fachobjekten
    /// </summary>
    ///
    bool PrüfeFachobjekte(TreeNode oaNode, bool bErweit)
    {
      // For an extensible table the first Fachobjekt child gives true. Otherwise a Fachobjekt
      // counts only when it is deselected. With no Fachobjekt children the result is false.
      ErstelleNächsteEbene(1, oaNode);
      foreach (TreeNode child in oaNode.Nodes)
      {
        ErstelleNächsteEbene(1, child);
        object o = child.Tag;
        ProfilEintrag prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(Fachobjekt)))
        {
          if (bErweit || !object.Equals(prof.Wert, 1))
          {
            return true;
            }
          }
      }
      return false;
    }

    /// <summary>
    /// prüft eine Fachobjekt-Tabelle
    /// </summary>
    ///
    bool PrüfeTabelle(TreeNode oaNode, bool bErweit)
    {
      // Both paths call PrüfeFachobjekte with the same arguments, so the result always equals
      // PrüfeFachobjekte(oaNode, bErweit).
      if (bErweit)
      {
        if (NavigatorObjekt.PrüfeTyp(oaNode.Tag, typeof(ProfilEintrag)))
        {
          if (!(oaNode.Tag as ProfilEintrag).Wert.Equals(1))
          {
            return PrüfeFachobjekte(oaNode, bErweit);
          }
        }
      }
      return PrüfeFachobjekte(oaNode, bErweit);
    }

    /// <summary>
    /// prüft eine komplette Objektart inkl. aller Eigenschaften und Kindsrekursionen
    /// </summary>
    ///
    bool PrüfeObjektart(TreeNode oaNode, ProfilEintrag oEntry, Objektart oa)
    {
      // The result comes from the node itself: unselected or with a restricted cardinality gives
      // true. Otherwise it comes from the first Eigenschaft child that PrüfeEigenschaft flags.
      ErstelleNächsteEbene(1, oaNode);
      // Knotenmarkierung oder KardMin > 0??
      object o = oaNode.Tag;
      ProfilEintrag prof = null;
      if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
      {
        prof = o as ProfilEintrag;
        o = prof.Eintrag;
      }
      if (NavigatorObjekt.PrüfeTyp(o, typeof(Objektart)))
      {
        if (!object.Equals(prof.Wert, 1)) return true;
        // A cardinality counts as restricted when min is not 0, or max is non-negative and not
        // int.MaxValue.
        if (prof.KardMin != 0 || (prof.KardMax >= 0 && prof.KardMax != int.MaxValue)) return true;
      }
      // die Eigenschaften der Objektart:
      foreach (TreeNode child in oaNode.Nodes)
      {
        ErstelleNächsteEbene(1, child);
        o = child.Tag;
        prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(Eigenschaft)))
        {
          if (PrüfeEigenschaft(child)) return true;
        }
      }
      return false;
    }

    /// <summary>
    /// prüft eine Eigenschaft, bei Kindern muss der Aufruf in den PrüfeObjektart-Call transformiert werden!!!
    /// </summary>
    ///
    bool PrüfeEigenschaft(TreeNode eigNode)
    {
      // Returns true when the Eigenschaft or one of its child targets differs from the model. This
      // uses oaGültigkeit and oaSchemaNodes from ExportiereProfil's first pass.
      ErstelleNächsteEbene(1, eigNode);
      object o = eigNode.Tag;
      ProfilEintrag prof = null;
      if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
      {
        prof = o as ProfilEintrag;
        o = prof.Eintrag;
      }
      if (NavigatorObjekt.PrüfeTyp(o, typeof(Eigenschaft)))
      {
        Eigenschaft e = o as Eigenschaft;
        if (e.GibTyp() == eTyp.TObjekt)
        {
          // An excluded association still counts if its target type is valid elsewhere in the
          // profile, or if the reference type is NurKennungen or NurInstanzen.
          if (!object.Equals(prof.Wert, 1))
          {
            // das Objekt wird als Exkludiert markiert, ist aber in Verwendung: TPunkttyp? TKnoten?
            string cn = e.GibAssoziation().GibName();
            if (oaGültigkeit.ContainsKey(cn) && (bool)oaGültigkeit[cn]) return true;
            if (prof.Fachid.Equals(Verweistyp.NurKennungen) || prof.Fachid.Equals(Verweistyp.NurInstanzen)) return true;
          }
        }
        // Pflichtzahlen:
        ArrayList ag = e.GibKardinalitaet();
        int min = (int)ag[0];
        int max = (int)ag[1];
        if (prof.KardMin != min || prof.KardMax != max) return true;
        // Wertbegrenzungen
        eTyp t = e.GibTyp();
        switch (t)
        {
          case eTyp.TIntegerzahl:
          case eTyp.TReelleZahl:
          case eTyp.TFolgeObjekt:
          case eTyp.TDatenart:
            {
              ArrayList al = e.GibObergrenze();
              // The bounds are compared element by element, and only when both the profile and the
              // model have a bound.
              if (prof.Maximum != null && al != null && (!object.Equals(prof.Maximum[0], al[0]) || !object.Equals(prof.Maximum[1], al[1]))) return true;
              al = e.GibUntergrenze();
              if (prof.Minimum != null && al != null && (!object.Equals(prof.Minimum[0], al[0]) || !object.Equals(prof.Minimum[1], al[1]))) return true;
              if (t == eTyp.TFolgeObjekt || t == eTyp.TDatenart)
              {
                // A profile maximum of int.MaxValue is compared as 0, so int.MaxValue against a
                // model length of 0 counts as equal.
                if ((prof.MaxLaenge == int.MaxValue ? 0 : prof.MaxLaenge) != e.GibLaenge()) return true;
                if (prof.MinLaenge != e.GibLaengeMin()) return true;
              }
            }
            break;
          case eTyp.TText:
            // As above, a profile maximum of int.MaxValue with model length 0 is no difference.
            // The minimum length and the pattern are compared directly.
            int len = e.GibLaenge();
            bool b1 = prof.MaxLaenge != len;
            if (b1 && prof.MaxLaenge == int.MaxValue && len == 0) b1 = false;
            if (prof.MinLaenge != e.GibLaengeMin() || b1 || prof.Muster != e.GibMuster()) return true;
            break;
          default:
            break;
        }
      }
      // prüfe Objektarten, und Zielobjekte im Namensbereich, also ohne Exclusion:
      foreach (TreeNode child in eigNode.Nodes)
      {
        ErstelleNächsteEbene(1, child);
        o = child.Tag;
        prof = null;
        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
        {
          prof = o as ProfilEintrag;
          o = prof.Eintrag;
        }
        if (NavigatorObjekt.PrüfeTyp(o, typeof(Objektart)))
        {
          Objektart oa = o as Objektart;
          if (!object.Equals(prof.Wert, 1))
          {
            // das Objekt wird als Exkludiert markiert, ist aber in Verwendung: TPunkttyp? TKnoten?
            string cn = oa.GibName();
            // A deselected target still counts when the type is valid elsewhere in the profile.
            if (oaGültigkeit.ContainsKey(cn) && (bool)oaGültigkeit[cn]) return true;
          }
          else if (oa.IstKonzeptionell())
          {
            // In UML-Version wird bei Zielobjektarten im Namensbereich auch im geöffneten Schema die
            // Selektion geprüft, um zu zeigen ob eine da ist:
            // Da die Konzeptionellen Objektarten, deren Eigenschaften die Nutzer exkludieren wollen, im
            // Navigator auf der obersten Ebene als BZiele erscheinen, hier also ggf. nach oben zählen und
            // im OID-Vergleich diese Knoten finden und entsprechend nicht prüfen:
            TreeNode hierarchNode = eigNode;
            bool bHierarchKnoten = false;
            int oid = oa.GibOID();
            // Walks up the ancestors and compares OIDs. A type already on the path above is not
            // checked again, so the descent through PrüfeObjektart and PrüfeEigenschaft does not
            // repeat it below itself.
            while (hierarchNode.Parent != null)
            {
              hierarchNode = hierarchNode.Parent;
              object k = hierarchNode.Tag;
              ProfilEintrag entr = null;
              if (NavigatorObjekt.PrüfeTyp(k, typeof(ProfilEintrag)))
              {
                entr = k as ProfilEintrag;
                k = entr.Eintrag;
              }
              if (NavigatorObjekt.PrüfeTyp(k, typeof(Objektart)))
              {
                if ((k as Objektart).GibOID() == oid)
                {
                  bHierarchKnoten = true;
                  break;
                }
              }
            }
            if (!bHierarchKnoten)
            {
              // diese konzeptionelle Objektart erscheint nicht in der Hierarchie des
              // ObjektartBaums, daher prüfen
              if (PrüfeObjektart(child, prof, oa)) return true;
            }
          }
        }
        else if (NavigatorObjekt.PrüfeTyp(o, typeof(Fachobjekt)))
        {
          // The Fachobjekt is looked up under its type's schema node by display text. If that node
          // is missing or has no matching text, the child adds nothing.
          TreeNode oaNode = (oaSchemaNodes[(o as Fachobjekt).GibObjektartname()] as TreeNode);
          if (oaNode != null)
          {
            foreach (TreeNode fo in oaNode.Nodes)
            {
              if (fo.Text == child.Text)
              {
                ProfilEintrag objprof = fo.Tag as ProfilEintrag;
                // A difference counts only when the schema node is selected here and this entry is
                // not. For example, schema Wert 1 with local Wert 0 gives true, but schema 0 with
                // local 1 does not.
                if (!object.Equals(objprof.Wert, prof.Wert))
                {
                  // Fachobjektspezifische Prüfung: alle in Frage kommenden FachObjekte auf Gültigkeit prüfen:
                  if (object.Equals(objprof.Wert, 1)) return true;
                }
                break;
              }
            }
          }
        }
      }
      return false;
    }
    #endregion
  }
}
