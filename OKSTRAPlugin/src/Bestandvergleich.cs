/*
 * Compares two loaded data holdings of the same version and reports, per object type, which
 * business objects match. FuehreAus picks the two holdings and the types to compare, and logs a
 * count table. It then resets every object's user attribute with Initialisiere before Sortiere
 * runs, because Sortiere's second pass relies on that reset. Sortiere groups objects by a text
 * Signatur into Paar entries in sListFobj. Each group's objects are then matched pairwise with
 * Vergleiche, which caches results in mapEqual. The outcome goes to the log and to a
 * Vergleichsresultat the user may open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Oklabi_NET;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
	
    /// <summary>
    /// Plugin that carries its inputs in Parameter: index 0 a text, 1 and 2 the first and second
    /// holding, 3 a Profil and 4 the tool instance. Each entry is taken only if its runtime type
    /// equals the expected type exactly.
    /// </summary>
    public class Bestandvergleich : IPlugin
	{

		private bool	anzeige			= false;
		private bool	sichtbarkeit	= true;
		private object[]	parameter	= null;
		private object[]	ergebnis	= null;
		/// <summary>
		/// Maps pass digit plus type name to a sorted map from signature to the Paar of objects
		/// sharing that signature; rebuilt on every run.
		/// </summary>
		private SortedList<string,SortedList<string,Paar>> sListFobj = null;
		/// <summary>
		/// Two-level cache of finished comparisons, first identifier to second identifier to
		/// result; cleared at the start of each run.
		/// </summary>
		private Hashtable mapEqual = null;

		public Bestandvergleich()
		{
			Sichtbarkeit = true;
			Anzeige = false;
		}

		// IPlugin-Schnittstelle:

		// Arrayliste dient bloß als Vehikel
		public ArrayList FuehreAus(Datenbestand bs, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
		{
			// No entries are ever added to this list, so every return path hands back an empty
			// list.
			ArrayList plugResult = new ArrayList();

			string trennText = "";
			if (Parameter != null && Parameter.Length > 0 && Parameter[0] != null && Parameter[0].GetType()==typeof(string)) trennText		= (string)Parameter[0];
			Datenbestand bsNew = bs;
			Datenbestand bsOld = null;
			// Without a holding in Parameter[1], the bs argument serves as the first holding; the
			// tool's selection further down overrides both.
			if (Parameter != null && Parameter.Length > 1 && Parameter[1] != null && Parameter[1].GetType()==typeof(Datenbestand)) bsNew		= (Datenbestand)Parameter[1];
			if (Parameter != null && Parameter.Length > 2 && Parameter[2] != null && Parameter[2].GetType()==typeof(Datenbestand)) bsOld		= (Datenbestand)Parameter[2];
			Profil pr = null;
			if (Parameter != null && Parameter.Length > 3 && Parameter[3] != null && Parameter[3].GetType()==typeof(Profil)) pr		= (Profil)Parameter[3];
			OKSTRAWerkzeug.OKSTRAWerkzeug  werkz = null;
			if (Parameter != null && Parameter.Length > 4 && Parameter[4] != null && Parameter[4].GetType()==typeof(OKSTRAWerkzeug.OKSTRAWerkzeug)) werkz		= (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
			try
			{
				OKSTRAWerkzeug.Datenquelle dqNew = null;
				OKSTRAWerkzeug.Datenquelle dqOld = null;
				if (werkz != null)
				{
					werkz.MultiBestand = true;
					// Keeps offering to load another file until the tool holds at least two
					// holdings; answering No leaves the loop with fewer, which is caught by the
					// null check below.
					while((werkz.BestandListe == null || werkz.BestandListe.Count<2)){
						if (OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Es sind keine zwei Datenbestände geladen. Wollen Sie einen weiteren Datenbestand laden?", "Datenbestand laden?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No) break;
						werkz.LadeOkstraDatei(this, null, null);
					}
				}
				if (werkz != null && werkz.BestandListe != null && werkz.BestandListe.Count>1)
				{
					// The first chosen source becomes the "new" side and the second the "old"
					// side; fewer than two choices leaves dqNew and dqOld null.
					ArrayList liste = werkz.WähleBestände(true, false, false);
					if (liste != null && liste.Count>1)
					{
						dqNew = (OKSTRAWerkzeug.Datenquelle)liste[0];
						dqOld = (OKSTRAWerkzeug.Datenquelle)liste[1];
					}
				}
				if (dqNew != null) bsNew = dqNew.Bestand;
				if (dqOld != null) bsOld = dqOld.Bestand;
				if (bsNew == null || bsOld == null)
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Keine zwei Datenbestände zum Vergleich vorhanden. Der Vorgang wird abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
					return plugResult;
				}
				Oklabi_NET.Version vNew = bsNew.GibVersion();
				Oklabi_NET.Version vOld = bsOld.GibVersion();
				// Holdings of different versions are not compared, since object types are looked
				// up by name in vNew for both sides further down.
				if (vNew.GibText(true) != vOld.GibText(true))
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die gewählten Datenbestände besitzen verschiedene Versionen:\n   " + 
                        vNew.GibText(true) + "\n   " + vOld.GibText(true) + "\nDer Vergleich wird beendet.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
					return plugResult;
				}
				Umgebung.Melde(-1, "Auswahl Objektarten für Start des Vergleichs...", eMeldTyp.Hinweis, eProtokollTyp.Log);
                // Only the list built on the first holding is shown to the user; the second list
                // is only read through its Liste.
                OKSTRAWerkzeug.Objektartliste oaListeNew = new Objektartliste(bsNew, true);
                OKSTRAWerkzeug.Objektartliste oaListeOld = new Objektartliste(bsOld, true);
                oaListeOld.Abgebrochen = false;
                oaListeNew.ZeigeAn();
				if (oaListeNew.Abgebrochen)
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Objektartauswahl wurde abgebrochen, der Vergleich wird beendet.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
					return plugResult;
				}
				// Types selected here are treated as complex types and compared first, ahead of
				// all unselected types.
				ArrayList masterOa = oaListeNew.Liste;
				ArrayList secondOa = oaListeOld.Liste;
				int masterCount = masterOa.Count;
				if (masterCount < 1)
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Keine Objektart ausgewählt, der Vergleich wird beendet.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
					return plugResult;
				}
				Umgebung.Melde(-1, "Erstelle Übersicht der enthaltenen Fachobjekte...", eMeldTyp.Hinweis, eProtokollTyp.Log);
				Umgebung.Melde(-1, "", eMeldTyp.Hinweis, eProtokollTyp.Daten);
				Umgebung.Melde(-1, "Vergleiche Datenbestände zur Version " + vNew.GibText(true), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				Umgebung.Melde(-1, "   1. Datenquelle: " + (dqNew != null ? dqNew.Name : ""), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				Umgebung.Melde(-1, "   2. Datenquelle: " + (dqOld != null ? dqOld.Name : ""), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				Umgebung.Melde(-1, "", eMeldTyp.Hinweis, eProtokollTyp.Daten);
				Umgebung.Melde(-1, "Übersicht der enthaltenen Fachobjekte:", eMeldTyp.Hinweis, eProtokollTyp.Daten);
				int count = masterOa.Count;
				int width = 10;
				int textWidth = 64;
				string gap = "   ";
				ArrayList loA = bsNew.GibObjektarten();
				ArrayList mirroredOa = bsOld.GibObjektarten();
				List<string> simpleNamen = new List<string>();
				List<string> komplexNamen = new List<string>();
				List<string> tableNamen = new List<string>();
				List<string> konzNamen = new List<string>();
				Umgebung.Melde(-1, "Objektart".PadRight(textWidth + 1) + "1. Quelle".PadLeft(width) + gap + "2. Quelle".PadLeft(width), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				// The dash line is as wide as each row: 64 + 2*10 + 3 + 1 = 88 characters,
				// matching a name padded to 65 plus two counts of 10 and the 3-space gap.
				Umgebung.Melde(-1, "".PadRight(textWidth + 2 * width + gap.Length + 1, '-'), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				// Selected names are removed from both full type lists, so the later loops over
				// loA and mirroredOa do not report them twice.
				foreach (Objektart oa in masterOa)
				{
					string oaName = oa.GibName();
					if (loA.Contains(oaName)) loA.Remove(oaName);
					if (mirroredOa.Contains(oaName)) mirroredOa.Remove(oaName);
					Umgebung.Melde(-1, "Untersuche " + oaName+" ...", eMeldTyp.Hinweis, eProtokollTyp.Log);
					komplexNamen.Add(oaName);
					int anz1 = bsNew.GibAnzahlObjekte(oaName);
					int anz2 = bsOld.GibAnzahlObjekte(oaName);
					Umgebung.Melde(-1, oaName.PadRight(textWidth + 1) + anz1.ToString().PadLeft(width) + gap + anz2.ToString().PadLeft(width), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				}
				// The gap string acts as a marker inside each name list. Sortiere reads names
				// before it from the first holding and names after it from the second holding
				// only.
				komplexNamen.Add(gap);
				// Entries of the second list that are still unprocessed in the second holding's
				// type list land after the marker, so they are read from the second holding.
				foreach (Objektart oa in secondOa)
				{
					string oaName = oa.GibName();
					if (mirroredOa.Contains(oaName))
					{
						if (mirroredOa.Contains(oaName)) mirroredOa.Remove(oaName);
						Umgebung.Melde(-1, "Untersuche " + oaName + " ...", eMeldTyp.Hinweis, eProtokollTyp.Log);
						komplexNamen.Add(oaName);
						int anz1 = bsNew.GibAnzahlObjekte(oaName);
						int anz2 = bsOld.GibAnzahlObjekte(oaName);
						Umgebung.Melde(-1, oaName.PadRight(textWidth + 1) + anz1.ToString().PadLeft(width) + gap + anz2.ToString().PadLeft(width), eMeldTyp.Hinweis, eProtokollTyp.Daten);
					}
				}
				// Remaining types of the first holding are split into key tables and enumerations,
				// conceptual types, and the rest; each name is also removed from the second
				// holding's list.
				foreach (string name in loA)
				{
					if (mirroredOa.Contains(name)) mirroredOa.Remove(name);
					Objektart oa = Objektart.Gib(name, vNew);
					Umgebung.Melde(-1, "Untersuche " + name + " ...", eMeldTyp.Hinweis, eProtokollTyp.Log);
					if (oa.IstSchluesseltabelle() || oa.IstAufzaehlung()) tableNamen.Add(name);
					else if (oa.IstKonzeptionell()) konzNamen.Add(name);
					else simpleNamen.Add(name);
					int anz1 = bsNew.GibAnzahlObjekte(name);
					int anz2 = bsOld.GibAnzahlObjekte(name);
					Umgebung.Melde(-1, name.PadRight(textWidth + 1) + anz1.ToString().PadLeft(width) + gap + anz2.ToString().PadLeft(width), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				}
				simpleNamen.Add(gap);
				tableNamen.Add(gap);
				konzNamen.Add(gap);
				// Whatever is left in mirroredOa occurs only in the second holding's type list;
				// these types are looked up with vOld and placed after the markers.
				foreach (string name in mirroredOa)
				{
					Objektart oa = Objektart.Gib(name, vOld);
					Umgebung.Melde(-1, "Untersuche " + name + " ...", eMeldTyp.Hinweis, eProtokollTyp.Log);
					if (oa.IstSchluesseltabelle() || oa.IstAufzaehlung()) tableNamen.Add(name);
					else if (oa.IstKonzeptionell()) konzNamen.Add(name);
					else simpleNamen.Add(name);
					int anz1 = bsNew.GibAnzahlObjekte(name);
					int anz2 = bsOld.GibAnzahlObjekte(name);
					Umgebung.Melde(-1, name.PadRight(textWidth + 1) + anz1.ToString().PadLeft(width) + gap + anz2.ToString().PadLeft(width), eMeldTyp.Hinweis, eProtokollTyp.Daten);
				}
				// vergleichen
				Umgebung.Melde(-1, "Bereite Vergleich der Datenbestände vor...", eMeldTyp.Hinweis, eProtokollTyp.Log);
				if (mapEqual != null) mapEqual.Clear();
				// Both holdings must be reset before Sortiere, whose second pass picks up only
				// objects whose user attribute is still 0.
				Initialisiere(bsNew);
				Initialisiere(bsOld);
				Umgebung.Melde(-1, "Sortiere Fachobjekte...", eMeldTyp.Hinweis, eProtokollTyp.Log);
				sListFobj = new SortedList<string,SortedList<string,Paar>>();
				// The pass prefix orders sListFobj: complex types (0) first, then tables (1),
				// simple types (2) and conceptual types (3), each group alphabetical by type name.
				Sortiere("0", komplexNamen, gap, vNew, bsNew, bsOld);
				Sortiere("1", tableNamen, gap, vNew, bsNew, bsOld);
				Sortiere("2", simpleNamen, gap, vNew, bsNew, bsOld);
				Sortiere("3", konzNamen, gap, vNew, bsNew, bsOld);
				Umgebung.Melde(-1, "Bereite Vergleichsresultat auf...", eMeldTyp.Hinweis, eProtokollTyp.Log);
				Vergleichsresultat vres = new Vergleichsresultat();
				foreach(KeyValuePair<string,SortedList<string,Paar>> kvp in sListFobj)
				{
					string tabs = "";
					// Strips the one-character pass prefix, e.g. key "2X" gives type name "X".
					string oaName = kvp.Key.Substring(1);
					Objektart oa = Objektart.Gib(oaName, vNew);
					Umgebung.Melde(-1, "Bereite Vergleichsresultat auf... (" + oaName +")", eMeldTyp.Hinweis, eProtokollTyp.Log);
					string exp;
					bool table = false;
					if (oa.IstAufzaehlung())
					{
						exp = "Aufzählung ";
						table = true;
					} else if (oa.IstSchluesseltabelle())
					{
						exp = "Schlüsseltabelle ";
						table = true;
					}
					else if (oa.IstKonzeptionell()) exp = "Konzeptionelle Objektart ";
					else exp = "Objektart ";
					Umgebung.Melde(-1, "", eMeldTyp.Hinweis, eProtokollTyp.Daten);
					Umgebung.Melde(-1, tabs + exp + oaName, eMeldTyp.Hinweis, eProtokollTyp.Daten);
					// Writes a header row for the type; the rows for its signatures follow in the
					// inner loop.
					vres.Fülle(exp + oaName, "", "", "", false, oa);
					tabs = " ";
					foreach (KeyValuePair<string, Paar> kvpSub in kvp.Value)
					{
						string refe = kvpSub.Key;
						Paar paar = kvpSub.Value;
						// vergleich durchführen...
						var masterSet = paar.Von;
						// A side that got no objects for this signature has a null table, counted
						// as 0.
						int countMasters = masterSet != null ? masterSet.Count : 0;
						var secondSet = paar.Nach;
						int countSeconds = secondSet != null ? secondSet.Count : 0;
						string s1 = countMasters.ToString().PadLeft(width);
						string s2 = countSeconds.ToString().PadLeft(width);
						string sum = "";
						// Signatures longer than textWidth minus the indent are cut. For example,
						// a 70-character signature with a 1-space indent becomes its first 60
						// characters plus "...", 64 characters in all with the indent, then padded
						// and followed by a space.
						exp = (tabs + (refe.Length > textWidth - tabs.Length ? refe.Substring(0, textWidth - 3 - tabs.Length) + "..." : refe)).PadRight(textWidth) + " ";
						if (!table)
						{
							exp = exp + s1 + gap + s2;
						}
						else
						{
							exp = exp + s1 + gap + s2;
						}
						// When one side has no objects, no comparison runs and sum stays empty,
						// which the result row treats as a difference.
						if(countMasters > 0 && countSeconds > 0)
						{
							var aloMaster = new Fachobjekt[masterSet.Values.Count];
							masterSet.Values.CopyTo(aloMaster, 0);
							var f = aloMaster[0];
							var aloSecond = new Fachobjekt[secondSet.Values.Count];
							secondSet.Values.CopyTo(aloSecond, 0);
							var f2 = aloSecond[0];
							int i1 = 0;
							bool bGleich = false;
							int countVgl = 0;
							// Greedy pairing: each remaining master is tried against every
							// remaining second. A match removes both by nulling them and restarts
							// the scan at the first master, and each attempt appends "(gleich)" or
							// "(verschieden)".
							while (i1 < aloMaster.Length)
							{
								if (aloMaster[i1] == null)
								{
									++i1;
									continue;
								}
								int i2 = 0;
								bGleich = false;
								while (i2 < aloSecond.Length)
								{
									if (aloSecond[i2] == null)
									{
										++i2; 
										continue;
									}
									++countVgl;
									if (Vergleiche(aloMaster[i1], aloSecond[i2]))
									{
										aloMaster[i1] = null;
										aloSecond[i2] = null;
										bGleich = true;
										// Set to -1 so the ++i1 below restarts at index 0; that
										// index 0 also triggers the countVgl reset.
										i1 = -1;
										break;
									}
									++i2;
								}
								// countVgl of 0 means no non-null second was left to compare
								// against, which ends the pairing. Example: masters A,B, second C,
								// with A equal to C. A and C are nulled and the scan restarts,
								// then B finds no partner and the loop stops, giving " (gleich)".
								if (countVgl > 0) {
									if (bGleich)
									{
										exp += " (gleich)";
										sum += " (gleich)";
									}
									else
									{
										exp += " (verschieden)";
										sum += " (verschieden)";
									}
									++i1;
                                    if (i1 == 0) countVgl = 0;
								}
								else
									break;
							}
						}
						// The row is flagged as differing when any attempt failed or when no
						// comparison took place at all.
						vres.Fülle(refe, countMasters.ToString(), countSeconds.ToString(), sum.Trim(), sum.IndexOf("versch") >= 0|| sum.Trim().Length==0, null);
						Umgebung.Melde(-1, exp, eMeldTyp.Hinweis, eProtokollTyp.Daten);
					}
				}
				if (OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Der Vergleich ist abgeschlossen. Das Protokoll enthält weitere Informationen. Wollen Sie das Resultat anschauen?", "Vergleichsresultat anzeigen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.Yes) vres.ZeigeAn();
			}
			catch (Exception ex)
			{
				// Any exception ends the whole comparison with a message box; partial results are
				// neither shown nor returned.
				string emsg = ex.Message;
				OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Der Vergleich wurde wegen eines Fehlers beendet:\n" + emsg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
			}
			finally{	
				Umgebung.Melde(-1, "", eMeldTyp.Hinweis, eProtokollTyp.Log);
			}
			// Bestandvergleich beendet...
			return plugResult;
		}
		/// <summary>
		/// Sets the user attribute of every object in the holding to 0, the "not yet sorted" state
		/// that Sortiere checks and overwrites with 4711.
		/// </summary>
		private void Initialisiere(Datenbestand bestand)
		{
			if(bestand!=null){
			Enumerator fobjEnum = bestand.GibEnumerator();
			while (fobjEnum.MoveNext())
			{
				Fachobjekt f = (Fachobjekt)fobjEnum.Current;
				f.SetzeBenutzerattribut(0);
			}
			}
		}

		/// <summary>
		/// Decides which object types are left out of sorting. A null type is left out; key tables
		/// are never left out; other types are left out when their schema name contains
		/// "Geometrieschema" or "direct_position".
		/// </summary>
		private bool Unterdrückt(Objektart oa)
		{
			if (oa == null) return true;
            if (oa.IstSchluesseltabelle()) return false;

			string schema = oa.GibSchemaname();
			if (schema.IndexOf("Geometrieschema") >= 0 || schema.IndexOf("direct_position")>=0)
				return true;
			return false;
        }
		/// <summary>
		/// Builds sListFobj entries for one pass. Objects of each type in the first holding are
		/// paired by equal signature with the first matching object of the second holding. Types
		/// after the gap marker are read from the second holding alone, and a final loop adds the
		/// second holding's still unmarked objects of pre-marker types.
		/// </summary>
		private void Sortiere(string pass, List<string> oaNamenListe, string gap, Oklabi_NET.Version v1, Datenbestand bestand1, Datenbestand bestand2)
		{
            bool masterFirst = true;
			foreach (string oaName in oaNamenListe)
			{
				if (oaName == gap)
				{
					masterFirst = false;
					continue;
				}
				string key = pass + oaName;
				Objektart tOa = Objektart.Gib(oaName, v1);
				if (Unterdrückt(tOa)) continue;
				Umgebung.Melde(-1, "Sortiere Fachobjekte... (" + oaName +")", eMeldTyp.Hinweis, eProtokollTyp.Log);
				ArrayList tOaList = new ArrayList();
				tOaList.Add(tOa);
				Objektartfilter oaF = Objektartfilter.Erzeuge(tOaList);
				// masterFirst stays true until the gap marker is met, and from then on objects
				// come only from bestand2.
				Enumerator fobjEnum = masterFirst ? bestand1.GibEnumerator(oaF) : bestand2.GibEnumerator(oaF);
				while (fobjEnum.MoveNext())
				{
					Fachobjekt f = (Fachobjekt)fobjEnum.Current;
					string skey1 = Signatur(f);
					// Objects without a signature (e.g. no usable properties) are not listed in
					// the first loop.
					if (skey1.Length < 1) continue;
					SortedList<string, Paar> lSort = null;
					if (sListFobj.ContainsKey(key))
					{
						lSort = sListFobj[key];
					}
					else
					{
						lSort= new SortedList<string, Paar>();
						sListFobj.Add(key, lSort);
					}
					Paar oMaster = null;
					if (masterFirst)
					{
						bool bFound = false;
						// Linear scan of the whole second holding per object, stopping at the
						// first equal signature. Further objects of the second holding with that
						// signature stay unmarked for the second loop.
						Enumerator fobjEnum2 = bestand2.GibEnumerator(oaF);
						while (fobjEnum2.MoveNext())
						{
							Fachobjekt f2 = (Fachobjekt)fobjEnum2.Current;
							string skey2 = Signatur(f2);
							if (skey1 == skey2)
							{
								if (lSort.ContainsKey(skey1))
								{
									oMaster = lSort[skey1];
									oMaster.AddVon(f);
									oMaster.AddNach(f2);
								}
								else
								{
									oMaster = new Paar(f, f2);
									lSort.Add(skey1, oMaster);
								}
								// Marks both objects as sorted so the second loop does not add the
								// matched second-holding object again.
								f.SetzeBenutzerattribut(4711);
								f2.SetzeBenutzerattribut(4711);
								bFound = true;
								break;
							}
						}
						if (!bFound)
						{ 
							if (lSort.ContainsKey(skey1))
							{
								oMaster = lSort[skey1];
								oMaster.AddVon(f);
							}
							else
							{
								oMaster = new Paar(f, null);
								lSort.Add(skey1, oMaster);
							}
							f.SetzeBenutzerattribut(4711);
						}
					}
					else
					{
						// Post-marker types: every object goes into the "Nach" side of its
						// signature group.
						if (lSort.ContainsKey(skey1))
						{
							oMaster = lSort[skey1];
							oMaster.AddNach(f);
						}
						else
						{
							oMaster = new Paar(null, f);
							lSort.Add(skey1,oMaster);
						}
						f.SetzeBenutzerattribut(4711);
					}
				}
			}

			// Second loop: covers only names before the marker and collects the second holding's
			// objects that found no partner in the first loop.
			masterFirst = true;
			foreach (string oaName in oaNamenListe)
			{
				if (oaName == gap)
				{
					masterFirst = false;
					break;
				}
				string key = pass + oaName;
				Objektart tOa = Objektart.Gib(oaName, v1);
				if (Unterdrückt(tOa)) continue;
				Umgebung.Melde(-1, "Sortiere Fachobjekte... (" + oaName + ")", eMeldTyp.Hinweis, eProtokollTyp.Log);
				ArrayList tOaList = new ArrayList();
				tOaList.Add(tOa);
				Objektartfilter oaF = Objektartfilter.Erzeuge(tOaList);
				if (masterFirst)
				{
					Enumerator fobjEnum = bestand2.GibEnumerator(oaF);
					while (fobjEnum.MoveNext())
					{
						Fachobjekt f = (Fachobjekt)fobjEnum.Current;
						if (f.GibBenutzerattribut() == 0)
						{
							string skey1 = Signatur(f);
							SortedList<string, Paar> lSort = null;
							if (sListFobj.ContainsKey(key))
							{
								lSort = sListFobj[key];
							}
							else
							{
								lSort = new SortedList<string, Paar>();
								sListFobj.Add(key, lSort);
							}
							Paar oMaster = null;
							if (lSort.ContainsKey(skey1))
							{
								oMaster = lSort[skey1];
								oMaster.AddNach(f);
							}
							else
							{
								oMaster = new Paar(null, f);
								lSort.Add(skey1, oMaster);
							}
							f.SetzeBenutzerattribut(4711);
						}
					}
				}
			}
		}
		/// <summary>
		/// Looks up a cached result for the ordered pair (ident1, ident2) and writes it to bRes;
		/// the reversed pair is a separate cache entry.
		/// </summary>
		private bool VergleichErfolgt(ulong ident1, ulong ident2, ref bool bRes)
		{
			Hashtable htbl = null;
			if (mapEqual != null && mapEqual.ContainsKey(ident1))
			{
				htbl = (Hashtable)mapEqual[ident1];
				if (htbl.ContainsKey(ident2))
				{
					bRes = (bool)htbl[ident2];
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// Stores a result for the ordered pair, creating mapEqual and the inner table on demand;
        /// an existing entry is kept, not overwritten.
        /// </summary>
        private void VergleichErgebnis(ulong ident1, ulong ident2, bool bRes)
        {
            if (mapEqual == null) mapEqual = new Hashtable();
            Hashtable htbl = null;
            if (mapEqual.ContainsKey(ident1)) htbl = (Hashtable)mapEqual[ident1];
            else
            {
                htbl = new Hashtable();
                mapEqual.Add(ident1, htbl);
            }
            if (!htbl.ContainsKey(ident2)) htbl.Add(ident2, bRes);
        }
        /// <summary>
        /// Top-level comparison: objects of different types are unequal, and objects with CompareTo
        /// 0 are equal. Otherwise the deep comparison runs with a fresh visited table, and its
        /// result is cached.
        /// </summary>
        private bool Vergleiche(Fachobjekt f1, Fachobjekt f2)
		{
			if (f1 == null || f2 == null || f1.GibObjektart().CompareTo(f2.GibObjektart()) != 0) return false;
			else if (f1.CompareTo(f2) == 0) return true;
			else
			{
				bool bRes = false;
				ulong ident1 = f1.GibIdentifizierer();
				ulong ident2 = f2.GibIdentifizierer();
				if (VergleichErfolgt(ident1,ident2,ref bRes)) return bRes;
				else Vergleiche(f1, f2, new Hashtable(), ref bRes, 0);
				VergleichErgebnis(ident1, ident2, bRes);
				return bRes;
			}
		}

		/// <summary>
		/// Deep comparison that writes its result to bRes, starting from false so every early
		/// return means "different". visited holds the identifiers of the pairs currently on the
		/// recursion path, and finally removes this pair again on the way out.
		/// </summary>
		private void Vergleiche(Fachobjekt f1, Fachobjekt f2, Hashtable visited, ref bool bRes, int depth)
		{
			bRes = false;
			if (depth > 100) return; // unplausibel tief...
            if (!(f1 != null && f2 != null) || f1.GibObjektart().CompareTo(f2.GibObjektart()) != 0) return;
			if (f1.CompareTo(f2) == 0)
			{
				bRes = true;
			}
			else
			{
					ulong ident1 = f1.GibIdentifizierer();
					ulong ident2 = f2.GibIdentifizierer();
					// An identifier already on the path means a cycle, which counts as not equal
					// at this level.
					if (visited.ContainsKey(ident1)) return;
					visited.Add(ident1, ident2);
					// If ident2 is already present (including when ident1 equals ident2), the
					// entry just added is undone before returning.
					if (visited.ContainsKey(ident2)) { visited.Remove(ident1); return; }
					visited.Add(ident2, ident1);
					try
					{
						Objektart oa1 = f1.GibObjektart();
						// For nested objects only (depth > 0), equal single-valued text
						// Fachkennung on both sides is enough for equality; the top-level pair is
						// always compared attribute by attribute.
						if (depth > 0 && oa1.HatFachkennung())
						{
							AnyType fkL = f1.Gib("Fachkennung");
							if (!fkL.IstUnbelegt() && fkL.GibTyp() == eTyp.Text && !fkL.IstMehrwertig())
							{
								AnyType fkR = f2.Gib("Fachkennung");
								if (!fkR.IstUnbelegt() && fkR.GibTyp() == eTyp.Text && !fkR.IstMehrwertig())
								{
									string fkLi = fkL.Gib<string>();
									string fkRi = fkR.Gib<string>();
									if (fkLi == fkRi)
									{
										bRes = true;
										return;
									}
								}
							}
						}
						foreach (string name in f1.GibEigenschaftsnamen())
						{
							Eigenschaft e1 = Eigenschaft.Gib(name, oa1);
							// Artificial, implicit and inverse properties are not compared, the
							// same set Signatur skips.
							if (e1.IstKuenstlich() || e1.IstImplizit() || e1.IstInvers()) continue;
							AnyType aL = f1.Gib(name);
							AnyType aR = f2.Gib(name);
							eTyp eL = aL.GibTyp();
							eTyp eR = aR.GibTyp();
							if (eL != eR) return;
							// Attributes of type Oklabidatei are excluded from the comparison.
							if (eL == eTyp.Oklabidatei) continue; // vergleich ausgeschlossen
							bool aLm=aL.IstMehrwertig();
							bool aRm=aR.IstMehrwertig();
							bool aLg=aL.IstGeordnet();
							bool aRg=aR.IstGeordnet();
							if (aLm)
							{
								// Both sides must agree on being multi-valued and, if
								// multi-valued, on being ordered; the value counts must also
								// agree.
								if (aRm==false || aLg!=aRg) return;
							}else if (aRm) return;
							if (aL.GibAnzahl() != aR.GibAnzahl()) return;
							// Unordered object lists: each left element needs some equal right
							// element not already used by an earlier left element. The first left
							// element without such a partner ends the comparison as different.
							if (aLm && !aLg && eL == eTyp.Fachobjekt)
							{
								Enumerator aeL = aL.GibEnumerator();
								List<ulong> fVisitedR = new List<ulong>();
								while (aeL.IstBeendet() == false)
								{
									Fachobjekt f1I = aeL.GibObjekt<Fachobjekt>();
									ulong f1Ident = f1I.GibIdentifizierer();
									Enumerator aeR = aR.GibEnumerator();
									bool bGleich = false;
									while (aeR.IstBeendet() == false)
									{
										Fachobjekt f2I = aeR.GibObjekt<Fachobjekt>();
										ulong f2Ident = f2I.GibIdentifizierer();
										if (fVisitedR.Contains(f2Ident) == false)
										{
											bool v = false;
											// Both identifiers already on the recursion path are
											// taken as equal, which stops endless recursion
											// through mutually referencing objects.
											if (visited.ContainsKey(f1Ident) && visited.ContainsKey(f2Ident)) v = true;
											else
											{
												if (VergleichErfolgt(f1Ident, f2Ident, ref v) == false)
												{
													Vergleiche(f1I, f2I, visited, ref v, depth+1);
													// Nested results are cached only for types that
													// Unterdrückt leaves out of sorting; other nested
													// pairs are recompared when met again.
													if (this.Unterdrückt(f1I.GibObjektart()))
														VergleichErgebnis(f1Ident, f2Ident, v);
												}
											}
											if (v)
											{
												fVisitedR.Add(f2I.GibIdentifizierer());
												bGleich = true;
												break;
											}
										}
										aeR.Weiter();
									}
									if (!bGleich) return; // es konnte kein Objekt auf der rechten Seite gefunden werden, welches identisch mit dem auf der linken Seite ist.
									aeL.Weiter();
								}
							}
							else
							{
								// Ordered or single values are walked pairwise. Here bGleich is
								// set when a difference is found, and it causes the return after
								// the loop.
								Enumerator aeL = aL.GibEnumerator();
								Enumerator aeR = aR.GibEnumerator();
								bool bGleich = false;
								double vgGen = Umgebung.GibVergleichsgenauigkeit();
								while (aeL.IstBeendet() == false)
								{
									if (eL == eTyp.Fachobjekt)
									{
										Fachobjekt f1I = aeL.GibObjekt<Fachobjekt>();
										Fachobjekt f2I = aeR.GibObjekt<Fachobjekt>();
										ulong f1Ident = f1I.GibIdentifizierer();
										ulong f2Ident = f2I.GibIdentifizierer();
										bool v = false;
										if (visited.ContainsKey(f1Ident) && visited.ContainsKey(f2Ident)) v = true;
										else
										{
											if (VergleichErfolgt(f1Ident, f2Ident, ref v) == false)
											{
												Vergleiche(f1I, f2I, visited, ref v, depth+1);
												if (this.Unterdrückt(f1I.GibObjektart()))
													VergleichErgebnis(f1Ident, f2Ident, v);
											}
										}
										if (v == false)
										{
											bGleich = true;
											break;
										}
									}
									else
									{
										switch (eL)
										{
											case eTyp.Real:
												{
													double r1 = aeL.GibObjekt<float>();
													double r2 = aeR.GibObjekt<float>();
													// Values count as different when they differ by at
													// least the tolerance; for example, with a tolerance
													// of 0.001, 1.0 and 1.0005 are equal, while 1.0 and
													// 1.002 differ.
													if (Math.Abs(r2 - r1) >= vgGen)
													{ 
														bGleich = true;
													}
													else break;
												}
												break;
											case eTyp.Double:
												{
													double d1 = aeL.GibObjekt<double>();
													double d2 = aeR.GibObjekt<double>();
													if (Math.Abs(d2 - d1) >= vgGen)
													{
														bGleich = true;
													}
													else break;
												}
												break;
											default:
												{
													// For other types the whole attribute's text is
													// compared, not the current element.
													string v1 = aL.GibText();
													string v2 = aR.GibText();
													if (v1 != v2)
													{
														bGleich = true;
													}
												}
												break;
										}
									}
									aeL.Weiter();
									aeR.Weiter();
								}
								if (bGleich) return; // Attributwerte weichen ab...
							}
						}
						// Reached only when no attribute returned early, so every compared
						// property matched.
						bRes = true;
					}
					finally
					{
						if (visited.ContainsKey(ident1)) visited.Remove(ident1);
						if (visited.ContainsKey(ident2)) visited.Remove(ident2);
					}
			}
		}

		/// <summary>
		/// Each top-level call starts a new control map, so objects reached several times in one
		/// signature are expanded once and then contribute "".
		/// </summary>
		private string Signatur(Fachobjekt f)
		{
			if (f == null) return "";
			return Signatur(f, new Hashtable());
		}
		/// <summary>
		/// Builds a text key for grouping. A usable Fachkennung is returned as is. Key tables and
		/// enumerations use their key and long-text values. Other objects join their non-empty
		/// compared properties with '|'.
		/// </summary>
		private string Signatur(Fachobjekt f, Hashtable cntrlMap)
		{
			if (f == null || cntrlMap.ContainsKey(f)) return "";
			cntrlMap.Add(f, true);

			Objektart oa = f.GibObjektart();
			string exp = "";
			string fkExp = "";
			if (oa.HatFachkennung())
			{
				AnyType fk = f.Gib("Fachkennung");
				if (fk.GibTyp() == eTyp.Text && fk.GibAnzahl() == 1 && !fk.IstMehrwertig())
					fkExp = fk.Gib<string>();
				// A Fachkennung containing "?" is dropped, so the object falls back to the
				// property-based signature.
				if (fkExp.IndexOf("?") >= 0) fkExp = ""; // soll weg...
			}
			else if (oa.IstSchluesseltabelle() || oa.IstAufzaehlung())
			{
				// kein Fachkennung, wir hohlen alle kennungsartigen und  Langtexte und konstruieren eine Fachkennung...
				List<Eigenschaft> kennung = new List<Eigenschaft>();
				foreach (string name in f.GibEigenschaftsnamen())
				{
					Eigenschaft e = Eigenschaft.Gib(name, oa);
					if (e.IstKennung() || e.IstLangtext())
						kennung.Add(e);
				}
				foreach(Eigenschaft e in kennung)
				{
					var any = f.Gib(e.GibName());
					if (!any.IstUnbelegt())
					{
						// A comma is added before each set value even when its type is neither
						// integer nor text, which then adds nothing after it. Example: integer 3
						// and text abc give 3,"abc".
						if (fkExp.Length > 0) fkExp += ",";
						switch (any.GibTyp())
						{
							case eTyp.Integer:
								fkExp += any.Gib<int>().ToString();
								break;
							case eTyp.Text:
								fkExp += '"' + any.Gib<string>() + '"';
								break;
						}
					}
				}
			}
			if (fkExp.Length > 0) return fkExp;
			foreach (string name in f.GibEigenschaftsnamen())
			{
				Eigenschaft e1 = Eigenschaft.Gib(name, oa);
				if (e1.IstKuenstlich() || e1.IstImplizit() || e1.IstInvers()) continue;
				AnyType ot = f.Gib(name);
				if (!ot.IstUnbelegt())
				{
					if (exp.Length > 0) exp = exp + '|';
					if (ot.GibTyp() == eTyp.Fachobjekt)
					{
						int anz = ot.GibAnzahl();
						// A single referenced object contributes its own signature recursively.
						// For larger counts only the count and association name are written, e.g.
						// "(2*name)", where name is the association's name.
						if (anz == 1)
						{
							Enumerator enu = ot.GibEnumerator();
							while (enu.MoveNext())
							{
								Fachobjekt o = enu.GibObjekt<Fachobjekt>();
								string sub = Signatur(o, cntrlMap);
								if (sub.Length > 0) exp += sub;
							}
						}
						else
						{
							exp += "(" + anz.ToString() + "*" + e1.GibAssoziation().GibName() + ")";
						}
					}
					else
					{
						exp += ot.GibText();
					}
				}
			}
			return exp;
		}

		public string	Kategorie		{	get{return "Plugins";	} }
		public string	Beschreibung	{	get{return "Datenbestände vergleichen"; } }
		public string	Gruppe			{	get{return "Vergleiche"; } }
		public string[] Untergruppen	{	get{return new string[0];} }
		/// <summary>
		/// The plugin itself reports false here, even though FuehreAus switches the tool's
		/// MultiBestand on.
		/// </summary>
		public bool		Multibestand	{	get{return false;} }
		public bool		Anzeige		{	get{return anzeige;		}	set{anzeige	= value;}	}
		public bool		Sichtbarkeit	{	get{return sichtbarkeit;}	set{sichtbarkeit = value;}	}
		public object[]	Parameter	{	get{return parameter;	}	set{ parameter = value;}	}
		public object[]	Ergebnis	{	get{return ergebnis;	}	set{ ergebnis = value;}	}

        /// <summary>
        /// Collects the objects of one signature group: Von for the first holding and Nach for the
        /// second, each keyed by identifier. A table stays null until its first non-null object,
        /// and a repeated identifier is ignored.
        /// </summary>
        private sealed class Paar
		{
            private Hashtable von = null;
            private Hashtable nach = null;

            public Paar(Fachobjekt v, Fachobjekt n)
			{
				AddVon(v);
				AddNach(n);
            }
			public Hashtable Von { get { return von; } }
			public Hashtable Nach { get { return nach; } }
			public void AddVon(Fachobjekt v)
			{
				if (v != null)
                {
                    ulong id = v.GibIdentifizierer();
                    if (von == null)
                    {
                        von = new Hashtable();
                        von.Add(id, v);
                    }
                    else if (!von.Contains(id))
                        von.Add(id, v);
                }
            }
            public void AddNach(Fachobjekt n)
            {
                if (n != null)
				{
					ulong id = n.GibIdentifizierer();
					if (nach == null)
					{
						nach = new Hashtable();
						nach.Add(id, n);
					}
					else if (!nach.Contains(id))
						nach.Add(id, n);
				}
			}

		}
	}
}
