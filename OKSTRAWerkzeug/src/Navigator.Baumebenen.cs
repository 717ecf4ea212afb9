/*
 * Maintains the navigator's profile tree: it builds child nodes on demand and writes edits back
 * into the tree's data. ErstelleNächsteEbene fills an empty node from its Tag, which may be a
 * business object, an object type, a property, a sorted list of object types or a list of allowed
 * values. It stops two levels below the starting call. In profile mode each property node carries
 * a ProfilEintrag whose cardinality, bounds, lengths, pattern and reference kind come from the
 * edited profile. When the node lies under a chain of property nodes, those values are read
 * through an enumerator for that chain, which GibEigenschaftsEnumerator and IstInEnumerator find
 * together. RegistriereÄnderung handles later edits: it copies each new value into the node's
 * ProfilEintrag and its Besitzer, keeps a sticky Modifiziert flag, and refreshes the selected
 * node's register and colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Ein NavigatorBaum enthält als Tags in den Knoten Objekte, 
	/// die die Oberfläche darstellen.
	/// </summary>
	public partial class Navigator : ExplorerDialog
	{
	  /// <summary>
		/// Übernimmt die Änderung am Knoten im Profil.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		private void RegistriereÄnderung(object o, WertGeändertEventArgs e)
		{
			// Only ProfilEintrag senders are handled; the branch is then chosen by the type of the
			// wrapped Eintrag: Profil, Eigenschaft, Objektart or Fachobjekt.
			if(NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
			{
				try
				{
					// The whole update runs inside try so that any failure, including a failed
					// cast of e.Wert, ends in the error box below rather than escaping the event.
					ProfilEintrag navObjekt = o as ProfilEintrag;
					if(NavigatorObjekt.PrüfeTyp(navObjekt.Eintrag,typeof(Profil)))
					{
						// Modifiziert is sticky: once true it is never reset here, so setting a
						// value back to its original still counts as modified.
						if(!navObjekt.Modifiziert)
							navObjekt.Modifiziert = !Object.Equals(navObjekt.Wert, e.Wert);
						navObjekt.Wert = e.Wert;
            // For a profile entry the new value is its name, so a selected node labelled "Profil
            // …" is relabelled to match.
            if (explorerDialogBaum.SelectedNode != null && explorerDialogBaum.SelectedNode.Text.StartsWith("Profil "))
              explorerDialogBaum.SelectedNode.Text = "Profil " + e.Wert.ToString();
					}
					else if(NavigatorObjekt.PrüfeTyp(navObjekt.Eintrag,typeof(Eigenschaft)))
					{
						// Every case follows one pattern: set the sticky Modifiziert flag, pass it
						// up to Besitzer unless Besitzer is already modified, store the value on
						// the entry and on Besitzer, then refresh the register of the selected
						// node.
						switch(navObjekt.Property)
						{
							case EigenschaftProperty.minKard :
							case EigenschaftProperty.maxKard :
								// kard holds the schema cardinality of the property, with minimum
								// at index 0 and maximum at index 1. It is used below to tell
								// whether the profile departs from the schema.
								ArrayList kard = (navObjekt.Eintrag as Eigenschaft).GibKardinalitaet();
                // minKard and maxKard share one case, so e.Typ decides which bound is being
                // edited.
                if (e.Typ == EintragArt.KardMin)
                {
                  if(!navObjekt.Modifiziert)
                  {
                    navObjekt.Modifiziert = !Object.Equals(navObjekt.KardMin, e.Wert);
                    if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
                      navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
                  }
                  // e.Wert is cast to int, so a cardinality edit must deliver an int; anything
                  // else throws and is reported by the catch below.
                  navObjekt.KardMin = (int)e.Wert;
                  if(navObjekt.Besitzer != null)
                    navObjekt.Besitzer.KardMin = navObjekt.KardMin;
                  FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
                }
                else if (e.Typ == EintragArt.KardMax)
                {
                  if (!navObjekt.Modifiziert)
                  {
                    navObjekt.Modifiziert = !Object.Equals(navObjekt.KardMax, e.Wert);
                    if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
                      navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
                  }
                  navObjekt.KardMax = (int)e.Wert;
                  if (navObjekt.Besitzer != null)
                    navObjekt.Besitzer.KardMax = navObjekt.KardMax;
                  FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
                }
                // The node colour encodes the result. KardMax 0 means the property is switched off
                // and is drawn inactive. Any other departure from the schema cardinality is drawn
                // in kardColor. For example, with schema [0,1], setting KardMin to 1 gives
                // kardColor, and setting KardMax to 0 gives inactiveColor.
                explorerDialogBaum.SelectedNode.ForeColor = (navObjekt.KardMax == 0) ? 
                  inactiveColor : 
                  !((int)kard[0] == navObjekt.KardMin && (int)kard[1] == navObjekt.KardMax) ? 
                  kardColor : 
                  explorerDialogBaum.ForeColor;
								break;
							case EigenschaftProperty.minLaenge :
								if(!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.MinLaenge, e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								// The entry's own MinLaenge is set first, and only then is the
								// Besitzer's pair checked.
								navObjekt.MinLaenge = (int)e.Wert;
								if(navObjekt.Besitzer != null)
                {
                  // If the Besitzer's minimum and maximum length are both 0, its maximum is raised
                  // to int.MaxValue before the minimum changes. The same rule is applied when
                  // nodes are built, so a new minimum is never paired with a maximum of 0.
                  if(navObjekt.Besitzer.MinLaenge == 0 && navObjekt.Besitzer.MaxLaenge == 0)
                    navObjekt.Besitzer.MaxLaenge = int.MaxValue; // Konsistenz
                  navObjekt.Besitzer.MinLaenge = navObjekt.MinLaenge;
                }
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
								break;
							case EigenschaftProperty.maxLaenge :
								if(!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.MaxLaenge, e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								navObjekt.MaxLaenge = (int)e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.MaxLaenge = navObjekt.MaxLaenge;
                // This adjustment applies to every type except eTyp.String. A maximum of 0 forces
                // the minimum from 0 to 1 on entry and Besitzer. A non-zero maximum puts a minimum
                // of exactly 1 back to 0. Any other minimum is left as it is.
                if(!(navObjekt.Eintrag as Eigenschaft).GibTyp().Equals(eTyp.String))
                {
                  if(navObjekt.MaxLaenge == 0)
                  {
                    if(navObjekt.Besitzer.MinLaenge == 0)
                    {
                      navObjekt.MinLaenge = 1;
                      navObjekt.Besitzer.MinLaenge = 1;
                    }
                  }
                  else
                  {
                    if (navObjekt.Besitzer.MinLaenge == 1)
                    {
                      navObjekt.MinLaenge = 0;
                      navObjekt.Besitzer.MinLaenge = 0;
                    }
                  }
                }
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
			  break;
							case EigenschaftProperty.Muster :
								if(!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.Muster, e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								navObjekt.Muster = (string)e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.Muster = navObjekt.Muster;
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
				break;
							case EigenschaftProperty.Obergrenze :
                // A node may not have fetched its own bounds yet. In that case it takes the
                // Besitzer's Maximum, so the writes below change that same object.
                if (navObjekt.Maximum == null && navObjekt.Besitzer != null)
                  navObjekt.Maximum = navObjekt.Besitzer.Maximum;
								if(!navObjekt.Modifiziert)
								{
									// Index 0 of Maximum holds the bound value, while the
									// ObergrenzeFlagge case below uses index 1 for the flag.
									// Minimum is laid out the same way.
									navObjekt.Modifiziert = !Object.Equals(navObjekt.Maximum[0], e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								navObjekt.Maximum[0] = e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.Maximum[0] = e.Wert;
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
								break;
							// Only the flag slot changes here; the value in index 0 is not
							// touched.
							case EigenschaftProperty.ObergrenzeFlagge :
								if(navObjekt.Maximum == null && navObjekt.Besitzer != null)
									navObjekt.Maximum = navObjekt.Besitzer.Maximum;
								if(!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.Maximum[1], e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								navObjekt.Maximum[1] = (bool)e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.Maximum[1] = e.Wert;
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
				break;
							case EigenschaftProperty.Untergrenze :
								if(navObjekt.Minimum == null && navObjekt.Besitzer != null)
									navObjekt.Minimum = navObjekt.Besitzer.Minimum;
								if(!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.Minimum[0], e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								navObjekt.Minimum[0] = e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.Minimum[0] = e.Wert;
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
				break;
							case EigenschaftProperty.UntergrenzeFlagge :
								if(navObjekt.Minimum == null && navObjekt.Besitzer != null)
									navObjekt.Minimum = navObjekt.Besitzer.Minimum;
								if(!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.Minimum[1], e.Wert);
									if (navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								navObjekt.Minimum[1] = e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.Minimum[1] = e.Wert;
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
				break;
							case EigenschaftProperty.fachid :
								if (!navObjekt.Modifiziert)
								{
									navObjekt.Modifiziert = !Object.Equals(navObjekt.Fachid, e.Wert);
									if(navObjekt.Besitzer != null && !navObjekt.Besitzer.Modifiziert)
										navObjekt.Besitzer.Modifiziert = navObjekt.Modifiziert;
								}
								// The reference kind is stored as a Verweistyp, so e.Wert must be
								// one.
								navObjekt.Fachid = (Verweistyp)e.Wert;
								if(navObjekt.Besitzer != null)
									navObjekt.Besitzer.Fachid = (Verweistyp)e.Wert;
				FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
							  break;
						}
					}
					else if(NavigatorObjekt.PrüfeTyp(navObjekt.Eintrag,typeof(Objektart)))
					{
						// Object type entries track only cardinality. Unlike properties, they have
						// no Besitzer to pass changes to.
						if(e.Typ == EintragArt.KardMin)
						{
							if (!navObjekt.Modifiziert)
								navObjekt.Modifiziert = !Object.Equals(navObjekt.KardMin,e.Wert);
							navObjekt.KardMin = (int)e.Wert;
              FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
						}
						else if(e.Typ == EintragArt.KardMax)
						{
							if (!navObjekt.Modifiziert)
								navObjekt.Modifiziert = !Object.Equals(navObjekt.KardMax,e.Wert);
							navObjekt.KardMax = (int)e.Wert;
              FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
						}
					}
					else if(NavigatorObjekt.PrüfeTyp(navObjekt.Eintrag,typeof(Fachobjekt)))
					{
            // For a business object the edit is a rename: e.AlterWert holds the old node text and
            // e.Wert the new one, and both are cast to string.
            Fachobjekt fob = navObjekt.Eintrag as Fachobjekt;
						string zwert = (string)e.AlterWert;
						string ewert = (string)e.Wert;
						// Collects the nodes of this object's type that still show the old text,
						// so every place the object appears is relabelled, not only the selected
						// node.
						ArrayList knoten = GibObjektartKnoten(fob.GibObjektart(), false, true, zwert, false);
						try
						{
							// BeginUpdate stops the tree redrawing for each relabelled node.
							// EndUpdate sits in finally so drawing resumes even if a relabel
							// throws.
							explorerDialogBaum.BeginUpdate();
							foreach(TreeNode k in knoten)
							{								
								k.Text = ewert;
							}
						}
						finally
						{
							explorerDialogBaum.EndUpdate();
						}
            // The rename is passed on to the object itself only after the tree labels have been
            // changed.
            BenenneObjektUm(fob, zwert, ewert);
					}
				}
        catch (Exception ex)
				{
          // Ausnahme exceptions supply their own message text; all other exceptions use Message.
          // e.Wert is null-guarded because it may be what caused the failure.
          string s = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
          OKSTRAWerkzeug.MessageBoxShow("Fehler bei Änderung einer Profileigenschaft " + e.Wert?.ToString() +
            " Meldung lautet:\n" + s, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
				}
			}
		}
    /// <summary>
    /// Prüft, ob es sich bei dem Elternknoten des übergebenen Knotens um eine Objektart handelt
    /// </summary>
    /// <param name="knoten"></param>
    /// <returns></returns>
    private bool TesteAufObjektart(TreeNode knoten)
    {
      // A null node or a root node has no parent to test and gives false.
      if (knoten != null && knoten.Parent != null)
      {
        // The parent's Tag may be a bare Objektart or a ProfilEintrag wrapping one, and both count
        // as an object type.
        if (knoten != null && knoten.Parent != null)
          if(!NavigatorObjekt.PrüfeTyp(knoten.Parent.Tag, typeof(ProfilEintrag)))
            if (NavigatorObjekt.PrüfeTyp(knoten.Parent.Tag, typeof(Objektart)))
              return true;
            else
              return false;
          else
            if (NavigatorObjekt.PrüfeTyp((knoten.Parent.Tag as ProfilEintrag).Eintrag,typeof(Objektart)))
              return true;
            else
              return false;
      }
      // Reached only when there is no parent.
      return false;
    }
    /// <summary>
    /// Prüft, ob die Eigenschaft zusammen mit der übergebenen Eigenschaftsliste im Enumerator enthalten ist.
    /// </summary>
    /// <param name="enumer"></param>
    /// <param name="prop"></param>
    /// <param name="eigList"></param>
    /// <returns></returns>    
    static public bool IstInEnumerator(Enumerator enumer, Eigenschaft prop, List<Eigenschaft> eigList)
    {
      // Any null argument gives false, which makes callers fall back to the plain property instead
      // of the path enumerator.
      if (enumer == null || prop == null || eigList == null)
        return false;
      // eigList is the property path, nearest first and root last; callers may put prop at index
      // 0. The last element is the root that produced enumer, so matching starts at Count-2 and
      // treffer starts at 1.
      int oid = prop.GibOID();
      int position = 0;
      bool erstesIstProp = false;
      // erstesIstProp tells whether the path already starts with prop. If it does, prop is matched
      // as the last path element, and the separate search for prop after the path is skipped.
      if (eigList.Count > 0 && eigList[0].GibOID() == oid)
        erstesIstProp = true;
      bool propGefunden = false;
      // The path is matched backwards, from just below the root toward index 0, as an ordered
      // subsequence of the enumeration. Each hit moves i down one and adds one to treffer.
      int i = eigList.Count > 1 ? eigList.Count - 2 : -1;
      int treffer = 1;
      int endIndex = -1;
      Eigenschaft eig;
      List<Eigenschaft> eigenschaften = new List<Eigenschaft>();
      List<int> oidPositionen = new List<int>();
      // ZumAnfang rewinds the enumerator, so the caller's current position does not matter and the
      // same enumerator can be scanned twice.
      enumer.ZumAnfang();
      while (enumer.MoveNext())
      {
        eig = (Eigenschaft)enumer.Current;
        eigenschaften.Add(eig);
        if (eig.GibOID() == oid)
          oidPositionen.Add(position);
        // Example: eigList [P, A, R], where P is prop, and an enumeration X, A, Y, P. A at
        // position 1 makes treffer 2. P at position 3 makes treffer 3, which equals Count, so
        // endIndex is 3.
        if (i > -1)
        {
          if (eig.GibOID() == eigList[i].GibOID())
          {
            i--;
            ++treffer;
            if (treffer == eigList.Count)
            {
              endIndex = position;
            }
          }
        }
        else if (!erstesIstProp && !propGefunden)
        {
          // When prop is not part of the path, it has to appear after the whole path has matched.
          // treffer then reaches Count+1. With eigList [R] and prop at position 4, endIndex
          // becomes 4.
          if (eig.GibOID() == oid)
          {
            propGefunden = true;
            ++treffer;
            if (treffer == eigList.Count + 1)
            {
              endIndex = position;
            }
          }
        }
        ++position;
      }
      // Both conditions must hold: prop must occur somewhere in the enumeration, and the path must
      // have produced an endIndex.
      int index = oidPositionen.Count > 0 ? endIndex : -1;
      if (index == -1)
        return false;
      // The second pass rewinds again and returns true once it reaches position index. It returns
      // false only if this pass yields fewer elements than the first.
      enumer.ZumAnfang();
      position = 0;
      while (enumer.MoveNext())
      {
        eig = (Eigenschaft)enumer.Current;
        if (position++ == index)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Erstellt die nächste Ebene aufgrund des "tiefe"-Wertes und
    /// der Anfangssituation (Fachobjekt, Objektart). Um mögliche Endlosschleifen
    /// zu vermeiden, ist die maximale Tiefe 2.
    /// 
    /// Es wird die Startsituation vom knoten.Tag ermittelt und je nach Startsituation
    /// werden die Unterknoten erzeugt.
    /// </summary>
    /// <param name="tiefe">Ebene des Baumes (wird zur Vermeidung von Endlosschleifen bei Rekursion benutzt,
    /// Aufruf dieser Methode mit 0)</param>
    /// <param name="knoten">aktuell verwalteter Knoten im aktuellen Baum</param>
    private void ErstelleNächsteEbene(int tiefe, TreeNode knoten)
    {
      // tiefe above 1 stops the recursion, so one call with 0 reaches at most two levels below the
      // node. This limits endless expansion through cyclic references.
      if (tiefe > 1 || knoten == null)
        return;
      // A node that already has children is not rebuilt; the recursion goes down into the children
      // instead, so an earlier expansion is kept.
      if(knoten.Nodes.Count > 0)
      {
        foreach(TreeNode k in knoten.Nodes)
        {
          ErstelleNächsteEbene(tiefe + 1, k);
        }
      }
      else
      {
        // A ProfilEintrag tag is unwrapped, so the branches below test the wrapped object.
        // neuerEintrag keeps the wrapper for the colour step near the end.
        object t = knoten.Tag;
        ProfilEintrag neuerEintrag = null;
        if (NavigatorObjekt.PrüfeTyp(t, typeof(ProfilEintrag)))
        {
          neuerEintrag = (ProfilEintrag)t;
          t = neuerEintrag.Eintrag;
        }
        TreeNode uk = null;
        // With no tool present, origin prefixes are shown, recursive references are not followed
        // and error marking is off.
        bool herkunft = tool != null ? tool.ZeigeHerkunft : true;
        bool rekursiv = tool != null ? tool.ZeigeRekursive : false;
        bool zeigeFehler = tool != null ? tool.ZeigeFehler : false;
        // einschränkende Enumeratoren für Profileigenschaften
        Oklabi_NET.Eigenschaft wurzelEigenschaft = null;
        Enumerator eigEnum = null;
        // Hilfsliste zur Behandlung mehrstufiger Profileigenschaften
        // z.B. von zugelassenen Objektarten für zugelassene Objektart
        List<Oklabi_NET.Eigenschaft> eigList = null;
        // Business objects and object types share one branch. zumProfil is true only for an object
        // type, which turns on profile mode with ProfilEintrag children.
        if (NavigatorObjekt.PrüfeTyp(t, typeof(Fachobjekt)) || NavigatorObjekt.PrüfeTyp(t, typeof(Objektart)))
        {
          Fachobjekt fo = null;
          Objektart oa = null;
          string fachText = "";
          bool zumProfil = false;
          Profil prof = null;
          bool tabelleInteressiert = false;
          bool klassenFilter = true;
          // A business object is reached by its own object type. It switches to table mode when
          // the node or its parent sits under an object type.
          if (NavigatorObjekt.PrüfeTyp(t, typeof(Fachobjekt)))
          {
            fo = (Fachobjekt)t;
            oa = fo.GibObjektart();
            fachText = zeigeFehler ? PrüfeObjekt(fo) : "";
            // TesteAufObjektart is called on the node and on its parent, so table mode applies one
            // or two levels below an object type.
            if(TesteAufObjektart(knoten) || TesteAufObjektart(knoten.Parent))
            {
              tabelleInteressiert = true;
            }
          }
          else
          {
            // Object type nodes are profile nodes. Key tables and enumerations go to table mode
            // instead of listing properties.
            oa = (Objektart)t; 
            zumProfil = true;
            // vorherige Ebene ist die Objektart bei Schluesseltabellen oder Aufzaehlungen
            tabelleInteressiert = oa.IstSchluesseltabelle() || oa.IstAufzaehlung() ;
            // All profile values below come from the profile being edited.
            prof = Navigator.EditiertesProfil;

            // When the object type hangs under a property node, it is expanded only if it is
            // conceptual and its name does not already appear higher up the path.
            if (knoten.Parent != null && NavigatorObjekt.PrüfeTyp(knoten.Parent.Tag, typeof(ProfilEintrag)))
            {
              if(NavigatorObjekt.PrüfeTyp((knoten.Parent.Tag as ProfilEintrag).Eintrag, typeof(Eigenschaft)))
              {
                klassenFilter = oa.IstKonzeptionell();
                if (klassenFilter)
                {
                  TreeNode kn;
                  // The ancestor walk stops at the first node whose text starts with "Schema". A
                  // same-named ancestor below that point turns expansion off, which breaks type
                  // cycles such as A → property → A.
                  string name = knoten.Text;
                  kn = knoten;
                  while (kn.Parent != null)
                  {
                    kn = kn.Parent;
                    if (kn.Text.StartsWith("Schema"))
                      break;
                    if (kn.Text == name)
                    {
                      klassenFilter = false;
                      break;
                    }
                  }
                }
                // The path enumerator is fetched only when this node will actually be expanded.
                if (klassenFilter)
                {
                  // Profileigenschaften auf Objektart für jede Eigenschaft erfragen
                  eigEnum = this.GibEigenschaftsEnumerator(knoten, prof, ref wurzelEigenschaft, out eigList);
                }
              }
            }
          }
          // When klassenFilter is false, the node gets no children.
          if (klassenFilter)
          {
            if (!tabelleInteressiert)
            {
              // With no error text for this object, error marking is turned off for all its
              // properties.
              if (fachText.Length == 0) zeigeFehler = false;
              ArrayList al = oa.GibEigenschaften(true);
              bool zeigeLeereRelationen = tool != null ? tool.ZeigeLeereRelationenBaum : true;
              bool zeigeInverse = tool != null ? tool.ZeigeInverse : true;
              // zeigeImpl is true when implicit properties are not to be shown, so the filter
              // below skips implicit properties in exactly that case.
              bool zeigeImpl = tool != null ? !tool.ZeigeImplizit : true;
              foreach (Eigenschaft ei in al)
              {
                // In profile mode, hidden inverse properties, implicit properties that are not
                // shown, and artificial properties are left out.
                if (zumProfil && ((ei.IstInvers() && !zeigeInverse) ||
                                  (ei.IstImplizit() & zeigeImpl)  ||
                                   ei.IstKuenstlich()))
                  continue;
                eTyp et = ei.GibTyp();
                // Outside profile mode, only object-valued properties are listed, since those are
                // the only ones leading to further objects.
                if (!zumProfil && et != eTyp.Fachobjekt) 
                  continue;
                Objektart assoc = et == eTyp.Fachobjekt ? ei.GibAssoziation() : null;
                string eigName = ei.GibName();
                // A property is marked red when its name occurs in the object's error text.
                bool rot = zeigeFehler ? fachText.IndexOf(eigName) >= 0 : false;
                // In profile mode, an object-valued property is red when its target type is not
                // allowed. It turns back to normal if the owning type is allowed and any subclass
                // of the target, at any depth, is allowed.
                if (zumProfil & zeigeLeereRelationen && et == eTyp.Fachobjekt)
                {
                  rot = !IstZugelassen(assoc);
                  // und wenn nicht anders zugelassen
                  if (rot && IstZugelassen(oa))
                  {
                    ArrayList unterklassen = new ArrayList();
                    GibAlleUnterklassen(assoc, ref unterklassen);
                    foreach (Objektart o in unterklassen)
                    {
                      if (IstZugelassen(o))
                      {
                        rot = false;
                        break;
                      }
                    }
                  }
                }
                // For non-object properties, redness follows whether the owning object type is
                // allowed.
                if (zumProfil && et != eTyp.Fachobjekt) 
                  rot = !IstZugelassen(oa);
                // A node is created if it is red, if empty relations are shown, if the object
                // holds at least one value for it, or, in profile mode, if it is plain-valued or
                // its target type is allowed.
                if(rot || zeigeLeereRelationen ||
                    (fo != null &&
                      fo.Gib(eigName).GibAnzahl() > 0) ||
                    (zumProfil &&
                    (et != eTyp.Fachobjekt || IstZugelassen(assoc))))
                {
                  string herkKuerzel = 
                    !herkunft ? "" : ei.GibHerkunft().GibName() + ":"; 
                  if(zumProfil)
                  {
                    // The property is put at the head of the path only for the IstInEnumerator
                    // check, then removed again, so eigList stays unchanged for the next property
                    // in the loop.
                    if (eigList != null) eigList.Insert(0, ei);
                    bool imEnumerator = IstInEnumerator(eigEnum, ei, eigList);
                    if (eigList != null) eigList.RemoveAt(0);
                    ProfilEintrag neu = new ProfilEintrag(ei, EintragArt.Eigenschaft);
                    //Rückgabe: kardmin, kardmax, kannfehlen, kardfehler

                    ArrayList kard = imEnumerator ?
                        prof.GibKardinalitaet(eigEnum) :
                        prof.GibKardinalitaet(ei);
                    // kard is read from the path enumerator when the property is part of that
                    // path, and from the property itself otherwise. Index 0 is the minimum and
                    // index 1 the maximum.
                    neu.KardMin = (int)kard[0];
                    neu.KardMax = (int)kard[1];
                    // Wert stores the red state as an int: 0 means not allowed and 1 means
                    // allowed. The colour step later compares it with 1.
                    neu.Wert = rot ? 0 : 1;
                    eTyp typ = ei.GibTyp();
                    // Which profile values are loaded depends on the type: bounds for numbers;
                    // bounds and lengths for StringGeo and SQLString; pattern and lengths for
                    // String; reference kind for object references. Any other type gets only
                    // cardinality.
                    switch (typ)
                    {
                      case eTyp.Ganzzahl :
                      case eTyp.Gleitkommazahl:
                      neu.Maximum = imEnumerator ?
                              prof.GibObergrenze(eigEnum) :
                              prof.GibObergrenze(ei);
                      neu.Minimum = imEnumerator ?
                              prof.GibUntergrenze(eigEnum) :
                              prof.GibUntergrenze(ei);
                        break;
                      case eTyp.StringGeo :
                      case eTyp.SQLString :
                        neu.Maximum = imEnumerator ?
                                prof.GibObergrenze(eigEnum) :
                                prof.GibObergrenze(ei);
                        neu.Minimum = imEnumerator ?
                                prof.GibUntergrenze(eigEnum) :
                                prof.GibUntergrenze(ei);
                        neu.MaxLaenge = imEnumerator ?
                                prof.GibLaenge(eigEnum) :
                                prof.GibLaenge(ei);
                        neu.MinLaenge = imEnumerator ?
                                prof.GibLaengeMin(eigEnum) :
                                prof.GibLaengeMin(ei);
                        // Same consistency rule as in RegistriereÄnderung: a minimum and maximum
                        // length of 0 together become a maximum of int.MaxValue.
                        if(neu.MinLaenge == 0 && neu.MaxLaenge == 0)
                          neu.MaxLaenge = int.MaxValue; // Konsistenz
                        break;
                      case eTyp.String :
                        neu.Muster = imEnumerator ?
                            prof.GibMuster(eigEnum) :
                            prof.GibMuster(ei);
                        neu.MinLaenge = imEnumerator ?
                                prof.GibLaengeMin(eigEnum) :
                                prof.GibLaengeMin(ei);
                        neu.MaxLaenge = imEnumerator ?
                                prof.GibLaenge(eigEnum) :
                                prof.GibLaenge(ei);
                        break;
                      case eTyp.Fachobjekt :
                        // NurKennungen is checked first, so if the profile allows both kinds, only
                        // identifiers win. If neither applies, the kind stays Unbekannt and Fachid
                        // is left unset.
                        Verweistyp fachart = Verweistyp.Unbekannt;
                        if(imEnumerator)
                        {
                          // Enumerator-mehrstufige Eigenschaft
                          if (prof.ErlaubtNurFachkennung(eigEnum))
                            fachart = Verweistyp.NurKennungen;
                          else if (prof.ErlaubtNurFachobjekt(eigEnum))
                            fachart = Verweistyp.NurInstanzen;
                        }
                        else
                        {
                          // Eigenschaft einfach 
                          if (prof.ErlaubtNurFachkennung(ei))
                            fachart = Verweistyp.NurKennungen;
                          else if (prof.ErlaubtNurFachobjekt(ei))
                            fachart = Verweistyp.NurInstanzen;
                        }
                        if (!fachart.Equals(Verweistyp.Unbekannt))
                          neu.Fachid = fachart;
                        break;
                    }
                    // The new profile node is expanded one level deeper right away, within the
                    // depth limit.
                    uk= ErzeugeUnterKnoten(knoten, neu, herkKuerzel + eigName, 
                      rot, true, true);
                    ErstelleNächsteEbene(tiefe + 1, uk);
                  }
                  else
                  {
                    // Outside profile mode, the node's tag is the Eigenschaft itself, not a
                    // ProfilEintrag.
                    uk= ErzeugeUnterKnoten(knoten, ei, herkKuerzel + eigName, 
                      rot, true, zumProfil);
                    ErstelleNächsteEbene(tiefe + 1, uk);
                  }
                }
              }
            }
            else if(zumProfil)
            {
              // In table mode under a profile, the rows of the key table or enumeration become the
              // children.
              if (oa.IstSchluesseltabelle() || oa.IstAufzaehlung())
              {
                // vorherige Ebene ist die Objektart bei Schluesseltabellen oder Aufzaehlungen
                try
                {
                  // An exception from EnumeriereTabelle is caught here and does not stop the rest
                  // of the tree from being built.
                  uk = EnumeriereTabelle(knoten, tiefe, uk, oa, null, null, prof, eigList);
                }
                catch (Exception ex)
                {
                  string s = ex.Message;
                }
              }
            }
          }
        }
        else if (NavigatorObjekt.PrüfeTyp(t, typeof(Eigenschaft)))
        {
          // A property node under a business object lists that object's current value for the
          // property.
          if(NavigatorObjekt.PrüfeTyp(knoten.Parent.Tag, typeof(Fachobjekt)))
          {
            Fachobjekt F = (Fachobjekt)knoten.Parent.Tag;
            string fachText = zeigeFehler ? PrüfeObjekt(F) : "";
            Eigenschaft e = (Eigenschaft) t;
            string eigName = e.GibName();
            // The value is looked up by property name on the parent object, and its own type
            // decides how children are made.
            AnyType E = F.Gib(eigName);
            eTyp typ = E.GibTyp();
            // If any error text exists, all child references are marked red.
            if(typ == eTyp.Fachobjekt)
            {
              bool rot = zeigeFehler ? fachText.Length > 0 : false;
              if(!E.IstMehrwertig()) 
              {
                // A single reference gets one child. If the target already occurs up the path and
                // recursion is off, the child is created without a tag, so it cannot expand.
                Fachobjekt FRef = E.Gib<Fachobjekt>();
                bool erzeuge = rekursiv || !FindeRekursion(knoten, FRef);
                uk = ErzeugeUnterKnoten(knoten, erzeuge ? FRef : null, 
                  GibKnotenName(FRef), rot, true, false);
                if (erzeuge) ErstelleNächsteEbene(tiefe + 1, uk); else
                {
                  // That blocked child then gets the object's id as its Tag and a gray background
                  // to show it is a repeat.
                  uk.Tag = GibKnotenId(FRef);
                  uk.BackColor = Color.LightGray;
                }
              }
              else if(!E.IstGeordnet()) // ungeordnete Menge
              {
                // Multi-valued references come as a Hashtable when unordered and an ArrayList when
                // ordered. Both are handed to EnumeriereKnoten as plain enumerators.
                Hashtable enumer = E.Gib<Fachobjekt, Hashtable>();
                EnumeriereKnoten(enumer.GetEnumerator(), knoten, tiefe, rekursiv, false, rot, false);
              }
              else // geordnete Menge
              {
                ArrayList enumer = E.Gib<Fachobjekt, ArrayList>();
                EnumeriereKnoten(enumer.GetEnumerator(), knoten, tiefe, rekursiv, false, rot, false);
              }
            }
            else if(typ == eTyp.Koordinate)
            {
              bool rot = zeigeFehler ? fachText.Length > 0 : false;
              // Only single coordinates get a child node; multi-valued coordinates are not
              // expanded.
              if (!E.IstMehrwertig())
              {
                Koordinate k = E.Gib<Koordinate>();
                uk = ErzeugeUnterKnoten(knoten, k, "Koordinate", rot, true, false);
                ErstelleNächsteEbene(tiefe + 1, uk);
              }
            }
          }
          else if(TesteAufObjektart(knoten))
          {
            Eigenschaft e = t as Eigenschaft;
            Profil prof = Navigator.EditiertesProfil;
            // A property under an object type is expanded only when there is an edited profile.
            if(prof != null)
            {
              ArrayList kard;
              if(e.GibTyp() == eTyp.Fachobjekt)
              {
                Objektart assoc = e.GibAssoziation();
                // The path enumerator is fetched here so that allowances for subclasses and tables
                // can be checked in the context of the path.
                eigEnum = this.GibEigenschaftsEnumerator(knoten, prof, ref wurzelEigenschaft, out eigList);
                // If the target is a key table, its rows become the children; otherwise its
                // subclasses do.
                if(assoc.IstSchluesseltabelle()) // erzeuge Tabellenelemente
                {
                  try
                  {
                    uk = EnumeriereTabelle(knoten, tiefe, uk, null, e, eigEnum, prof, eigList);
                  }
                  catch(Exception ex)
                  {
                    string s = ex.Message;
                  }
                }
                else // erzeuge alle zugelassenen Subklassen
                {
                  // GibSubklassen fills a sorted map whose values are pairs: the Objektart at
                  // index 0 and a bool at index 1 that decides whether it is listed.
                  SortedList sl = new SortedList();
                  GibSubklassen(assoc, ref sl);
                  IDictionaryEnumerator deSubKlassen = sl.GetEnumerator();
                  while(deSubKlassen.MoveNext())
                  {
                    object[] subKlasse = (object[])deSubKlassen.Value;
                    if((bool)subKlasse[1])
                    {
                      Objektart obj = subKlasse[0] as Objektart;
                      ProfilEintrag neu = new ProfilEintrag(obj, EintragArt.Objektart);
                      // A subclass is red if it is not allowed overall, or not allowed by the
                      // profile. The profile check uses the path enumerator when the property
                      // matches the path.
                      bool knotenRot = !IstZugelassen(obj) || 
                        !(IstInEnumerator(eigEnum, e, eigList) ? 
                        prof.IstZugelassen(obj, eigEnum) :
                        prof.IstZugelassen(obj, e));
                      neu.Wert = knotenRot ? 0 : 1;
                      uk = ErzeugeUnterKnoten(knoten, neu, obj.GibName(), knotenRot, true, true);
                      ErstelleNächsteEbene(tiefe + 1, uk);
                    }
                  }
                }
              }
              // This colour step runs for every object-type property when a profile exists,
              // whether or not it is object-valued. It uses the same rule as RegistriereÄnderung,
              // and it also greys the node out when Wert is not 1.
              kard = e.GibKardinalitaet();
              knoten.ForeColor = (neuerEintrag.KardMax == 0 || !Object.Equals(neuerEintrag.Wert, 1)) ? 
                              inactiveColor : 
                              !((int)kard[0] == neuerEintrag.KardMin && (int)kard[1] == neuerEintrag.KardMax) ? 
                              kardColor : 
                              explorerDialogBaum.ForeColor;
            }
          }
        }
        else if (NavigatorObjekt.PrüfeTyp(t, typeof(SortedList)))
        {
          // A SortedList tag holds StatusListe entries, each giving an object type, its allowed
          // flag and its cardinality.
          SortedList objektartListe = (SortedList)t;
          if (objektartListe != null)
          {
            bool zeigeLeereRelationen = (tool != null ? tool.ZeigeLeereRelationenBaum : true);
            IDictionaryEnumerator deObjektarten = objektartListe.GetEnumerator();
            while (deObjektarten.MoveNext())
            {
              StatusListe slEintrag = (StatusListe)deObjektarten.Value;
              Objektart oa = slEintrag.Objektart;
              // A type that is not allowed is listed only when empty relations are shown.
              if (zeigeLeereRelationen || slEintrag.Flagge)
              {
                string name = oa.GibName();
                ZeigeStatustext2(knoten.Text + " : " + name);
                // Wert is 1 for allowed types and 0 otherwise, and the node is drawn red when not
                // allowed.
                ProfilEintrag neu = new ProfilEintrag(oa, EintragArt.Objektart);
                neu.Wert = slEintrag.Flagge ? 1 : 0;
                neu.KardMin = slEintrag.KardMin;
                neu.KardMax = slEintrag.KardMax;
                uk = ErzeugeUnterKnoten(knoten, neu, name,
                  !slEintrag.Flagge, true, true);
                // oaNodeTable maps each type name to its node, so a name already in it throws
                // rather than being overwritten.
                if (oaNodeTable.ContainsKey(name)) throw new Exception("Objektart " + name + " kommt mehrfach vor.");
                oaNodeTable[name] = uk;
                ErstelleNächsteEbene(tiefe + 1, uk);
              }
            }
            // The status line shows each type while it is added and is cleared once the list is
            // done.
            ZeigeStatustext2("");
          }
        }
        else if(NavigatorObjekt.PrüfeTyp(t,typeof(ArrayList)))
        {
          // A list tag adds value nodes only when bShowSrsFbvNodes is set, and only under a
          // ProfilEintrag whose kind is FblVersion or KoordRefSys.
          if(bShowSrsFbvNodes)
          {
            ArrayList allowedNames = t as ArrayList;
            if (allowedNames.Count > 0 && neuerEintrag != null)
            {
              EintragArt arten = neuerEintrag.Typ;
              if (arten == EintragArt.FblVersion || arten == EintragArt.KoordRefSys)
              {
                IEnumerator eEnum = allowedNames.GetEnumerator();
                while (eEnum.MoveNext())
                {
                  string neuerText;
                  // Versions give their own text. Coordinate reference systems are turned into
                  // text by looking up their enum value.
                  if (arten == EintragArt.FblVersion)
                    neuerText = (eEnum.Current as FblVersion).GibText();
                  else
                  {
                    eKoordRefSys kdr = (eKoordRefSys)eEnum.Current;
                    neuerText = Umgebung.GibTextZuWert(eAufzaehlungen.esKoordRefSys, (int)kdr);
                  }
                  // Each allowed value is wrapped in a ProfilEintrag of the same kind and is not
                  // marked red.
                  ErzeugeUnterKnoten(knoten, new ProfilEintrag(eEnum.Current, arten), neuerText, false, true, true, false);
                }
              }
              else
                t = null;
            }
          }
        }
      }
    }
    /// <summary>
    /// Ermittelt Profileigenschaften in Abhängigkeit des Objektarten-Pfads.
    /// </summary>
    /// <param name="knoten"></param>
    /// <param name="prof"></param>
    /// <param name="rootProperty"></param>
    /// <param name="eigList"></param>
    /// <returns></returns>
    private Enumerator GibEigenschaftsEnumerator(TreeNode knoten,  Profil prof, ref Eigenschaft rootProperty, out List<Eigenschaft> eigList)
    {
      // The outputs are reset first, so a null node or a null profile gives null for the
      // enumerator, the root and the list.
      rootProperty = null;
      eigList = null;
      // With a null node or profile, the method returns null right away.
      if (knoten == null || prof == null) return null;
      TreeNode kn = knoten;
      // Enumerator für Eigenschaft erfragen
      Enumerator ee = null;
      // Ebene hochsuchen, um von rootProperty obere Eigenschaften zu erhalten
      while (kn.Parent != null)
      {
        // Every ancestor up to the root is visited. Only nodes whose ProfilEintrag wraps an
        // Eigenschaft are added to the path.
        kn = kn.Parent;
        // Properties are added nearest first, so after the loop the last element and rootProperty
        // are both the topmost property. IstInEnumerator depends on this order.
        if (NavigatorObjekt.PrüfeTyp(kn.Tag, typeof(ProfilEintrag)) &&
            NavigatorObjekt.PrüfeTyp((kn.Tag as ProfilEintrag).Eintrag, typeof(Eigenschaft)))
        {
          // Liste mit Eigenschaften in umgekehrter Reihenfolge, d.h. von Ebene unten
          // rootProperty ist die oberste Eigenschaft
          Eigenschaft pe = (kn.Tag as ProfilEintrag).Eintrag as Eigenschaft;
          rootProperty = pe;
          // eigList stays null when no ancestor is a property.
          if (eigList == null) eigList = new List<Eigenschaft>();
          eigList.Add(pe);
        }
      }
      // wenn auf diesem Pfad eine Eigenschaft vorhanden ist,
      // kann diese eingeschraenkt sein und nicht mit Objektart kompatibel sein.
      if (rootProperty != null)
      {
        // The profile's restricted property enumerator for the topmost property is what
        // ErstelleNächsteEbene and IstInEnumerator match the path against.
        ee = prof.GibEigenschaften(rootProperty);
      }
      // The result is null when the path contains no property, and callers then fall back to plain
      // property lookups.
      return ee;
    }
    /// <summary>
    /// Ermittelt alle Unterobjektarten auch die der untergeordneten Objektarten.
    /// </summary>
    /// <param name="oa"></param>
    /// <param name="liste"></param>
    static public void GibAlleUnterklassen(Objektart oa, ref ArrayList liste)
    {
      // A type already in the list is not descended into again. This stops duplicates and a
      // repeated walk of shared branches.
      if (!liste.Contains(oa))
      {
        // The walk is depth-first, and each subclass is added after its own descendants. For A → B
        // → C, the list becomes [C, B]. The starting type is never added itself.
        foreach (Objektart u in oa.GibUnterobjektarten())
        {
          // liste is filled in place and shared across all recursive calls.
          GibAlleUnterklassen(u, ref liste);
          if (!liste.Contains(u))
            liste.Add(u);
        }
      }
    }
  }
}
