using System;
using System.Collections;
using System.Collections.Generic;
using Oklabi_NET;
using OKSTRAWerkzeug;

// Die Parameter-Klasse muss ein 'OKSTRAPlugin.IPlugin' - Interface unterstützen !!!
// Der Konstruktor muss parameterlos sein !!!
//
namespace Testdaten
{
  public partial class Testdaten : OKSTRAPlugin.IPlugin
  {
    private double x1 = 355500.0;
    private double x2 = 384600.0;
    private double y1 = 5603500.0;
    private double y2 = 5630000.0;

    private double lastx = -1.0;
    private double lasty = -1.0;
    private bool sichtbarkeit = true; // Sichtbarkeit des View-Ergebnisses
    private int inkrement = 1;
    private int pointCount = 0;
    private bool anzeige = false;

    private object[] parameter;

    private object[] ergebnis;

    private DatenParameter prms = null;

    Datenbestand bestand2;
    Profil profil;
    Fortschrittswaechter fortschr;
    Abbruchsignal abbruch;
    int percent = 0;

    public Testdaten()
    {
      Sichtbarkeit = true; // Parameter
      Anzeige = false; // kein View-Ergebnis
    }

    public ArrayList FuehreAus(Datenbestand bs, string[] parms,
                Fortschrittswaechter progress, Abbruchsignal cancel)
    {
      ArrayList dummy = null;
      fortschr = progress;
      abbruch = cancel;
      percent = 0;
      // Parameter
      bestand2 = null;
      // Only the exact types match here. An object of a derived type is ignored.
      if (Parameter != null && Parameter.Length > 1 &&
          Parameter[1] != null && Parameter[1].GetType() == typeof(Datenbestand))
        bs = (Datenbestand)Parameter[1]; // Eingabebestand, nicht verwendet
      if (Parameter != null && Parameter.Length > 2 &&
          Parameter[2] != null && Parameter[2].GetType() == typeof(Datenbestand))
        bestand2 = (Datenbestand)Parameter[2]; // Ausgabebestand (ggf. leer)
      profil = null;
      if (Parameter != null && Parameter.Length > 3 &&
          Parameter[3] != null && Parameter[3].GetType() == typeof(Profil))
        profil = (Profil)Parameter[3]; // Profil
      // ggf. den 'Warte-Cursor' im Navigator aktivieren
      OKSTRAWerkzeug.OKSTRAWerkzeug parentForm = null;
      if (Parameter != null && Parameter.Length > 4 &&
          Parameter[4] != null && Parameter[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
        parentForm = (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
      // Profil muss im Datenbestand bekannt sein!
      if (profil == null)
      {
        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(
            "Es wird ein Profil benötigt. Der Vorgang wird abgebrochen.",
             "Information",
             System.Windows.Forms.MessageBoxButtons.OK,
             System.Windows.Forms.MessageBoxIcon.Information,
             System.Windows.Forms.DialogResult.No);
        return dummy;
      }
      Oklabi_NET.Version v = profil.GibVersion();
      // bestand2 is always replaced by a fresh data set of the profile's version, so any
      // Parameter[2] value is discarded.
      bestand2 = Datenbestand.Erzeuge(v);
      // The generated data set is handed back through Ergebnis. FuehreAus itself always returns
      // null.
      Ergebnis = new object[1];
      Ergebnis[0] = bestand2;
      // Es kann sein, dass das Programm vorher schon einmal aufgerufen wurde
      // und noch ein paar Überreste ('prm') herumliegen
      if (prms != null)
      {
        // Resets a dialog left over from an earlier call before a new one is built.
        prms.Reset();
        prms = null;
      }
      // Holds the previous label visibility so that the finally block can restore it.
      bool visible = true;
      try
      {
        // Warte-Cursor aktivieren?
        if (parentForm != null)
          NavigatorForm.ZeigeWarteCursor(parentForm, true);

        Umgebung.Melde(-1, "Bereite Auswahldialog vor...", (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.MAXIMAL);
        prms = new DatenParameter(profil); // Konstruiere Parameter-Dialog
        prms.ShowDialog();
        if (prms.Abgebrochen)
        {
          Umgebung.Melde(-1, "Herstellung von Testdaten wurde abgebrochen.", (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
          Ergebnis = null; // kein (leerer) Datenbestand als Ergebnis
          return dummy;
        }

        if (fortschr != null)
        {
          // The value returned by LabelSichtbar(false) is kept in visible and passed back in the
          // finally block.
          if (fortschr.GetType() == typeof(ProgressBar))
            visible = ((ProgressBar)fortschr).LabelSichtbar(false);
          fortschr.Melde(0, (eFortTyp)FortTyp.SETZE_WERT);
        }

        string meldung = "Beginne Herstellung von Testdaten... (Umfang: " +
                         prms.GibDatenumfang().ToString() + ")";

        Umgebung.Melde(-1, meldung, (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
        Umgebung.Melde(-1, meldung, (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.MAXIMAL);

        // The first failing type ends this loop, and the remaining chosen types are not created.
        foreach (Objektart oa in prms.GibObjektarten())
        {
          Umgebung.Melde(-1, "Herstellung von Testdaten...  Objektart: " + oa.GibName(), (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
          Umgebung.Melde(-1, "Herstellung von Testdaten...  Objektart: " + oa.GibName(), (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.MAXIMAL);
          int umfang = prms.GibUmfang(oa);
          if (!Verarbeite(oa, umfang))
          {
            Umgebung.Melde(-1, "Fehler bei der Bearbeitung. Herstellung von Testdaten wurde abgebrochen.", (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
            break;
          }
        }

        // Alle impliziten Objektarten (AneS) behandeln. Die Parameterseite liefert aber nur die nicht impliziten Objektarten des Profils,
        // d. h. die impliziten Objektarten (AneS) sind lediglich in bestand2 enthalten, falls N-Fachobjekte im Datenbestand existieren!
        var enumerator = profil.GibObjektarten(); // Enumerator über alle Objektarten des Profils
        ArrayList foListe = bestand2.GibObjektarten(); // Liste der Objektarten im Datenbestand
        // Second pass: every instantiable type whose profile minimum k is above 0 is topped up to
        // k. For example, with k = 3 and one existing object, two more are created. This pass also
        // runs after a failure in the first loop.
        while (enumerator.MoveNext()) // Suche nach einer von N-Fachobjekt referenzierten Objektart, deren Zugelassenheit auf N liegt.
        {
          Objektart oa = enumerator.Current as Objektart;
          if (oa.IstAbstrakt() || oa.IstAufzaehlung() || oa.IstSchluesseltabelle() || oa.IstKonzeptionell())
            continue; // Ignoriere alle diese keine instanzierbaren Objektarten
          var krd = profil.GibKardinalitaet(oa); // Kardinalität der Objektart
          var k = (int)krd[0]; // Minimalanzahl der Zugelassenheit
          if (k > 0) // ggf. Ergänzen, ansonsten Artsteuerung
          {
            string name = oa.GibName(); // Name der Objektart des Profils
            // A type not yet in the data set counts as having no objects.
            int anzahl = foListe.Contains(name) ? bestand2.GibAnzahlObjekte(name) : 0; // Anzahl von Fachobjekten dieser Objektart im Datenbestand
            if (anzahl < k)
            {
              Umgebung.Melde(-1, "Herstellung von Testdaten...  ergänze Objektart: " + name, (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
              Umgebung.Melde(-1, "Herstellung von Testdaten...  ergänze Objektart: " + name, (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.MAXIMAL);
              if (!Verarbeite(oa, k - anzahl))
              {
                Umgebung.Melde(-1, "Fehler bei der Bearbeitung. Herstellung von Testdaten wurde abgebrochen.", (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
                break;
              }
            }
          }
        } // end of while
      }
      catch (Exception e)
      {
        string s1 = NavigatorObjekt.PrüfeTyp(e, typeof(Ausnahme)) ? ((Ausnahme)e).GibMeldungstext() : e.Message;
        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Herstellung von Testdaten. Die Meldung lautet:\n" + s1,
                                                     "Fehler",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error,
                                                     System.Windows.Forms.DialogResult.No);
      }
      finally
      {
        // Warte-Cursor ggf. deaktivieren?
        if (parentForm != null)
          NavigatorForm.ZeigeWarteCursor(parentForm, false);

        // The dialog is reset on every exit path, including cancel and exceptions.
        if (prms != null)
        {
          prms.Reset();
          prms = null;
        }
        if (progress != null)
        {
          if (fortschr.GetType() == typeof(ProgressBar))
            ((ProgressBar)fortschr).LabelSichtbar(visible);
          progress.Melde(0, (eFortTyp)FortTyp.ABSCHLUSS);
        }
        Umgebung.Melde(-1, "", (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.MAXIMAL);
      }

      return dummy;
    } // end of FuehreAus()

    /// <summary>
    /// All objects are created first and filled afterwards, so relations can pick partners among
    /// these new objects. Types the profile does not admit are only logged and count as success. An
    /// anzahl of 0 or less creates nothing.
    /// </summary>
    private bool Verarbeite(Objektart oa, int anzahl)
    {
      bool bearbeite = profil.IstZugelassen(oa);
      Umgebung.Melde(-1, "Objektart:  " + oa.GibName() + (bearbeite ? " (" + anzahl.ToString() + " Fachobjekte)" : " (nicht zugelassen)"), (eMeldTyp)MeldenTyp.LOKAL, (eProtokollTyp)ProtMeldenTyp.NORMAL);
      if (bearbeite)
      {
        int offset = 0;
        List<Fachobjekt> fObjList = new List<Fachobjekt>();
        // Runs exactly anzahl times.
        while (offset++ < anzahl)
        {
          Fachobjekt fObj = bestand2.FuegeHinzu(oa);
          fObjList.Add(fObj);
        }
        // Bearbeitung
        foreach (Fachobjekt fo in fObjList)
        {
          // Each new object starts with an empty property path and an empty type path.
          if (!Verarbeite(fo, new List<Eigenschaft>(), new List<Objektart>()))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// A null list or type counts as found. Types are compared by identifier, not by reference.
    /// </summary>
    private bool PrüfeObjektart(List<Objektart> oaList, Objektart oa)
    {
      if (oaList == null || oa == null)
        return true;
      ulong id = oa.GibIdentifizierer();
      foreach (Objektart tmp in oaList)
      {
        if ( tmp.GibIdentifizierer() == id)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Key tables and conceptual types always report false here, so relations to them always create
    /// a new partner. Other types report true once the count set in the dialog is reached.
    /// </summary>
    private bool PrüfeAnzahl(Objektart oa)
    {
      if (oa.IstKonzeptionell() || oa.IstSchluesseltabelle()) // KeTo nicht prüfen
        return false;
      int umfang = prms.GibUmfang(oa);
      return bestand2.GibAnzahlObjekte(oa.GibName()) >= umfang;
    }

    /// <summary>
    /// Unlike PrüfeObjektart, a null list or object counts as not found.
    /// </summary>
    private bool PrüfeFachobjekt(List<Fachobjekt> foList, Fachobjekt fObj)
    {
      if (foList == null || fObj == null)
        return false;
      ulong id = ((OklabiObjekt)fObj).GibIdentifizierer();
      foreach (Fachobjekt tmp in foList)
      {
        if (((OklabiObjekt)tmp).GibIdentifizierer() == id)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Picks a random stop position from 0..count and walks the objects of this type. It keeps the
    /// last one seen that is neither fObj itself nor in excluded. For example, a draw of 2 examines
    /// at most three objects. The result is null if none of the visited objects qualify, so callers
    /// must handle null.
    /// </summary>
    private Fachobjekt FindePartner(Objektart oa, Fachobjekt fObj, List<Fachobjekt> excluded)
    {
      Fachobjekt rv = null;
      int count = bestand2.GibAnzahlObjekte(oa.GibName()); // Anzahl von Fachobjekten dieser Objektart im Datenbestand
      List<int> z = new List<int>(2);
      z.Add(0);
      z.Add(count);
      int partner = prms.Zufallswert(z);
      Objektartfilter o = Objektartfilter.Erzeuge(new ArrayList { oa });

      Enumerator e = bestand2.GibEnumerator(o);
      ulong id = ((OklabiObjekt)fObj).GibIdentifizierer();
      while (e.MoveNext())
      {
        Fachobjekt tmp = (Fachobjekt)e.Current;
        if (!Object.Equals(((OklabiObjekt)tmp).GibIdentifizierer(), id) && !PrüfeFachobjekt(excluded, tmp))
          rv = tmp;
        partner--;
        if (partner < 0)
          break;
      }
      return rv;
    }

    /// <summary>
    /// For a union type, one of its non-artificial, non-implicit properties is chosen at random,
    /// and only that one is filled. Returns null for any other type.
    /// </summary>
    private Eigenschaft VerarbeiteUnion(Objektart oArt)
    {
      if (oArt == null || !oArt.IstVereinigungstyp())
        return null;
      List<Eigenschaft> liste = new List<Eigenschaft>();
      foreach (Eigenschaft eig in oArt.GibEigenschaften(true))
      {
        if (!eig.IstKuenstlich() && !eig.IstImplizit())
          liste.Add(eig);
      }
      if (liste.Count == 0) // kommt eigentlich nicht vor
        return null;
      if (liste.Count == 1) // kommt vor
        return liste[0];
      var z = new List<int>();
      z.Add(0); // nimm auch 0
      z.Add(liste.Count - 1);
      // The range 0..Count-1 is used directly as the list index.
      int index = prms.Zufallswert(z);
      return liste[index];
    }

    /// <summary>
    /// The property list and the type list are used as stacks with the top at index 0. Every
    /// Insert(0, …) must be matched by a RemoveAt(0), because GibEigenschaftsEnumerator reads this
    /// path to find profile rules for nested properties.
    /// </summary>
    private bool Verarbeite(Fachobjekt fObj, List<Eigenschaft> eigList, List<Objektart> oaList)
    {
      // Referenzierte Fachobjekte sind ggf. schon bearbeitet worden
      if (fObj.IstReferenz())
        return true;

      if (fortschr != null)
      {
        // The progress value bounces between 1 and 99 instead of reaching 100. For example, at 99
        // plus 1 it drops to 98 and counts down, and at 0 it jumps to 2 and counts up. It shows
        // activity, not the real share done.
        percent += inkrement;
        if (percent > 99)
        {
          percent = 98;
          inkrement = -1;
        }
        else if (percent < 1)
        {
          percent = 2;
          inkrement = 1;
        }
        fortschr.Melde(percent, (eFortTyp)FortTyp.INKREMENTIERE);
      }
      bool rv = true; // Ergebnis der Bearbeitung
      Objektart oArt = fObj.GibObjektart();
      // Date objects are filled separately and are never pushed on the type stack.
      if (oArt.GibName().Equals("ASB_Datum"))
        return VerarbeiteDatum(fObj);
      // Objektart in die Liste der bearbeiteten Objektarten stellen
      int oaii = oaList.Count;
      oaList.Insert(0, oArt);

      // Verarbeitung aller in Eigenschaften des Fachobjekts
      ArrayList eigs = oArt.GibEigenschaften(true);
      bool union = false;
      int eigii = eigList.Count;
      // Vereinigungstyp ?
      // Finde den Index, in welchem die Eigenschaft zu finden ist
      Eigenschaft uProp = VerarbeiteUnion(oArt);
      bool visited = true;
      foreach (Eigenschaft eig in eigs)
      {
        if (!eig.IstKuenstlich() && !eig.IstImplizit())
        {
          var t = eig.GibTyp();
          // The number of values is drawn from the range the dialog gives for this property in the
          // current path.
          int menge = prms.Zufallswert(prms.GibUmfang(eig, eigList));
          int offset = 0;
          // For a union, only the chosen property is processed, exactly once. The next eligible
          // property then ends the loop.
          if (uProp != null)
          {
            if (union)
              break;
            if (uProp.CompareTo(eig) != 0) // nur dasjenige Element bearbeiten, welches zufällig ausgewählt wurde
              continue;
            union = true; // nur dieses eine Element und dann 'break'
            menge = 1;
          }
          eigList.Insert(0, eig);
          while (offset++ < menge)
          {
            switch(t)
            {
              case eTyp.KENNUNG:
              case eTyp.LANGTEXT:
              case eTyp.WERT:
              case eTyp.FLAG:
              case eTyp.ZAHL:
              case eTyp.ZEIT:
              case eTyp.DATUM:
                rv = VerarbeiteBasisdatentyp(fObj, eig, t, eigList);
                break;
              case eTyp.BINAER:
                rv = VerarbeiteBinaerdaten(fObj, eig, eigList);
                break;
              case eTyp.GEOMETRIE:
                rv = VerarbeiteGeometrie(fObj, eig, eigList);
                break;
              case eTyp.RELATION:
                rv = VerarbeiteRelation(fObj, eig, eigList, oaList, out visited);
                break;
              default:
                break;
            } // end of switch
            // Stop at the first failure and hand false up to the caller.
            if (!rv)
              break;
          } // end of while offset

          // Pops the property pushed before the value loop.
          eigList.RemoveAt(0);
          if (!rv)
            break;
        } // end of if
      } // end of foreach

      // Pops the type pushed at the start.
      oaList.RemoveAt(0);
      if (eigii != eigList.Count)
        eigii++;
      if (oaii != oaList.Count)
        oaii++;
      return rv;
    }

    /**
     * Behandle Relationen:
     * 1. inverse Relation(e) mit Kardinalität [>1..n] muss superspezifisch
     *    behandelt werden, d. h. VOR BEGINN DER BEHANDLUNG
     * 2. Kardinalität der Objektart(en) innerhalb der 'union'
     * 3. Hinzufügen zu erst dann wenn keine nichtmehrwertige Eigenschaft
     */
    private bool VerarbeiteRelation(Fachobjekt fObj, Eigenschaft prop, List<Eigenschaft> eigList, List<Objektart> oArtList, out bool done)
    {
      string propertyName = prop.GibName();
      // done turns false only when no partner could be set.
      done = true;
      Objektart oa = prop.GibAssoziation(); // ist jetzt Ziel nach Auflösung von Aggregation und Komposition
      // Associations into the geometry schema are not filled and count as success.
      if (oa.GibSchemaname().Contains("Geometrieschema"))
        return true;
      string inverse = prop.GibInverse();
      Eigenschaft inverseProperty = null;
      if (inverse.Length > 0)
      {
        try
        {
          // If the inverse name cannot be resolved, processing continues without an inverse.
          inverseProperty = Eigenschaft.Gib(inverse, oa);
        }
        catch (Ausnahme x)
        {
          string meldung = x.GibMeldungstext();
          inverseProperty = null;
        }

        // Behandle den Spezialfall:
        //    wenn prop eine mehrwertige Eigenschaft ist UND
        //    aktuelles Objekt das Minimum - 1 an Fachobjekten enthält
        //    --> nichts weiter tun
        if (inverseProperty != null)
        {
          // An ordered, multivalued inverse whose minimum is already met on this object needs
          // nothing more.
          if (inverseProperty.IstMehrwertig() && inverseProperty.IstGeordnet() &&
              fObj.Gib(propertyName).GibAnzahl() >= (int)(prop.GibKardinalitaet()[0]))
          {
            return true;
          }
        }
      } // end of if (inverse...
      bool useOnlyFachkennung = false;
      // Prüfe die Zugriffsrechte
      if (!profil.IstZugelassen(oa))
      {
        // Suche in den Unterarten
        ArrayList ubs = new ArrayList();
        List<Objektart> tmpList = new List<Objektart>();
        // Ersetze noch eine "historisches_Objekt"-Assoziation durch die von Fachobjekt selbst
        if (oa.GibName().Equals("historisches_Objekt") && prop.GibName().EndsWith("ger_hist_Objekt"))
        {
          tmpList.Add(fObj.GibObjektart());
        }
        else
        {
          Navigator.GibAlleUnterklassen(oa, ref ubs);
          foreach (Objektart o in ubs)
          {
            if (profil.IstZugelassen(o))
              tmpList.Add(o);
          }
        }

        // Several admitted subtypes exist, so one is picked at random. The range 1..Count is
        // turned into a list index by subtracting 1.
        if (tmpList.Count > 1)
        {
          var z = new List<int>(2);
          z.Add(1);
          z.Add(tmpList.Count);
          int index = prms.Zufallswert(z);
          oa = tmpList[index - 1];
        }
        else if (tmpList.Count == 1)
          oa = tmpList[0];
        else // alle Nachfolger tmpList == null || tmpList.Count == 0
        { // Es ist aber nur die Fachkennung erlaubt
          // No admitted subtype exists. The relation is only filled if the profile allows the key
          // (Fachkennung) alone; otherwise it is left unset.
          Eigenschaft tmp;
          Enumerator eigEnum = GibEigenschaftsEnumerator(eigList, profil, out tmp);
          bool nurFachkennung = Navigator.IstInEnumerator(eigEnum, prop, eigList) ? profil.ErlaubtNurFachkennung(eigEnum) : profil.ErlaubtNurFachkennung(prop);
          if (!nurFachkennung)
            return true;
          // Es darf nur die Fachkennung verwendet werden!
          useOnlyFachkennung = true;
        }
      }

      // 'komplexer_Zeitraum' ignorieren
      if (oa != null && oa.GibName() == "komplexer_Zeitraum")
        return true;

      // Prüfe die Anzahl der Belegungen
      int count = fObj.Gib(propertyName).GibAnzahl();
      // max Kardinalität von 1 einer eindeutigen Relation
      if ((prop.IstEindeutig() && count > 0) ||
          // Ende der Kardinalität 0..x bzw. 1..x
          count >= (int)(prop.GibKardinalitaet()[1]))
      {
        return true;
      }

      // Überprüfe die Kardinalität der Objektart auf 0 == 'gesperrt'
      Eigenschaft pKenn;
      Enumerator e = GibEigenschaftsEnumerator(eigList, profil, out pKenn);
      bool masterInList = Navigator.IstInEnumerator(e, prop, eigList);
      // An upper cardinality of 0 means the relation is blocked in the profile.
      if ((int)(masterInList ? profil.GibKardinalitaet(e) : profil.GibKardinalitaet(prop))[1] == 0)
        return true;

      // Prüfe Zugriffsrecht der Objektart
      if (!(masterInList ? profil.IstZugelassen(oa, e) : profil.IstZugelassen(oa, prop)) && !useOnlyFachkennung)
      {
        return true;
      }
      if (inverseProperty != null && !inverseProperty.IstImplizit())
      {
        // inverse Kardinalität von 0 == 'gesperrt'
        if ((int)profil.GibKardinalitaet(inverseProperty)[1] == 0)
          return true;
        // Überprüfe das Zugriffsrecht für die referenzierende Objektart
        if (!profil.IstZugelassen(fObj.GibObjektart(), inverseProperty))
          return true;
      } // end of if (inverse...

      bool onlyFachobjekt = false;
      // The rule found for the property path takes precedence over the rule for the property
      // alone.
      if (masterInList && profil.ErlaubtNurFachkennung(e))
        useOnlyFachkennung = true;
      else if (masterInList && profil.ErlaubtNurFachobjekt(e))
        onlyFachobjekt = true;
      else if (profil.ErlaubtNurFachkennung(prop))
        useOnlyFachkennung = true;
      else if (profil.ErlaubtNurFachobjekt(prop))
        onlyFachobjekt = true;

      // Suche nach einem passenden Fachobjekt oder
      // (falls nicht vorhanden) erzeuge ein passendes.
      ArrayList kardinalität = profil.GibKardinalitaet(oa);

      // True means enough objects of this type already exist, so a partner is reused from the data
      // set. False means a new partner is created. Conceptual and key-table types always get new
      // partners.
      bool suggested = PrüfeAnzahl(oa); // true == Objektart hat genügend Exemplare (je nach Angabe über Parameter!)

      // Suche Partner; die excluded-Liste sichert, dass kein periodischer
      // Mechanismus (Partner1 referenziert Partner2 und Partner2 referenziert
      // Partner1) auftritt.
      List<Fachobjekt> excluded = new List<Fachobjekt>();
      int c = 1; // Einmalige Relation == '1'
      Fachobjekt partner = null;
      Objektart partnerAusArt = oa;
      while (c-- > 0)
      {
        if (suggested)
          partner = FindePartner(partnerAusArt, fObj, excluded);
        else
        {
          // Erzeuge ein Fachobjekt, welches den Anderen referenziert
          // Partner-Objektart ist konkret instantiierbar, authentische Klasse
          // nehmen
          if (!oa.IstInstanzierbar())
          {
            // Suche Subklasse, die instantiierbar ist und nimm eine zufällig
            ArrayList tmp = new ArrayList();
            List<Objektart> tmpList = new List<Objektart>();
            Navigator.GibAlleUnterklassen(oa, ref tmp);
            foreach (Objektart o in tmp)
            {
              if (o.IstInstanzierbar())
                tmpList.Add(o);
            }
            if (tmpList.Count > 0)
            {
              var z = new List<int>(2);
              z.Add(1);
              z.Add(tmpList.Count);
              int index = prms.Zufallswert(z);
              partnerAusArt = tmpList[index - 1];
            }
            else
            {
              done = false;
              return true; // falls Dummy-Objektart die Relation hat
            }
          }
          // Neues Fachobjekt fuer Partner
          partner = bestand2.FuegeHinzu(partnerAusArt);

          // A partner marked as a reference is skipped by Verarbeite(Fachobjekt, …), so only its
          // Fachkennung is set.
          if (useOnlyFachkennung)
          {
            partner.SetzeReferenz(true);
            // Besorge die Fachkennung
            string fkz = VerarbeiteFachkennung(partnerAusArt);
            partner.Setze("Fachkennung", AnyType.Erzeuge(fkz));
          }
        } // end of if

        // No reusable partner was found. A new one is created only while the type's count is below
        // the profile maximum. Otherwise partner stays null and the relation is left unset.
        if (partner == null)
        {
          int max = (int)(kardinalität[1]);
          if (bestand2.GibAnzahlObjekte(partnerAusArt.GibName()) < max)
          {
            suggested = false;
            partner = bestand2.FuegeHinzu(partnerAusArt);
          }
          else
            break;
        }
        else
        {
          // A reused partner is kept while its inverse property still has room. A unique inverse
          // that is already set, or a full inverse, leads to a new partner where the type's
          // maximum allows it.
          if (suggested && inverseProperty != null)
          {
            // setze ein Rücksprungfachobjekt: -> Programmabschnitt __3__
            // 1. Testen, ob die inverse Eigenschaft belegt werden kann, d.h.,
            //    das Master-Fachobjekt nur ein kleineres Minimum als Maximum
            //    voll sein kann, wobei die Min..Max = Kardinalität
            AnyType any = partner.Gib(inverse);
            if (any.IstUnbelegt())
              break;
            int anzahl = any.GibAnzahl();
            if (inverseProperty.IstEindeutig() && anzahl > 0) // bei Bedarf neues Partnerobjekt hinzufügen
            {
              if (bestand2.GibAnzahlObjekte(partnerAusArt.GibName()) < (int)kardinalität[1])
              {
                suggested = false;
                partner = bestand2.FuegeHinzu(partnerAusArt);
                break;
              }
            }
            if (anzahl < (int)inverseProperty.GibKardinalitaet()[1])
              break;
            if (c > 0)
              excluded.Add(partner);
            partner = null;
            // 2. Testen, ob die zweite mehrwertige Eigenschaft (überhaupt) belegt
            // werden kann, d.h., überprüfe Min/Max des belegenden Fachobjekts
            Eigenschaft ep;
            Enumerator ie = GibEigenschaftsEnumerator(eigList, profil, out ep);
            var kardi = Navigator.IstInEnumerator(ie, prop, eigList) ? profil.GibKardinalitaet(ie) : profil.GibKardinalitaet(prop);
            if ((int)kardi[0] > 0)
            {
              int max = (int)(kardinalität[1]);
              if (bestand2.GibAnzahlObjekte(partnerAusArt.GibName()) < max)
              {
                suggested = false;
                partner = bestand2.FuegeHinzu(partnerAusArt);
                break;
              }
              // Hiermit ist sichergestellt, dass eine Belegung bis zum oberen
              // Limit nicht möglich ist -> Kondition im Programmabschnitt __1__
              // -> andernfalls auch hier immer ungültig, wenn nicht onlyFachobjekt == true
            }
            else if (!onlyFachobjekt)
              break;
          }
          break; // while
        }
      } // end of while

      if (partner == null)
      {
        done = false;
        return true;
      }

      AnyType rel = AnyType.Erzeuge(partner);
      fObj.FuegeHinzu(propertyName, rel);
      ((OklabiObjekt)rel).Vernichte();
      // Reused partners are already filled. Only newly created partners are processed recursively
      // below.
      if (suggested)
        return true;

      if (oa.IstSchluesseltabelle())
      {
        return VerarbeiteSchlüsseltabelle(partner, prop, eigList);
      }
      else
      {
        // Conceptual types keep the current property path so path-specific profile rules still
        // apply. Any other partner starts a fresh path.
        return Verarbeite(partner, oa.IstKonzeptionell() ? eigList : new List<Eigenschaft>(), oArtList);
      }
    }

    /// <summary>
    /// A few known type names get fixed key strings. Any other type gets a new GUID string, so keys
    /// differ between calls.
    /// </summary>
    private string VerarbeiteFachkennung(Objektart oa)
    {
      // n-Fachobjekt kommt aus der STRA als bekanntem Schema
      string n = oa.GibName();
      if (n.Equals("Abschnitt"))
        return "4903056A4903055O";
      else if (n.Equals("Ast"))
        return "5405007GF";
      else if (n.Equals("Strasse"))
        return "B43n";
      else if (n.Equals("Nullpunkt"))
        return "5301033P";
      else if (n.Equals("Netzknoten"))
        return "5301033";
      return Guid.NewGuid().ToString();
    }

    private bool VerarbeiteSchlüsseltabelle(Fachobjekt fObj, Eigenschaft prop, List<Eigenschaft> eigList)
    {
      Eigenschaft master;
      Enumerator e = GibEigenschaftsEnumerator(eigList, profil, out master);
      bool assoziationInListe = Navigator.IstInEnumerator(e, prop, eigList);
      Objektart oa = fObj.GibObjektart();
      // An allowed-entry count of 0 from the profile means the profile does not restrict the
      // entries.
      int umfang = assoziationInListe ? profil.GibAnzahlEintraege(oa, e) : profil.GibAnzahlEintraege(oa, prop);
      var z = new List<int>(2);
      z.Add(1);
      z.Add(umfang);
      AnyType eintraege;
      int index;
      if (umfang == 0)
      {
        // Es können 'eigene' Eintragungen vorgenommen werden
        if (oa.IstErweiterbar())
        {
          foreach (Eigenschaft item in oa.GibEigenschaften(true))
          {
            if (item.IstKennung() || item.IstLangtext())
            {
              eigList.Insert(0, item);
              bool rv = VerarbeiteBasisdatentyp(fObj, item, item.GibTyp(), eigList);
              eigList.RemoveAt(0);
              if (!rv)
                return false;
            }
          }
          return true;
        }

        // Otherwise an entry is drawn from all entries of the key table.
        eintraege = oa.GibEintraege();
        umfang = eintraege.GibAnzahl();
        z[1] = umfang;
      }
      else
        eintraege = assoziationInListe ? profil.GibEintraege(oa, e) : profil.GibEintraege(oa, prop);
      // index lies in 1..umfang and selects entry index - 1. An empty table copies nothing.
      index = prms.Zufallswert(z);
      if (eintraege.GibAnzahl() >= index)
      {
        // Stattdessen sinnvolle Parameter belegen:
        Fachobjekt satz = eintraege.GibBei<Fachobjekt>(index - 1);
        // Relation:
        foreach (Eigenschaft item in oa.GibEigenschaften(true))
        {
          // Only the properties set in the chosen entry are copied onto the object.
          if (!item.IstKuenstlich() && !item.IstImplizit()) // in diesem Fall darf es sowieso nur eine Relation geben!
          {
            var property = item.GibName();
            AnyType any = satz.Gib(property);
            if (!any.IstUnbelegt())
              fObj.Setze(property, any);
          }
        }
      }
      eintraege.Vernichte();
      return true;
    }
  } // end of class
} // end of namespace
