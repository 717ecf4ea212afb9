/*
 * Holds the Navigator's menu and context-menu handlers. The two popup handlers fill the "new line"
 * and "new relation" submenus from configured object types and from the marked objects in
 * markiertItems. The area click handler switches two settings on for the duration of
 * ErzeugeFläche, which builds an area object with fixed sample geometry through the point,
 * straight-element and arc helpers. The unload handler walks the marked objects with Traversiere,
 * moves what it reaches into a temporary Datenbestand, unloads that through the tool, then moves
 * every remaining object back into its source and destroys the temporary set. The remaining
 * handlers flip view options on the tool, manage the block size text box, and rebuild the file
 * menu for profiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Schema;
using Oklabi_NET;
using Oklabi_NET_Forms;

namespace OKSTRAWerkzeug
{
  public partial class Navigator : ExplorerDialog
  {
    /// <summary>
    /// Puts one entry per line object type into kontextMenuNeuLinie, with the type name in Tag for
    /// NeueLinie. Major versions below 2 offer every subtype of Linienobjekt_Modell. Later versions
    /// offer only allgemeines_Linienobjekt, and only if it is configured.
    /// </summary>
    private void neueLiniePopup(object sender, EventArgs e)
    {
      try
      {
        // Returning here happens before the Clear below, so a missing version or a non-OKSTRA
        // model leaves the previous entries in place.
        if (version == null || version.GibFachdatenmodell().GibName() != "OKSTRA") return;
        // The list is keyed by the lower-cased name, so entries come out in case-insensitive
        // alphabetical order.
        System.Collections.SortedList oArten = new System.Collections.SortedList();
        if (version.GibHauptversion() < 2) GibAlleUnterobjektarten("Linienobjekt_Modell", version, false, ref oArten);
        else
        {
          Objektart oArt = Objektart.Gib("allgemeines_Linienobjekt", version);
          if (oArt != null && oArt.IstKonfiguriert())
            oArten.Add(oArt.GibName().ToLower(), oArt);
        }

        System.Collections.ArrayList menu = new System.Collections.ArrayList(oArten.Count);
        System.Collections.IDictionaryEnumerator dicEnum = oArten.GetEnumerator();
        while (dicEnum.MoveNext())
        {
          Objektart oArt = (Objektart) dicEnum.Value;
          ToolStripMenuItem item = new ToolStripMenuItem(oArt.GibName());
          item.Click += NeueLinie;
          item.Tag = oArt.GibName();
          menu.Add(item);
        }
        // Clearing first stops entries from piling up each time the menu opens; if no type
        // qualifies, the submenu stays empty.
        kontextMenuNeuLinie.DropDownItems.Clear();
        if (menu.Count > 0)
        {
          ToolStripMenuItem[] m = (ToolStripMenuItem[])menu.ToArray(typeof(ToolStripMenuItem));
          kontextMenuNeuLinie.DropDownItems.AddRange(m);
        }
      }
      catch (Exception ex)
      {
        // An Ausnahme contributes its own message text; any other exception contributes its
        // Message.
        string msg = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
        Fehlermeldung.Warnung("Fehler bei Anzeige des Kontextmenüs für eine neue Linie:\n" + msg);
      }
    }

    /// <summary>
    /// The sender's Tag must be an object[] whose element 2 is the source Objektart. Candidate
    /// target types are the source itself when it is instantiable, plus all its subtypes. Items
    /// under "Markierte Objekte..." carry a Fachobjekt in Tag, while type items carry a name
    /// string, so NeueRelation receives either kind.
    /// </summary>
    private void neueRelationPopup(object sender, EventArgs e)
    {
      if (version == null) return;
      if (!(sender is ToolStripMenuItem)) return;
      try
      {
        // If Tag is not an object[], the cast throws and the catch below turns it into a warning.
        object[] sel = (object[]) (sender as ToolStripMenuItem).Tag;
        if (sel == null) return;
        Objektart srcOArt = (Objektart) sel[2];
        SortedList oArten = new SortedList();
        // A non-instantiable source type contributes only its subtypes, not itself.
        if (srcOArt.IstInstanzierbar()) oArten.Add(srcOArt.GibName().ToLower(), srcOArt);
        GibAlleUnterobjektarten(srcOArt.GibName(), version, false, ref oArten);

        // markiertItems maps each marked Fachobjekt (key) to its entry; its presence decides
        // whether the extra submenu is built.
        bool mitMarkierten = markiertItems != null && markiertItems.Count > 0;
        System.Collections.ArrayList menu = new System.Collections.ArrayList(oArten.Count + (mitMarkierten ? 1 : 0));
        if (mitMarkierten)
        {
          ToolStripMenuItem itemO = new ToolStripMenuItem("Markierte Objekte...");
          System.Collections.IDictionaryEnumerator en = markiertItems.GetEnumerator();
          while (en.MoveNext())
          {
            Fachobjekt dest = (Fachobjekt) en.Key;
            Objektart dOArt = dest.GibObjektart();
            // A marked object is offered if its type equals the source type or is one of the
            // collected candidate types. For example, a marked object whose type is a subtype of
            // the source is listed, while one of an unrelated type is skipped.
            if (srcOArt.CompareTo(dOArt) == 0 || oArten.ContainsKey(dOArt.GibName().ToLower()))
            {
              ToolStripMenuItem item = new ToolStripMenuItem(GibKnotenId(dest));
              item.Click += NeueRelation;
              item.Tag = dest;
              itemO.DropDownItems.Add(item);
            }
          }
          // The "Markierte Objekte..." parent appears only when at least one marked object
          // qualified.
          if (itemO.DropDownItems.Count > 0) menu.Add(itemO);
        }

        System.Collections.IDictionaryEnumerator dicEnum = oArten.GetEnumerator();
        while (dicEnum.MoveNext())
        {
          Objektart dstOArt = (Objektart) dicEnum.Value;
          ToolStripMenuItem item = new ToolStripMenuItem(dstOArt.GibName());
          item.Click += NeueRelation;
          item.Tag = dstOArt.GibName();
          menu.Add(item);
        }
        kontextMenuNeuRelation.DropDownItems.Clear();
        if (menu.Count > 0)
        {
          ToolStripMenuItem[] m = (ToolStripMenuItem[])menu.ToArray(typeof(ToolStripMenuItem));
          kontextMenuNeuRelation.DropDownItems.AddRange(m);
        }
      }
      catch (Exception ex)
      {
        string msg = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
        Fehlermeldung.Warnung("Fehler bei Anzeige des Kontextmenüs für eine neue Relationen:\n" + msg);
      }
    }

    /// <summary>
    /// Creates an allgemeines_Flaechenobjekt in the tool's data set and adds it to the view.
    /// Explicit modelling and the special area model are switched on only for the duration of the
    /// creation.
    /// </summary>
    private void Fläche_Click(object sender, EventArgs e)
    {
      if (tool != null)
      {
        bool configExpl = Umgebung.GibEinstellung<bool>(eEinstellung.configExpliziteModellierung);
        bool configSpecial = Umgebung.GibEinstellung<bool>(eEinstellung.specialFlächenModell);

        try
        {
          // If explicit modelling is already on, neither setting is touched here or restored
          // below. If only the special model is already on, only the explicit setting is switched.
          if (!configExpl)
          {
            if (!configSpecial)
              Umgebung.SetzeEinstellung<bool>(eEinstellung.specialFlächenModell, true);
            Umgebung.SetzeEinstellung<bool>(eEinstellung.configExpliziteModellierung, true);
          }
          Datenbestand db = tool.Bestand;
          if (db != null)
          {
            Fachobjekt obj = ErzeugeFläche("allgemeines_Flaechenobjekt", db);
            if (obj != null)
            {
              FügeObjektHinzu(true, obj);
            }
          }
        }
        finally
        {
          // Because this runs in finally, the saved values (false here) are written back even if
          // creation throws.
          if (!configExpl)
          { // restoring configurations
            Umgebung.SetzeEinstellung<bool>(eEinstellung.configExpliziteModellierung, configExpl);
            if (!configSpecial)
              Umgebung.SetzeEinstellung<bool>(eEinstellung.specialFlächenModell, configSpecial);
          }
        }
      }
    }

    /// <summary>
    /// Builds an object of type name whose area geometry holds two Flaechenelemente. The first is
    /// bounded by a line of five straight elements and two arcs, with Kennung 0 and "einschließende
    /// Linie". The second is bounded by two arcs, with Kennung 1 and "ausschließende Linie".
    /// Returns null for a non-OKSTRA model, an unknown type, or any exception; objects added before
    /// a failure stay in bestand.
    /// </summary>
    public Fachobjekt ErzeugeFläche(string name, Datenbestand bestand)
    {
      Oklabi_NET.Version version = bestand.GibVersion();
      if (version.GibFachdatenmodell().GibName() != "OKSTRA") return null;

      bool hv2 = version.GibHauptversion() >= 2;
      // olv decides whether Kennung is stored as a number or as text. Major 1 with minor 14 gives
      // olv true; major 1 with minor 15 gives false; major 2 or higher always gives false.
      bool olv = !hv2 && version.GibUnterversion() < 15; // S3000 Version 1.5 or less
      Objektart oArt = Objektart.Gib(name, version);
      if (oArt != null)
      {
        try
        {
          Fachobjekt hauptObj = bestand.FuegeHinzu(oArt);
          // Geometrie muss in einem Flaechenelement enthalten sein:
          Fachobjekt flaeche = bestand.FuegeHinzu(Objektart.Gib("Flaechenelement", version));
          // now bind it to the Hauptobjekt (der Fläche)
          AnyType geom = AnyType.Erzeuge(flaeche, false);
          // Each boundary uses the same chain: a Flaechenelement points to a Linie_Flaechenelement
          // via beschrieben_durch_Linien. That object points to a Linienfunktion via
          // bei_Linienfunktion. A Linie points back to it via beschreibt_Linien_auf_Flelem and
          // holds the elements.
          Fachobjekt beschr = bestand.FuegeHinzu(Objektart.Gib("Linie_Flaechenelement", version));
          flaeche.Setze("beschrieben_durch_Linien", AnyType.Erzeuge(beschr));
          Fachobjekt linie = bestand.FuegeHinzu(Objektart.Gib("Linienfunktion", version));
          if (olv)
            linie.Setze("Kennung", AnyType.Erzeuge(0)); // Numeric
          else
            linie.Setze("Kennung", AnyType.Erzeuge("0")); // Alphanumeric
          linie.Setze("Langtext", AnyType.Erzeuge("einschließende Linie"));
          beschr.Setze("bei_Linienfunktion", AnyType.Erzeuge(linie));
          Fachobjekt beschr2 = bestand.FuegeHinzu(Objektart.Gib("Linie", version));
          beschr2.Setze("beschreibt_Linien_auf_Flelem", AnyType.Erzeuge(beschr));
          // Erzeuge with true starts a list that FuegeHinzu extends. Each following element starts
          // at the coordinates where the previous one ended, so the seven elements form one
          // connected chain.
          Fachobjekt le = ErzeugeGeradesLinienelement(bestand, 77864.2628453198, 5136.14083051161, 77919.1366366237, 5162.9248477335);
          AnyType linelements = AnyType.Erzeuge(le, true);
          le = ErzeugeGeradesLinienelement(bestand, 77919.1366366237, 5162.9248477335, 77980.391099589, 5136.14083051161);
          linelements.FuegeHinzu<Fachobjekt>(le);
          le = ErzeugeGeradesLinienelement(bestand, 77980.391099589, 5136.14083051161, 77989.324047423, 5094.05166059151);
          linelements.FuegeHinzu<Fachobjekt>(le);
          le = ErzeugeGeradesLinienelement(bestand, 77989.324047423, 5094.05166059151, 77945.9354651096, 5055.78878279304);
          linelements.FuegeHinzu<Fachobjekt>(le);
          le = ErzeugeGeradesLinienelement(bestand, 77945.9354651096, 5055.78878279304, 77901.2707484639, 5071.09393154417);
          linelements.FuegeHinzu<Fachobjekt>(le);
          // Arguments follow ErzeugeKreisbogen's order: start point, end point, then intermediate
          // point.
          le = ErzeugeKreisbogen(bestand, 77901.2707484639, 5071.09393154417, 77851.501494489, 5109.35681328973, 77873.246651196, 5086.14180404457);
          linelements.FuegeHinzu<Fachobjekt>(le);
          le = ErzeugeKreisbogen(bestand, 77851.501494489, 5109.35681328973, 77864.2628453198, 5136.14083051162, 77850.2614593965, 5126.37973953213);
          linelements.FuegeHinzu<Fachobjekt>(le);
          beschr2.Setze("besteht_aus_Linienelementen", linelements);

          // geom was started with the first Flaechenelement, so adding this one gives a
          // two-element value that is then attached to the main object.
          Fachobjekt flaeche2 = bestand.FuegeHinzu(Objektart.Gib("Flaechenelement", version));
          geom.FuegeHinzu<Fachobjekt>(flaeche2);
          // From major version 2 the geometry is added under Flaechengeometrie; earlier versions
          // set it as dargestellt_von_Flaeche.
          if (hv2) hauptObj.FuegeHinzu("Flaechengeometrie", geom);
          else hauptObj.Setze("dargestellt_von_Flaeche", geom);
          Fachobjekt beschr4 = bestand.FuegeHinzu(Objektart.Gib("Linie_Flaechenelement", version));
          flaeche2.FuegeHinzu("beschrieben_durch_Linien", AnyType.Erzeuge(beschr4));
          Fachobjekt linie2 = bestand.FuegeHinzu(Objektart.Gib("Linienfunktion", version));
          if (olv)
            linie2.Setze("Kennung", AnyType.Erzeuge(1)); // Numeric
          else
            linie2.Setze("Kennung", AnyType.Erzeuge("1")); // Alphanumeric
          linie2.Setze("Langtext", AnyType.Erzeuge("ausschließende Linie"));
          beschr4.Setze("bei_Linienfunktion", AnyType.Erzeuge(linie2));
          Fachobjekt beschr3 = bestand.FuegeHinzu(Objektart.Gib("Linie", version));
          beschr3.Setze("beschreibt_Linien_auf_Flelem", AnyType.Erzeuge(beschr4));
          // Both arcs join the same two end points in opposite directions, one with its
          // intermediate point above them and one below, so together they close a ring.
          le = ErzeugeKreisbogen(bestand, 77932.688863595, 5118.81678343132, 77907.527460801, 5118.81678343132, 77920.108162198, 5131.39748482836);
          linelements = AnyType.Erzeuge(le, true);
          le = ErzeugeKreisbogen(bestand, 77907.527460801, 5118.81678343132, 77932.688863595, 5118.81678343132, 77920.108162198, 5106.23608203428);
          linelements.FuegeHinzu<Fachobjekt>(le);
          beschr3.Setze("besteht_aus_Linienelementen", linelements);
          hauptObj.Setze("fachliche_Bedeutung", AnyType.Erzeuge("99999.9999"));
          return hauptObj;
        }
        catch (Exception ex)
        { // bei einem Ausnahmefehler kann die Geometrie nicht erhalten werden
          string msg = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
          Fehlermeldung.Warnung("Fehler bei Objekterzeugung:\n" + msg);
        }
      }
      return null;
    }

    /// <summary>
    /// erzeuge eine Linie zwischen Anfangspunkt ((x1/y1) und Endpunkt (x2/y2)
    /// (1) Legen(Anlegen) des Linienelements 
    /// (2) Beziehung zum Anfangspunkt 
    /// (3) Beziehung zum Endpunkt
    /// </summary>
    /// <param name="bestand">Datenbestand, der erweitert werden soll</param>
    /// <param name="x1">x-Koordinate des Anfangspunktes</param>
    /// <param name="y1">y-Koordinate des Anfangspunktes</param>
    /// <param name="x2">x-Koordinate des Endpunktes</param>
    /// <param name="y2">y-Koordinate des Endpunktes</param>
    /// <returns>das angelegte gerade Linienelement</returns>
    private Fachobjekt ErzeugeGeradesLinienelement(Datenbestand bestand, double x1, double y1, double x2, double y2)
    {
      // Creates a gerades_Linienelement with a new start Punkt and a new end Punkt. Failures are
      // reported here and return null, so they never reach the caller's catch.
      try
      {
        Oklabi_NET.Version version = bestand.GibVersion();
        Fachobjekt le = bestand.FuegeHinzu(Objektart.Gib("gerades_Linienelement", version));
        // Anfangspunkt
        Fachobjekt punkt = ErzeugePunkt(bestand, x1, y1);
        le.Setze("beginnt_bei_Punkt", AnyType.Erzeuge(punkt));
        // Endpunkt
        punkt = ErzeugePunkt(bestand, x2, y2);
        le.Setze("endet_bei_Punkt", AnyType.Erzeuge(punkt));
        return le;
      }
      catch (Exception ex)
      {
        string msg = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
        Fehlermeldung.Warnung("Fehler bei Objekterzeugung:\n" + msg);
      }
      return null;
    }

    /// <summary>
    /// erzeuge einen Kreisbogen zwischen Anfangspunkt ((x1/y1), Zwischenpunkt (x3/y3) und Endpunkt (x2/y2)
    /// (1) Legen(Anlegen) des Kreisbogens 
    /// (2) Beziehung zum Anfangspunkt 
    /// (3) Beziehung zum Endpunkt
    /// (4) Beziehung zum Zwischenpunkt
    /// </summary>
    /// <param name="bestand">Datenbestand, der erweitert werden soll</param>
    /// <param name="x1">x-Koordinate des Anfangspunktes</param>
    /// <param name="y1">y-Koordinate des Anfangspunktes</param>
    /// <param name="x2">x-Koordinate des Endpunktes</param>
    /// <param name="y2">y-Koordinate des Endpunktes</param>
    /// <param name="x3">x-Koordinate des Zwischenpunktes</param>
    /// <param name="y3">y-Koordinate des Zwischenpunktes</param>
    /// <returns>der angelegte Kreisbogen</returns>
    private Fachobjekt ErzeugeKreisbogen(Datenbestand bestand, double x1, double y1, double x2, double y2, double x3, double y3)
    {
      // Unlike the geometric order, the parameters go start (x1/y1), end (x2/y2), intermediate
      // (x3/y3); each point is a new Punkt. Errors are warned about here and yield null.
      try
      {
        Oklabi_NET.Version version = bestand.GibVersion();
        Fachobjekt kb = bestand.FuegeHinzu(Objektart.Gib("Kreisbogen", version));
        Fachobjekt punkt = ErzeugePunkt(bestand, x1, y1);
        kb.Setze("beginnt_bei_Punkt", AnyType.Erzeuge(punkt));
        punkt = ErzeugePunkt(bestand, x2, y2);
        kb.Setze("endet_bei_Punkt", AnyType.Erzeuge(punkt));
        punkt = ErzeugePunkt(bestand, x3, y3);
        kb.Setze("hat_Zwischenpunkt", AnyType.Erzeuge(punkt));
        return kb;
      }
      catch (Exception ex)
      {
        string msg = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
        Fehlermeldung.Warnung("Fehler bei Objekterzeugung:\n" + msg);
      }
      return null;
    }

    /// <summary>
    /// erzeugt einen Punkt im kartesischen Koordinatensystem der Straßendatenbank
    /// </summary>
    /// <param name="bestand">Datenbestand, der erweitert werden soll</param>
    /// <param name="x">x-Koordinate des Punktes</param>
    /// <param name="y">y-Koordinate des Punktes</param>
    /// <returns>der angelegte Punkt</returns>
    private Fachobjekt ErzeugePunkt(Datenbestand bestand, double x, double y)
    {
      // Builds a Punkt whose hat_Lage is a direct_position; its Koordinate list receives x at
      // index 0 and y at index 1. Errors are warned about and yield null.
      try
      {
        Oklabi_NET.Version version = bestand.GibVersion();
        Fachobjekt punkt = bestand.FuegeHinzu(Objektart.Gib("Punkt", version));
        Fachobjekt dirpos = bestand.FuegeHinzu(Objektart.Gib("direct_position", version));
        AnyType coord = AnyType.Erzeuge(0.0d, true); // ein 2x1-Array
        coord.FuegeHinzuBei<double>(x, 0);
        coord.FuegeHinzuBei<double>(y, 1);
        dirpos.Setze("Koordinate", coord);
        punkt.Setze("hat_Lage", AnyType.Erzeuge(dirpos));
        return punkt;
      }
      catch (Exception ex)
      {
        string msg = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
        Fehlermeldung.Warnung("Fehler bei Objekterzeugung:\n" + msg);
      }
      return null;
    }

    private void kontextMenuNeuRelation_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Recursively moves fObj and the objects reachable from it into export. Rules per property
    /// decide whether to skip it, follow it, or only record its targets in dependent. Records of
    /// the "special" kind are not traversed; the caller moves them afterwards. rekurs holds each
    /// Oklabinummer already moved, which stops cycles and double moves.
    /// </summary>
    private void Traversiere(Datenbestand quelle, Datenbestand export, Fachobjekt fObj, Hashtable rekurs, Hashtable dependent, eModellierung eMod, int level, bool bSpecial)
    {
      Objektart oArt = fObj.GibObjektart();
      // Below level 2 every object is handled; beyond that only conceptual types continue. For
      // example, a non-conceptual object reached at level 3 is neither moved nor expanded.
      if (level > 2 && !oArt.IstKonzeptionell()) return;
      AnyType okx = fObj.Gib("Oklabinummer");
      int okId = okx.Gib<int>();

      if (rekurs.ContainsKey(okId)) return;
      rekurs.Add(okId, 0);
      // Once moved, the object stays in export until entladenToolStripMenuItem_Click moves the
      // leftovers back into quelle.
      export.Verschiebe(fObj);
      // Without a tool, artificial properties are treated as hidden.
      bool verbergeKünstliche = tool != null ? !tool.ZeigeImplizit : true;

      System.Collections.ArrayList eigs = oArt.GibEigenschaften(true);
      foreach (Eigenschaft e in eigs)
      {
        string eigName = e.GibName();
        string herkunft = e.GibHerkunft().GibName();
        Objektart aso = e.GibAssoziation();
        bool force = false; // erlaube es, die Regeln zu überschreiben
        int adjust = 0;     // passe die Rekursionstiefe an

        // With bSpecial, which comes from holding Shift+Ctrl, two kinds of reference from
        // Abschnitt_oder_Ast are forced: hat_Teilabschnitt, and references to Strassenpunkt or
        // Strassenelementpunkt. Forced references get adjust 1, so the child is visited at level +
        // 1 - 1, the same level. At level 2 that keeps the check at the top from stopping
        // non-conceptual targets.
        if (bSpecial && e.GibTyp() == eTyp.Referenz && herkunft == "Abschnitt_oder_Ast")
        {
          if (eigName == "hat_Teilabschnitt")
          {
            force = true; adjust = 1;
          }
          else
          {
            string oAName = aso.GibName();
            force = oAName == "Strassenpunkt" || oAName == "Strassenelementpunkt";
            if (force) adjust = 1;
          }
        }

        // Implicit properties are skipped unless forced. Inverse properties are always skipped
        // when modelling is not explicit, forced or not.
        if ((!force && e.IstImplizit()) || (eMod != eModellierung.Explizit && e.IstInvers()))
          continue;
        if (!force && verbergeKünstliche && e.IstKuenstlich())
          continue;

        // The force values set below come after the skip checks, so they only widen the follow
        // decision further down and cannot undo a skip.
        AnyType val = fObj.Gib(eigName);
        bool special = false;
        if (eigName == "auf_Abschnitt_oder_Ast" && herkunft == "Strassenpunkt")
          special = true;
        else if ((eigName == "bei_Strassenpunkt" || eigName == "bei_Strassenelementpunkt") && herkunft == "Punktobjekt")
          special = true;
        else if (eigName == "hat_Strecke" && herkunft == "Streckenobjekt")
          special = true;
        else if ((eigName == "hat_Nullpunkt" && herkunft == "Netzknoten") ||
                 (eigName == "in_Netzknoten" && herkunft == "Nullpunkt") || 
                 (eigName == "hat_Nullpunktort" && herkunft == "Nullpunkt") || 
                 (eigName == "bei_Nullpunkt" && herkunft == "Nullpunktort"))
            force = true;
        else if (aso != null && (aso.IstSchluesseltabelle() || aso.IstKonzeptionell()))
          force = true;
        eTyp typ = e.GibTyp();

        // optkard holds for references that are mandatory or have a minimum cardinality above 0.
        // An optional [0..n] reference gives false; an optional [1..n] reference gives true.
        bool optkard = typ == eTyp.Referenz && (!e.IstOptional() || (int)e.GibKardinalitaet()[0] > 0);
        // Because && binds tighter than ||, the level test applies only together with explicit
        // modelling. References are then followed at levels 0 and 1 even without any other reason.
        if (typ == eTyp.Referenz && val.GibTyp() == eTyp.Referenz && (special || optkard || force || level < 2 && eMod == eModellierung.Explizit))
        {
          Enumerator it1 = val.GibEnumerator();
          while (!it1.IstBeendet())
          {
            Fachobjekt x = it1.GibObjekt<Fachobjekt>();
            if (special)
            {
              okx = x.Gib("Oklabinummer");
              okId = okx.Gib<int>();
              // Dependents are collected once per Oklabinummer; the caller moves those not already
              // in rekurs.
              if (!dependent.ContainsKey(okId))
              {
                dependent.Add(okId, x);
              }
            }
            else
            {
              string xart = x.GibObjektartname();
              // Targets of type Verwaltungsbezirk, or whose type name contains either substring,
              // are neither moved nor expanded from here.
              if (xart != "Verwaltungsbezirk" && !xart.Contains("audienststelle") && !xart.Contains("Netzbereich"))
              {
                Traversiere(quelle, export, x, rekurs, dependent, eMod, level + 1 - adjust, bSpecial);
              }
            }
            it1.Weiter();
          }
        }
      }
    }

    /// <summary>
    /// Requires a tool and at least one marking. shift is true only for exactly Shift+Ctrl, since
    /// the modifiers are compared with ==. The source set and export set come from the first
    /// qualifying marked object, and the modelling type is read once. After traversal and the
    /// dependent pass, the export set is unloaded. Whatever is still in it then goes back to the
    /// source, and the export set is destroyed.
    /// </summary>
    private void entladenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (tool != null && markiertItems != null && markiertItems.Count > 0)
      {
        bool shift = Control.ModifierKeys == (Keys.Shift | Keys.Control);
        ZeigeStatustext2("Expandiere markierte Fachobjekte für Export...");
        IDictionaryEnumerator it = markiertItems.GetEnumerator();
        Datenbestand quelle = null;
        Datenbestand export = null;
        Hashtable rekurs = new Hashtable();
        Hashtable dependent = new Hashtable();
        eModellierung eMod = 0;
        int level = -1;
        while (it.MoveNext())
        {
          Fachobjekt fObj = (Fachobjekt)it.Key;
          // Only entries whose value is a TreeNode are traversed.
          if (NavigatorObjekt.PrüfeTyp(it.Value, typeof(TreeNode)))
          { // ignoriere Traverser Strukturobjekte
            if (quelle == null)
              quelle = fObj.GibDatenbestand(); // der Ursprungsbestand in dem alles liegt
            if (export == null)
              export = Datenbestand.Erzeuge(fObj.GibVersion()); // der hinzuzufügende Bestand
            // level -1 marks that the modelling has not been read yet; every traversal starts at
            // level 0.
            if (level == -1)
            {
              level = 0;
              Oklabi_NET.Version version = fObj.GibVersion();
              eMod = version.GibModellierung();
              version.Vernichte();
            }
            Traversiere(quelle, export, fObj, rekurs, dependent, eMod, level, shift);
          }
        }
        // No qualifying marked object means nothing was created, so only the status is refreshed.
        if (export == null)
        {
          meldeStatus();
          return;
        }
        // hinzufügen des Rests
        it = dependent.GetEnumerator();
        while (it.MoveNext())
        {
          // Dependents already moved by the traversal are skipped; the rest are recorded in rekurs
          // and moved now.
          if (!rekurs.ContainsKey(it.Key))
          {
            rekurs.Add(it.Key, 0);
            export.Verschiebe((Fachobjekt)it.Value);
          }
        }

        ZeigeStatustext2("Entlade " + export.GibAnzahl().ToString() + " Fachobjekte...");
        tool.Entlade_Bestand(sender, e, export, explorerDialogStatusFortschritt);
        meldeStatus();
        ZeigeStatustext2("Nachbearbeitung...");

        // jetzt die restlichen Objekte aus dem Export zurückbuchen
        Oklabi_NET.Enumerator oEnum = export.GibEnumerator();
        // Objects are collected into a list first and moved afterwards, so the export enumerator
        // is not in use while export changes.
        System.Collections.ArrayList angemeldet = new System.Collections.ArrayList(export.GibAnzahl());
        while (!oEnum.IstBeendet())
        {
          angemeldet.Add(oEnum.GibObjekt<Fachobjekt>());
          oEnum.Weiter();
        }
        System.Collections.IEnumerator enum1 = angemeldet.GetEnumerator();
        while (enum1.MoveNext())
        {
          // quelle is set here, because it is assigned in the same branch that created export.
          quelle.Verschiebe((Fachobjekt)enum1.Current);
        }
        export.Vernichte();

        meldeStatus();
      }
    }

    /// <summary>
    /// Returns each marked tree node to the window background colour, then forgets all markings and
    /// refreshes the status.
    /// </summary>
    private void entleerenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (markiertItems != null)
      {
        System.Collections.IDictionaryEnumerator j = markiertItems.GetEnumerator();
        while (j.MoveNext())
          if (NavigatorObjekt.PrüfeTyp(j.Value, typeof(TreeNode)))
          {
            (j.Value as TreeNode).BackColor = SystemColors.Window;
          }
        markiertItems.Clear();
      }
      meldeStatus();
    }

    /// <summary>
    /// This handler and the four below each flip their check mark and copy the new state to the
    /// matching tool property, when a tool exists.
    /// </summary>
    private void herkunftAnzeigenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      herkunftAnzeigenToolStripMenuItem.Checked = !herkunftAnzeigenToolStripMenuItem.Checked;
      if (tool != null) tool.ZeigeHerkunft = herkunftAnzeigenToolStripMenuItem.Checked;
    }

    private void künstlicheEigenschaftenAnzeigenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      künstlicheEigenschaftenAnzeigenToolStripMenuItem.Checked = !künstlicheEigenschaftenAnzeigenToolStripMenuItem.Checked;
      // ZeigeImplizit also decides whether Traversiere skips artificial properties during an
      // unload.
      if (tool != null) tool.ZeigeImplizit = künstlicheEigenschaftenAnzeigenToolStripMenuItem.Checked;
    }

    private void inverseRelationenAnzeigenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      inverseRelationenAnzeigenToolStripMenuItem.Checked = !inverseRelationenAnzeigenToolStripMenuItem.Checked;
      if (tool != null) tool.ZeigeInverse = inverseRelationenAnzeigenToolStripMenuItem.Checked;
    }

    private void leereKnotenImBaumZeigenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      leereKnotenImBaumZeigenToolStripMenuItem.Checked = !leereKnotenImBaumZeigenToolStripMenuItem.Checked;
      if (tool != null) tool.ZeigeLeereRelationenBaum = leereKnotenImBaumZeigenToolStripMenuItem.Checked;
    }

    private void leereEinträgeInListeZeigenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      leereEinträgeInListeZeigenToolStripMenuItem.Checked = !leereEinträgeInListeZeigenToolStripMenuItem.Checked;
      if (tool != null) tool.ZeigeLeereEinträgeListe = leereEinträgeInListeZeigenToolStripMenuItem.Checked;
    }

    /// <summary>
    /// Shows the number followed by knotenCaption; the parsing handlers strip that caption off
    /// again before reading the number.
    /// </summary>
    private void ZeigeKnoten(int size)
    {
      toolStripBlockTextBox.Text = size.ToString() + " " + knotenCaption;
    }

    /// <summary>
    /// Any negative entry becomes -1; for example "-5" plus the caption gives -1. Text that does
    /// not parse keeps the previous blockung. In both cases the box is rewritten in normal form.
    /// </summary>
    private void PrüfeBlockgröße(object sender, EventArgs e)
    {
      try
      {
        int siz = int.Parse(toolStripBlockTextBox.Text.Replace(knotenCaption, "").Trim());
        if (siz < 0) siz = -1;
        blockung = siz;
      }
      catch (Exception ex)
      { string msg = ex.Message; }
      ZeigeKnoten(blockung);
    }

    /// <summary>
    /// Unlike PrüfeBlockgröße, text that does not parse resets blockung to 25, for example "abc"
    /// gives 25, and negative values are kept as entered.
    /// </summary>
    private void SetzeBlockgröße(object sender, EventArgs e)
    {
      try
      {
        blockung = int.Parse(toolStripBlockTextBox.Text.Replace(knotenCaption, "").Trim());
      }
      catch (Exception ex)
      {
        string msg = ex.Message;
        blockung = 25;
      }
      ZeigeKnoten(blockung);
    }

    /// <summary>
    /// Same parsing as SetzeBlockgröße: unparsable text gives 25, and the box is rewritten.
    /// </summary>
    private void ÜbernimmBlockgröße(object sender, EventArgs e)
    {
      try
      {
        blockung = int.Parse(toolStripBlockTextBox.Text.Replace(knotenCaption, "").Trim());
      }
      catch (Exception ex)
      {
        string msg = ex.Message;
        blockung = 25;
      }
      ZeigeKnoten(blockung);
    }

    /// <summary>
    /// Copies the tool's view flags into the check marks. In schema mode it relabels the two
    /// "empty" items as "not allowed" items and hides the artificial, inverse and block size
    /// controls.
    /// </summary>
    private void AktiviereAnsicht(object sender, EventArgs e)
    {
      if (tool != null)
      {
        herkunftAnzeigenToolStripMenuItem.Checked = tool.ZeigeHerkunft;
        künstlicheEigenschaftenAnzeigenToolStripMenuItem.Checked = tool.ZeigeImplizit;
        leereKnotenImBaumZeigenToolStripMenuItem.Checked = tool.ZeigeLeereRelationenBaum;
        leereEinträgeInListeZeigenToolStripMenuItem.Checked = tool.ZeigeLeereEinträgeListe;
        inverseRelationenAnzeigenToolStripMenuItem.Checked = tool.ZeigeInverse;
      }

      if (schemaMode)
      {
        leereKnotenImBaumZeigenToolStripMenuItem.Text = "Nicht erlaubte Elemente im Baum anzeigen";
        leereEinträgeInListeZeigenToolStripMenuItem.Text = "Nicht erlaubte Elemente in Liste anzeigen";
      }
      else
      {
        leereKnotenImBaumZeigenToolStripMenuItem.Text = "Leere Elemente im Baum anzeigen";
        leereEinträgeInListeZeigenToolStripMenuItem.Text = "Leere Elemente in Liste anzeigen";
      }
      künstlicheEigenschaftenAnzeigenToolStripMenuItem.Visible = !schemaMode;
      inverseRelationenAnzeigenToolStripMenuItem.Visible = !schemaMode;
      toolStripBlockTextBox.Visible = !schemaMode;
    }

    private void Aktiviere(object sender, EventArgs e)
    {
      AktiviereAnsicht(sender, e);
    }

    /// <summary>
    /// Each item disabled here is also hidden. Visible is never set back to true in this handler,
    /// so a hidden item stays hidden on later openings.
    /// </summary>
    private void dateiToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
    {
      öffnenToolStripMenuItem.Enabled = Tool != null && Tool.IstProfilEditor;
      if (!öffnenToolStripMenuItem.Enabled) öffnenToolStripMenuItem.Visible = false;
      entladenToolStripMenuItem.Enabled = !schemaMode;
      if (!entladenToolStripMenuItem.Enabled) entladenToolStripMenuItem.Visible = false;
      entleerenToolStripMenuItem.Enabled = !schemaMode;
      if (!entleerenToolStripMenuItem.Enabled) entleerenToolStripMenuItem.Visible = false;
      // Saving is offered only in schema mode and only when profile editing is allowed.
      speichernToolStripMenuItem.Enabled = schemaMode && bAllowProfileEdit;
      if (!speichernToolStripMenuItem.Enabled) speichernToolStripMenuItem.Visible = false;
    }

    private void speichernToolStripMenuItem_Click(object sender, EventArgs e)
    {
      SpeichereProfil(sender, e);
    }

    /// <summary>
    /// Registered as Tool.ProfilCallback when the profile list is loaded; opens the profile the
    /// tool reports as chosen, if any.
    /// </summary>
    void WähleProfil(object sender, EventArgs e)
    {
      if (Tool != null && Tool.IstProfilEditor)
      {
        Profil profil = Tool.GewähltesProfil;
        if (profil != null) Öffne(profil);
      }
    }

    private void öffnenToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
    {
      // A single entry means the profile list has not been loaded yet. After the replacement below
      // the item's dropdown is empty, so this block runs at most once per load.
      if (öffnenToolStripMenuItem.DropDownItems.Count == 1)
      {
        ToolStripMenuItem lit = Tool.LiesProfile();
        if (lit != null)
        {
          // Index 0 of the file menu is replaced by the item from LiesProfile, and the profile
          // callback is hooked up.
          dateiToolStripMenuItem.DropDownItems.RemoveAt(0);
          // Der entfernte Eintrag öffnet sein Untermenü nicht mehr (Mono sucht sonst dessen Position im Menü).
          öffnenToolStripMenuItem.DropDownItems.Clear();
          dateiToolStripMenuItem.DropDownItems.Insert(0, lit);
          Tool.ProfilCallback = this.WähleProfil;
        }
      }
    }

    /// <summary>
    /// These three handlers pass through to the tool and do nothing without one; help opens the
    /// page Profileditor.htm.
    /// </summary>
    private void Öffne_Info(object sender, EventArgs e)
    {
      if (Tool != null) Tool.ZeigeInfo_Click(sender, e);
    }

    private void Öffne_Protokoll(object sender, EventArgs e)
    {
      if (Tool != null) Tool.Protokoll_Click(sender, e);
    }

    private void Öffne_Hilfe(object sender, EventArgs e)
    {
      if (Tool != null) Tool.Öffne_Hilfe(sender, e, "Profileditor.htm");
    }
  }
}
