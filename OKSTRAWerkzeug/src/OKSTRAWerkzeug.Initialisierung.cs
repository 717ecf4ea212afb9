/*
 * Builds the main tool window at start-up. After the designer setup it fills the Fachbedeutungen
 * menus from fb-*.csv files in the environment's directory, loads plugin assemblies and sorts each
 * plugin into a menu by its category, and adds one migration entry and one standard-profile entry
 * per library version. Menu items carry their payload in Tag (FblVersion, Fachbedeutungsliste,
 * PluginDescription, Version or Profil) and share the handlers WähleFBL, WählePlugin,
 * migrieren_Click and standardProfil_Click. Along the way it sets fields that other code reads:
 * GewählteFBListe, dbimport, dbexport, statKorrekturM, statKorrekturKM, kannOKSTRA and kannCTE.
 * With checkThis set, a final block runs a series of library enumerators through loopEnumerator.
 */
namespace OKSTRAWerkzeug
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.IO;
	using System.Reflection;

	using Oklabi_NET;
	using OKSTRAPlugin;

	public partial class OKSTRAWerkzeug : NavigatorForm
	{
		/// <summary>
		/// The two mode flags are stored first because later steps read them: the profile-edit
		/// permission comes from istProfilEditor, and dbimport and dbexport are only recorded when
		/// istBatch is set. The sections then run in a fixed order and mostly add to designer-made
		/// menus, so InitializeComponent must come before all of them.
		/// </summary>
		private void Initialisiere(bool bProfEdit, bool bBatch)
		{
			kanal = null;
			istProfilEditor = bProfEdit;
			istBatch = bBatch;

			//
			// Erforderlich für Windows Form-Designer-Unterstützung
			//
			InitializeComponent();
			// The PNG and SVG export entries are shown only when the GrafikAktiv setting is true.
			pNGDateiToolStripMenuItem.Visible = Umgebung.GibEinstellung<bool>(eEinstellung.GrafikAktiv);
			sVGDateiToolStripMenuItem.Visible = Umgebung.GibEinstellung<bool>(eEinstellung.GrafikAktiv);
			// The sort options start on "ohne Sortierung", with the other two unchecked.
			chronologischToolStripMenuItem.Checked = false;
			normiertToolStripMenuItem.Checked = false;
			ohneSortierungToolStripMenuItem.Checked = true;
			comboBoxBestände.Visible = false;
			ZeigeInfoBox();
			System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
            ZeigeKnoten(blockung);
            Oklabi_NET.Umgebung.SetzeNebenlaeufigkeit(true);
            SetzeProtokoll(false);
			// Profile editing is allowed exactly when the window was opened as profile editor, and
			// StarteProfil runs whenever the dialog-activated event fires.
			bAllowProfileEdit = istProfilEditor;
			OnDialogAktiviert += new DialogAktiviert(StarteProfil);
			Navigator.GibNavigator.Tool = this;


			// The whole Fachbedeutungsliste setup, including the assignment of GewählteFBListe,
			// runs only when this directory is set, non-empty and exists.
			string fblVerzeichnis = Umgebung.GibFbVerzeichnis();
			if (fblVerzeichnis != null && fblVerzeichnis.Length > 0 && Directory.Exists(fblVerzeichnis))
			{
				DirectoryInfo di = new DirectoryInfo(fblVerzeichnis);
				// Matching file names have the form
				// fb-<Bundesland>-<Hauptversion><Nebenversion>.csv.
				FileInfo[] csvFiles = di.GetFiles("fb-*.csv");
				SortedList versions = new SortedList();
				Array arr = Enum.GetValues(typeof(eBundesland));
				// blVersionen gets one key for every enum value, with null meaning that no file
				// exists for that state. blList holds the values in reverse enum order because the
				// menu building below inserts at index 0, which turns the order back around.
				SortedList blVersionen = new SortedList();
				// damit blVersions dlgl Sortierung bekommt wie FBL-Items in eBundesland gemacht
				List<eBundesland> blList = new List<eBundesland>(arr.Length);
				foreach (eBundesland bl in arr)
				{
					blVersionen.Add(bl, null);
					blList.Insert(0,bl); // Sortierung
				}
				foreach (FileInfo f in csvFiles)
				{
					string fName = f.Name;
					string[] parts = fName.Split("-".ToCharArray());
					int nLen = parts.Length;
					// Fewer than three dash-separated parts means there is no state or no version,
					// so the file is skipped.
					if (nLen < 3) continue;
					// Example: "fb-Nord-West-16.csv" splits into fb, Nord, West and 16.csv, and
					// the version text becomes "16".
					string sVersion = parts[nLen-1].ToLower().Replace(".csv","");

					if (sVersion.Length < 2) continue;
					int nHauptvers = 2;
					int nVers = 0;
					try
					{
						// The last digit is the minor version and everything before it is the
						// major version: "16" gives 1 and 6, "210" gives 21 and 0. Non-numeric
						// text makes Parse throw, and that file is skipped.
						nVers = int.Parse(sVersion.Substring(sVersion.Length-1));
						nHauptvers = int.Parse(sVersion.Substring(0,sVersion.Length-1));
					} catch (Exception ex)
					{
						string dmy = ex.Message;
						continue;
					}
					string sBundesland = parts[1];
					// The middle parts are joined again with dashes, so the example above yields
					// the state name "Nord-West".
					nLen = 2; while (nLen < parts.Length - 1) sBundesland += "-" + parts[nLen++];
					// kommt in der Liste vor ??
					nLen = 1;
					eBundesland bl = eBundesland.andere;
					// The name is compared with the display text of enum values 1 up to, but not
					// including, andere. A name that matches none of them leaves bl at andere, and
					// the file is skipped.
					while (nLen < (int)eBundesland.andere)
					{
						if (Umgebung.GibTextZuWert(eAufzaehlungen.eBundesland,nLen) == sBundesland)
						{
							bl = (eBundesland)nLen;
							break;
						}
						nLen ++;
					}
					if (bl == eBundesland.andere) continue; // ggf. protokollieren
					// The key has the form "Version 1.6", which is the form the prefix tests
					// further down look for.
					sVersion = "Version " + nHauptvers.ToString() + "." + nVers.ToString();
					// versions groups the states under each version key. A state that is already
					// listed for a version is not added again.
					if (!versions.ContainsKey(sVersion))
					{
						SortedList blvers = new SortedList();
						blvers.Add(bl,sBundesland);
						versions.Add(sVersion, new object[]{nHauptvers,nVers,blvers});
					}
					else
					{
						object[] vlist = (object[])versions[sVersion];
						SortedList blvers = (SortedList)vlist[2];
						if (!blvers.ContainsKey(bl)) blvers.Add(bl,sBundesland);
					}

					// Each state keeps its own SortedList from version key to {major, minor},
					// ordered by the key string.
					object liste = blVersionen[bl];
					if (liste == null)
					{
						SortedList verlist = new SortedList();
						verlist.Add(sVersion, new object[]{nHauptvers, nVers});
						blVersionen[bl] = verlist;
					}
					else
					{
						(liste as SortedList).Add(sVersion,new object[]{nHauptvers, nVers});
					}
				}
                // Die Versionen je Bundesland müssen in index-aufsteigender Reihenfolge hinzugefügt werden
                // Die Reihenfolge in blVersions(Key) = BL ist unterschiedlich !!!!!!!!!!!
                IEnumerator enu = blList.GetEnumerator();
				// The states are walked in reverse enum order. Because each state menu is inserted
				// at index 0, both in fachbedeutungen and in allMenuItems, values handled as 3, 2,
				// 1 end up displayed as 1, 2, 3.
				List<ToolStripMenuItem> allMenuItems = new List<ToolStripMenuItem>();
				while (enu.MoveNext())
				{
					eBundesland eBL = (eBundesland)enu.Current;
					string sBL = Umgebung.GibTextZuWert(eAufzaehlungen.eBundesland, (int)eBL);
					// The string indexer of DropDownItems looks an item up by its Name. A state
					// that already has an item with that name is left unchanged.
					ToolStripMenuItem mi_bl = (ToolStripMenuItem)fachbedeutungenToolStripMenuItem.DropDownItems[sBL];
					if (mi_bl == null)
					{
						// Reihenfolge
						List<ToolStripMenuItem> downMenueItems = new List<ToolStripMenuItem>();
						List<ToolStripMenuItem> fbvList = new List<ToolStripMenuItem>();

						SortedList listevers = (blVersionen[eBL] as SortedList);
						// States without any file still have null here and get no menu.
						if (listevers != null)
						{
							// Obermenue
							mi_bl = new ToolStripMenuItem(sBL);
							fachbedeutungenToolStripMenuItem.DropDownItems.Insert(0,mi_bl);
							// A second, parallel top item is built for fbvMenuItem. It is
							// collected in allMenuItems and attached only after all states have
							// been handled.
							ToolStripMenuItem fbvTopMI = new ToolStripMenuItem(sBL);
							allMenuItems.Insert(0,fbvTopMI);
							IDictionaryEnumerator iEnum = listevers.GetEnumerator();
							// The SortedList yields the versions in ascending key order, and
							// Insert(0) reverses that, so each state submenu lists "Version 1.6"
							// above "Version 1.5".
							while (iEnum.MoveNext())
							{
								ToolStripMenuItem fblTopMenu = new ToolStripMenuItem((string)iEnum.Key);
								try
								{
									// Each of the two menu items gets its own FblVersion: this one
									// is selected through WähleFBL, the parallel one is handled by
									// Navigator.fbv_Add.
									fblTopMenu.Tag = FblVersion.Erzeuge((int)(iEnum.Value as object[])[0],(int)(iEnum.Value as object[])[1],sBL);
									downMenueItems.Insert(0,fblTopMenu);
									fblTopMenu.Click += new EventHandler(WähleFBL);

									ToolStripMenuItem fbvTopMenue = new ToolStripMenuItem((string)iEnum.Key);
									fbvTopMenue.Tag = FblVersion.Erzeuge((int)(iEnum.Value as object[])[0],(int)(iEnum.Value as object[])[1],sBL);
									fbvList.Insert(0, fbvTopMenue);
									fbvTopMenue.Click += new EventHandler(Navigator.fbv_Add);
								}
								catch (Ausnahme ex)
								{
									string dmy = ex.Message;
									// When Erzeuge throws an Ausnahme, a warning is logged. If the
									// first call throws, the version appears in neither menu.
									Umgebung.Melde(-1,"Fachbedeutungslistenversion " +
										((int)(iEnum.Value as object[])[0]).ToString() + "." +
										((int)(iEnum.Value as object[])[1]).ToString() + " " +
										sBL + " ist nicht gültig.",
										eMeldTyp.Warnung, eProtokollTyp.txt);
								}
							}
							foreach(ToolStripMenuItem mi in downMenueItems)
							{
								mi_bl.DropDownItems.Add(mi);
							}
							foreach(ToolStripMenuItem mi in fbvList)
							{
								fbvTopMI.DropDownItems.Add(mi);
							}

						}
					}
				}

				// Menue hinzufügen
				foreach(ToolStripMenuItem menu in allMenuItems)
				{
					 this.fbvMenuItem.DropDownItems.Add(menu);
				}

				Fachbedeutungsliste fbl = null;
				// Only top-level entries whose text starts with "Version 1.6", "1.5", "1.4" or
				// "1.3" get per-state lists. The state menus added above are labelled with state
				// names and so do not match.
				foreach (ToolStripMenuItem tlsMI in fachbedeutungenToolStripMenuItem.DropDownItems)
				{
					if (tlsMI.Text.StartsWith("Version 1.6"))
					{
						int n = 1; // Index 0 ist "alle BL"
						// nacheinander zu öffnen
						ToolStripMenuItem blMI = null;
						FblVersion fV = null;
						// For each state value from 1 up to andere, a Fachbedeutungsliste is built
						// from a temporary FblVersion. That FblVersion is freed with Vernichte
						// right after Erzeuge, while the list itself stays in the item's Tag.
						while (n < (int)eBundesland.andere)
						{
							string sBL = Umgebung.GibTextZuWert(eAufzaehlungen.eBundesland, n);
							blMI = new ToolStripMenuItem(sBL);
							fV = FblVersion.Erzeuge(1, 6, sBL);
							blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
							fV.Vernichte();
							fV = null;

							tlsMI.DropDownItems.Add(blMI);
							blMI.Click += new EventHandler(WähleFBL);
							n++;
						}
						// "Alle BL" ans Ende
						blMI = new ToolStripMenuItem("alle Bundesländer");
						// Erzeuge without a state gives the version covering all states.
						fV = FblVersion.Erzeuge(1, 6); // alle BL
						blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
						fV.Vernichte();
						fV = null;
						tlsMI.DropDownItems.Add(blMI);
						blMI.Click += new EventHandler(WähleFBL);
						// The all-states list for 1.6 becomes the preselected list. If more than
						// one entry starts with "Version 1.6", the last one wins.
						fbl = (blMI.Tag as Fachbedeutungsliste);
					}
					else if (tlsMI.Text.StartsWith("Version 1.5"))
					{
						// Versions 1.5, 1.4 and 1.3 follow the same pattern as 1.6, except that
						// they never set the preselection.
						int n = 1; // Index 0 ist "alle BL"
						// nacheinander zu öffnen
						ToolStripMenuItem blMI = null;
						FblVersion fV = null;
						while (n < (int)eBundesland.andere)
						{
							string sBL = Umgebung.GibTextZuWert(eAufzaehlungen.eBundesland, n);
							blMI = new ToolStripMenuItem(sBL);
							fV = FblVersion.Erzeuge(1, 5, sBL);
							blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
							fV.Vernichte();
							fV = null;

							tlsMI.DropDownItems.Add(blMI);
							blMI.Click += new EventHandler(WähleFBL);
							n++;
						}
						// "Alle BL" ans Ende
						blMI = new ToolStripMenuItem("alle Bundesländer");
						fV = FblVersion.Erzeuge(1, 5); // alle BL
						blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
						fV.Vernichte();
						fV = null;
						tlsMI.DropDownItems.Add(blMI);
						blMI.Click += new EventHandler(WähleFBL);
					}
					else if (tlsMI.Text.StartsWith("Version 1.4"))
					{
						int n = 1; // Index 0 ist "alle BL"
						// nacheinander zu öffnen
						ToolStripMenuItem blMI = null;
						FblVersion fV = null;
						while (n < (int)eBundesland.andere)
						{
							string sBL = Umgebung.GibTextZuWert(eAufzaehlungen.eBundesland, n);
							blMI = new ToolStripMenuItem(sBL);
							fV = FblVersion.Erzeuge(1, 4, sBL);
							blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
							fV.Vernichte();
							fV = null;

							tlsMI.DropDownItems.Add(blMI);
							blMI.Click += new EventHandler(WähleFBL);
							n++;
						}

						// "Alle BL" ans Ende
						blMI = new ToolStripMenuItem("alle Bundesländer");
						fV = FblVersion.Erzeuge(1, 4); // alle BL
						blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
						fV.Vernichte();
						fV = null;
						tlsMI.DropDownItems.Add(blMI);
						blMI.Click += new EventHandler(WähleFBL);
					}
					else if (tlsMI.Text.StartsWith("Version 1.3"))
					{
						int n = 1; // Index 0 ist "alle BL"
						// nacheinander zu öffnen
						ToolStripMenuItem blMI = null;
						FblVersion fV = null;
						while (n < (int)eBundesland.andere)
						{
							string sBL = Umgebung.GibTextZuWert(eAufzaehlungen.eBundesland, n);
							blMI = new ToolStripMenuItem(sBL);
							fV = FblVersion.Erzeuge(1, 3, sBL);
							blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
							fV.Vernichte();
							fV = null;

							tlsMI.DropDownItems.Add(blMI);
							blMI.Click += new EventHandler(WähleFBL);
							n++;
						}

						// "Alle BL" ans Ende
						blMI = new ToolStripMenuItem("alle Bundesländer");
						fV = FblVersion.Erzeuge(1, 3); // alle BL
						blMI.Tag = Fachbedeutungsliste.Erzeuge(fV);
						fV.Vernichte();
						fV = null;
						tlsMI.DropDownItems.Add(blMI);
						blMI.Click += new EventHandler(WähleFBL);
					}
				}
				// This stays null when no entry starting with "Version 1.6" exists.
				GewählteFBListe = fbl;
			}

			// The plugin directory is searched in this order: beside the startup path, then beside
			// this assembly's file, then under the resource directory.
			string pluginsVerzeichnis = System.Windows.Forms.Application.StartupPath + "\\plugins";
			if (!Directory.Exists(pluginsVerzeichnis))
			{
				System.Reflection.Assembly ass = System.Reflection.Assembly.GetAssembly(this.GetType());
				// The replace only strips the exact name "OKSTRAWerkzeug.dll" after the platform's
				// separator. For any other file name the path does not exist and the resource
				// directory is used.
				pluginsVerzeichnis = ass.Location.Replace(Path.DirectorySeparatorChar + "OKSTRAWerkzeug.dll","") + "\\plugins";
				if (!Directory.Exists(pluginsVerzeichnis)) pluginsVerzeichnis = Umgebung.GibRessourcenVerzeichnis() + "\\plugins";
			}
			ArrayList dlls = new ArrayList();
			if (Directory.Exists(pluginsVerzeichnis))
			{
				DirectoryInfo di = new DirectoryInfo(pluginsVerzeichnis);
				// Every dll in the directory is loaded. A failure on one file is logged as a
				// warning, and the loop continues with the next file.
				FileInfo[] l = di.GetFiles("*.dll");
				foreach (FileInfo fi in l)
				{
					try
					{
						MethodInfo mi = null;
						// Unterschiedliche Runtime-Versionen ??? geht eigentlich nicht !
						Assembly ass = null;
						try
						{
							// zunächst die neue Methode versuchen; läuft dann ohne Policies
							mi = typeof(Assembly).GetMethod("UnsafeLoadFrom",new Type[]{typeof(string)});
                            // UnsafeLoadFrom is looked up by reflection. If the runtime does not
                            // have it, LoadFile is used instead, and the catch below also falls
                            // back to LoadFile when the invoke throws.
                            ass = mi != null ? (Assembly)mi.Invoke(null,new object[]{fi.FullName}) : Assembly.LoadFile(fi.FullName);
            			}
						catch (Exception ex)
						{
							string dmy = ex.Message;
							ass = Assembly.LoadFile(fi.FullName);
						}
						if (ass != null) dlls.Add(ass);
					}
					catch(Exception ex)
					{
						// Library exceptions contribute their GibMeldungstext, and any other
						// exception contributes its Message.
						string sMeld = NavigatorObjekt.PrüfeTyp(ex, typeof(Oklabi_NET.Ausnahme))? (ex as Oklabi_NET.Ausnahme).GibMeldungstext() : ex.Message;
						Umgebung.Melde(-1,"Plugin " + fi + " nicht geladen, Meldung: " + sMeld,eMeldTyp.Warnung, eProtokollTyp.txt);
					}
				}
			} else
				Umgebung.Melde(-1,"Plugin-Verzeichnis " + pluginsVerzeichnis + " nicht gefunden.",eMeldTyp.Warnung, eProtokollTyp.txt);

			Hashtable ht = null;
			try
			{
				// Plugins are found through the method name FuehreAus. Any exception leaves ht
				// null, in which case no plugin menus are built and nothing is logged.
				ht = new PluginFinder(dlls).GibPlugins("FuehreAus"); // Plugin-Description := [string := NavigatorMenuCategory.string, IPlugin]
			}
			catch(Exception e)
			{
				string dmy = e.Message;
			}

			if (ht != null)
			{
				// Doppelte Plugins löschen
				IDictionaryEnumerator enu = ht.GetEnumerator();
				// A plugin whose type full name is missing from the list returned by
				// EntferneDuplikate is skipped. When that list is null, every plugin is processed.
				ArrayList dups = EntferneDuplikate(ht);
				while (enu.MoveNext())
				{
					// The key becomes the submenu text under the group menu, and all plugins that
					// share a key share that submenu.
					string key = (string)enu.Key;
					ToolStripMenuItem groupMenue = null, subMenu = null;
					// This flag lives per key, not per plugin. For an existing submenu it restarts
					// from that submenu's Visible, and any visible plugin or subgroup sets it to
					// true.
					bool bSichtbarkeitGefunden = false;
					bool bDatenbankMenue = false;
					bool bStatKorrektureinfügen = false;
					bool bPluginInMenue = false;
					IEnumerator subenu = ((ArrayList)enu.Value).GetEnumerator();
					while (subenu.MoveNext())
					{
						PluginDescription pi = ((PluginDescription)subenu.Current);

						// Ausblenden der Plugins, die es doppelt gibt (Erkennung am Typ plus Prüfung der Beschreibung)
						if (dups != null && pi != null && pi.Objekt != null && !dups.Contains(pi.Objekt.GetType().FullName))
						{
							continue;
						}
						else
						{
							// These flags describe the current plugin only, so they are reset for
							// each plugin.
							bDatenbankMenue = false;
							bStatKorrektureinfügen = false;
							bPluginInMenue = false;

							// Zielhierarchie bestimmen
							if (pi.Objekt.Kategorie == "Datenbank")
							{
								if (pi.Objekt.Beschreibung == "laden")
								{
									groupMenue = this.ladenToolStripMenuItem;

                                    // The laden and entladen items are recorded as dbimport and
                                    // dbexport only in batch mode.
                                    bDatenbankMenue = istBatch;
								}
								else
									if (pi.Objekt.Beschreibung == "entladen")
								{
									groupMenue = this.ausgebenToolStripMenuItem;
                                    bDatenbankMenue = istBatch;
								}
								else groupMenue = this.pluginsToolStripMenuItem;
							}
							else if (pi.Objekt.Kategorie == "Gitterdatei")
							{
								// A Gitterdatei plugin turns the gitterdatei menu item itself into
								// the clickable entry, and no submenu is created for it.
								groupMenue = this.gitterdateiToolStripMenuItem;
								groupMenue.Tag = pi;
								groupMenue.Visible = pi.Objekt.Sichtbarkeit;
								groupMenue.Click += new EventHandler(WählePlugin);
								bPluginInMenue = true;
							}
							else
							{
								groupMenue = this.pluginsToolStripMenuItem;
							}
							if (key=="Korrekturen")
							{
								// Only the Korrekturen plugin described as "Stationierung
								// korrigieren" supplies the statKorrektur items.
								bStatKorrektureinfügen = pi.Objekt.Beschreibung == "Stationierung korrigieren";
							}
							if (!bPluginInMenue)
							{
								subMenu = null;
								// An existing submenu is found by exact text equality with the
								// key.
								foreach(ToolStripMenuItem obj in groupMenue.DropDownItems)
								{
									if (obj.Text == key)
									{
										subMenu = obj;
										break;
									}
								}
								if (subMenu == null)
								{
									subMenu = new ToolStripMenuItem(key);
									groupMenue.DropDownItems.Add(subMenu);
									// Only newly created submenus get the plugin_DropDownOpening
									// handler.
									subMenu.DropDownOpening += new EventHandler(plugin_DropDownOpening);
								}
								else bSichtbarkeitGefunden = subMenu.Visible; // wenn es schon Sichtbarkeit gab, nicht abändern

								ToolStripMenuItem item = new ToolStripMenuItem(pi.Objekt.Beschreibung);
								item.Tag = pi;
								item.Visible = pi.Objekt.Sichtbarkeit;
								if (pi.Objekt.Sichtbarkeit) bSichtbarkeitGefunden = true; // das Plugin-Menue wird grundsätzlich als sichtbar angesehen, wenn auch nur eines der Plugins im Untermenue sichtbar ist
								subMenu.DropDownItems.Add(item);

								string[] subs = pi.Objekt.Untergruppen;
								// Without subgroups the item itself is clickable. Otherwise only
								// its subgroup items are, and all of them share the same
								// PluginDescription in their Tag.
								if (subs == null || subs.Length == 0)
								{
									item.Click += new EventHandler(WählePlugin);
                                    // A "laden" item becomes dbimport. An "entladen" item becomes
                                    // dbexport only if its text contains "steuerdatei" in any
                                    // letter case. A later match overwrites an earlier one.
                                    if (bDatenbankMenue)
                                    {
                                        if (pi.Objekt.Beschreibung == "laden")
                                            dbimport = item;
                                        else
                                            if (pi.Objekt.Beschreibung == "entladen" && item.Text.ToLower().IndexOf("steuerdatei") >= 0)
                                                dbexport = item;
                                    }
								}
								else
								{
									int i = 0;
									while (i < subs.Length)
									{
										ToolStripMenuItem subitem = new ToolStripMenuItem(subs[i++]);
										subitem.Visible = pi.Objekt.Sichtbarkeit;
										if (pi.Objekt.Sichtbarkeit) bSichtbarkeitGefunden = true;
										item.DropDownItems.Add(subitem);
										subitem.Tag = pi;
										subitem.Click += new EventHandler(WählePlugin);
										if (bDatenbankMenue)
										{
											if (pi.Objekt.Beschreibung == "laden")
												dbimport = subitem;
											else
												if (pi.Objekt.Beschreibung == "entladen" && subitem.Text.ToLower().IndexOf("steuerdatei") >= 0)
													dbexport = subitem;
										}
										// Subgroup texts containing "m -> km" or "km -> m" are
										// kept as statKorrekturM and statKorrekturKM.
										if (bStatKorrektureinfügen)
										{
											// die ist dann für nach Ausführung sichtbar !!
											if (subitem.Text.IndexOf("m -> km") >= 0) statKorrekturM = subitem;
											else if (subitem.Text.IndexOf("km -> m") >= 0) statKorrekturKM = subitem;
										}
									}
								}
								// A visible plugin in the group "Suche" enables and shows the
								// search text box.
								if (pi.Objekt.Gruppe == "Suche" && pi.Objekt.Sichtbarkeit)
								{
									// Suchtextbox einblenden
									this.patternToolStripTextBox.Enabled = true;
									this.patternToolStripTextBox.Visible = true;
								}
								// The submenu is shown whenever at least one entry under its key
								// counted as visible.
								if (subMenu != null) subMenu.Visible = bSichtbarkeitGefunden;
							}
						}
					}
				}

				// The plugins menu is enabled and shown only when at least one entry was added to
				// it.
				if (this.pluginsToolStripMenuItem.DropDownItems.Count > 0)
				{
					this.pluginsToolStripMenuItem.Enabled = true;
					this.pluginsToolStripMenuItem.Visible = true;
					this.pluginsToolStripMenuItem.DropDownOpening += new EventHandler(plugin_DropDownOpening);
				}
			}
			SetzeProtokoll(false);


			Oklabi_NET.Enumerator enumerator = Oklabi_NET.Version.GibEnumerator();
			while (enumerator.MoveNext())
			{
				Oklabi_NET.Version v = enumerator.Current as Oklabi_NET.Version;
				string sVal = v.GibText(true);
				// Version texts that contain "?" are skipped entirely and never reach
				// listeVersionen.
				if (sVal.IndexOf("?") >= 0) {continue;}
				// kannOKSTRA latches: once a version text contains "OKSTRA", it stays true for all
				// later versions, and kannCTE can only be set from that point on.
				if (sVal.IndexOf("OKSTRA") >= 0) kannOKSTRA = true;
				// A major version below 2 always sets kannCTE. For major version 2 or higher,
				// kannCTE is set only if ProfilMitCTEDefaults is false and WennMöglichCTE is true.
				if (kannOKSTRA)
					if (v.GibHauptversion() < 2 || (!Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.ProfilMitCTEDefaults) && Oklabi_NET.Umgebung.GibEinstellung<bool>(eEinstellung.WennMöglichCTE)))
						kannCTE = true;
				listeVersionen.Add(sVal,enumerator.Current);
				v.Vernichte();
			}
			enumerator.Vernichte();
			enumerator = null;
			// Each version gets a migration entry, with the Version in its Tag, and a
			// standard-profile entry, with the Profil from GibStandardprofil in its Tag. Insert(0)
			// reverses the order in which listeVersionen yields them.
			IDictionaryEnumerator denu = listeVersionen.GetEnumerator();
			while (denu.MoveNext())
			{
				ToolStripMenuItem tsMI = new ToolStripMenuItem((string)denu.Key);
				migrierenToolStripMenuItem.DropDownItems.Insert(0,tsMI);
				tsMI.Click += new EventHandler(migrieren_Click);
				tsMI.Tag = denu.Value;
				// Standardprofil
				tsMI = new ToolStripMenuItem((string)denu.Key);
				standardprofilToolStripMenuItem.DropDownItems.Insert(0,tsMI);
				tsMI.Click += new EventHandler(standardProfil_Click);
				Profil pr = Profil.GibStandardprofil((Oklabi_NET.Version)denu.Value);
				tsMI.Tag = pr;
			}
			// Erste Version auswählen
			if (migrierenToolStripMenuItem.DropDownItems.Count>0)(migrierenToolStripMenuItem.DropDownItems[0] as ToolStripMenuItem).Checked = true;

			// #############################################################
			// Test
			if (checkThis)
			{
				// For each source below, the same enumerator is run through loopEnumerator twice,
				// with the flag pairs (false, true) and then (true, false). A fresh enumerator is
				// then run once with (false, false). Every enumerator is freed with Vernichte, the
				// results in dmy are discarded, and rückgabe is passed by ref through all the
				// calls.
				string rückgabe = "";
				int dmy;
				// The first source is a multi-line geometry in ETRS89_UTM32, read from a text with
				// two line strings.
				Oklabi_NET.Geometrie g = Geometrie.Erzeuge(eGeoTyp.MultiLinie,eKoordRefSys.ETRS89_UTM32,"MULTILINESTRING ((387001.0886880264 5638203.853981709, 386996.8386555338 5638200.796940793), (386982.2617762246 5638206.314515401, 387009.17864867765 5638199.753061728, 387020.0646968165 5638200.349557516))");
				Oklabi_NET.Enumerator geoEnu = g.GibEnumerator();
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = g.GibEnumerator();
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				g.Vernichte();
				//  
				// SNO-Einelement 
				AnyType a = AnyType.Erzeuge("Juhu", true);
				a.FuegeHinzu<string>("auweia"); // wird ignoriert
				geoEnu = a.GibEnumerator();
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = a.GibEnumerator();
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				a.Vernichte();
				//  
				geoEnu = Oklabi_NET.Version.GibEnumerator(); // alle
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = Oklabi_NET.Version.GibEnumerator(); // alle
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				// alle OKSTRA-Objektarten          // SIEHE BISHER KEINEN GRUND, DIESE RÜCKWÄRTS ZU DURCHLAUFEN 
				Oklabi_NET.Version ve = Oklabi_NET.Version.Erzeuge(2,21,0);
				geoEnu = Oklabi_NET.Objektart.GibEnumerator(ve); 
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = Oklabi_NET.Objektart.GibEnumerator(ve); // alle
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				// alle Schemata der Version
				geoEnu = ve.GibSchemaEnumerator();
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = ve.GibSchemaEnumerator();
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				// alle Eigenschaften der Version der Objektart "Verwaltungsbezirk" - nur Hauptschema !!!! 
				Oklabi_NET.Objektart ob = Oklabi_NET.Objektart.Gib("Verwaltungsbezirk",ve);
				geoEnu = ob.GibEnumerator();
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = ob.GibEnumerator(); // alle
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				// alle Eigenschaften der Version der Objektart "Art_Pruefung" - ggf. abgeleitete OBA 
				ob = Oklabi_NET.Objektart.Gib("Art_Pruefung",ve);
				geoEnu = ob.GibEigenschaften();
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = ob.GibEigenschaften(); // alle
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				// Objektarten (alle) des Standardprofils der Version
				Profil p = Profil.GibStandardprofil(ve);
				geoEnu = p.GibObjektarten();
				dmy = loopEnumerator(geoEnu,false,true,ref rückgabe);
				dmy = loopEnumerator(geoEnu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				geoEnu.Vernichte();
				geoEnu = p.GibObjektarten();
				dmy = loopEnumerator(geoEnu,false,false,ref rückgabe);
				geoEnu.Vernichte();
				// Eigenschaften der OBA Art_Pruefung
				Oklabi_NET.Enumerator enu = p.GibEigenschaften(ob);
				dmy = loopEnumerator(enu,false,true,ref rückgabe);
				dmy = loopEnumerator(enu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				enu.Vernichte();
				enu = p.GibEigenschaften(ob);
				dmy = loopEnumerator(enu,false,false,ref rückgabe);
				enu.Vernichte();
				// alle einprägsamen Namen
				enu = Oklabi_NET.Profil.GibProfile();
				dmy = loopEnumerator(enu,false,true,ref rückgabe);
				dmy = loopEnumerator(enu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				enu.Vernichte();
				enu = Oklabi_NET.Profil.GibProfile();
				dmy = loopEnumerator(enu,false,false,ref rückgabe);
				enu.Vernichte();
				//——————————————————
				// Ein Datenbestand 
				Oklabi_NET.Datenbestand db = Oklabi_NET.Datenbestand.Erzeuge(ve);
				Oklabi_NET.Objektart o1 = Objektart.Gib("Abschnitt", ve);
				Oklabi_NET.Objektart o2 = Objektart.Gib("Ast", ve);
				db.FuegeHinzu(o1);
				db.FuegeHinzu(o2);
				db.FuegeHinzu(ob);

				enu = db.GibEnumerator();
				dmy = loopEnumerator(enu,false,true,ref rückgabe);
				dmy = loopEnumerator(enu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				enu.Vernichte();
				enu = db.GibEnumerator();
				dmy = loopEnumerator(enu,false,false,ref rückgabe);
				enu.Vernichte();
				System.Collections.ArrayList oL = new System.Collections.ArrayList();
				oL.Add(o2);
				// The filter contains only Ast and restricts the data-set enumerator to that
				// object type.
				Oklabi_NET.Objektartfilter f = Objektartfilter.Erzeuge(oL);
				enu = db.GibEnumerator(f);
				dmy = loopEnumerator(enu,false,true,ref rückgabe);
				dmy = loopEnumerator(enu,true,false,ref rückgabe); // sonst gibt's beim zweiten mal 0 zurück
				enu.Vernichte();
				enu = db.GibEnumerator(f);
				dmy = loopEnumerator(enu,false,false,ref rückgabe);
				enu.Vernichte();
				// The filter, data set and profile are freed before the version they were created
				// from.
				f.Vernichte();
				db.Vernichte();
				p.Vernichte();
				ve.Vernichte();
			}
			// #############################################################
		}
	}
}
