/*
 * Supports importing an object model into a PostgreSQL/PostGIS database. It works out which
 * properties become table columns and what the geometry columns are called. It checks whether
 * objects and relation rows already exist, writes relation rows into an intermediate table, and
 * creates object-kind tables recursively, with referenced kinds first. GibSpalten is the shared
 * column filter used by PrüfeObjektartTabelle. Relations flow from the outer SchreibeRelation
 * through the inner overload into IstRelationVorhanden, and ErzeugeZwTabStatement lazily fills the
 * shared insertZwTab statement. Shared state includes enumEntries, insertZwTab, ObjektartListe and
 * flags such as RESET, USE_PREPARED and PROFIL_EXT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oklabi_NET;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Data.Common;
using OKSTRAWerkzeug;
using NpgsqlTypes;

namespace OKSTRAPlugin
{
	/// <summary>
	/// Aktives Plugin für den Datenimport in eine PostGIS-Datenbank
	/// </summary>
	public partial class Okstra2Db : IPlugin
	{
		/// <summary>
		/// Maps the state name from the list's version to eBundesland and returns a combined key
		/// through fbv_id: the enum value times 100000 plus major version times 10 plus minor
		/// version. For example, with an enum value of 3, major 1 and minor 5, the key is 300015.
		/// </summary>
		private Oklabi_NET.eBundesland gibBundesland(Fachbedeutungsliste fbl, out int fbv_id)
		{
			// When no list is given, the caller gets this default together with eBundesland.keine.
			fbv_id = 16;
			if (fbl == null)
			{
				return eBundesland.keine;
			}
			eBundesland retVal;
			FblVersion fblv = fbl.GibFblVersion();
			string bundesland = fblv.GibBundesland();
			fbv_id = fblv.GibHauptversion() * 10 + fblv.GibUnterversion();
			// The version object is destroyed with Vernichte once both the state name and the
			// version numbers have been read from it; nothing reads it afterwards.
			fblv.Vernichte();
			// Comparisons are exact and case-sensitive, so a name that differs in spelling or case
			// falls through to eBundesland.keine.
			if (bundesland == "alle")
				retVal = eBundesland.alle;
			else if (bundesland == "Schleswig-Holstein")
				retVal = eBundesland.SH;
			else if (bundesland == "Hamburg")
				retVal = eBundesland.HH;
			else if (bundesland == "Niedersachsen")
				retVal = eBundesland.NI;
			else if (bundesland == "Bremen")
				retVal = eBundesland.HB;
			else if (bundesland == "Nordrhein-Westfalen")
				retVal = eBundesland.NW;
			else if (bundesland == "Hessen")
				retVal = eBundesland.HE;
			else if (bundesland == "Rheinland-Pfalz")
				retVal = eBundesland.RP;
			else if (bundesland == "Baden-Württemberg")
				retVal = eBundesland.BW;
			else if (bundesland == "Bayern")
				retVal = eBundesland.BY;
			else if (bundesland == "Saarland")
				retVal = eBundesland.SL;
			else if (bundesland == "Berlin")
				retVal = eBundesland.BE;
			else if (bundesland == "Brandenburg")
				retVal = eBundesland.BB;
			else if (bundesland == "Mecklenburg-Vorpommern")
				retVal = eBundesland.MV;
			else if (bundesland == "Sachsen")
				retVal = eBundesland.SN;
			else if (bundesland == "Sachsen-Anhalt")
				retVal = eBundesland.ST;
			else if (bundesland == "Thüringen")
				retVal = eBundesland.TH;
			else if (bundesland == "Autobahn")
				retVal = eBundesland.Autobahn;
			else
				retVal = eBundesland.keine;
			// Konstante für Bundesland und Hauptversion- und Unterversion der Fachbedeutungsliste
			fbv_id = (int)retVal * 100000 + fbv_id;
			return retVal;
		}

		/// <summary>
		/// Chooses a geometry kind from the pair of object-kind name and property name, both
		/// lowercased, so the match ignores case. Only the listed pairs give a kind. For example,
		/// symbol with symbolbedeutung gives Punkt and bruchkante with fachliche_bedeutung gives
		/// Linie; any other pair gives keine.
		/// </summary>
		private eGeoTyp gibFbGeoTyp(Fachobjekt fObj, Oklabi_NET.Eigenschaft eig)
		{
			string oaName = fObj.GibObjektart().GibName().ToLower();
			string pName = eig.GibName().ToLower();
			if ("allgemeines_flaechenobjekt".Equals(oaName) && "fachliche_bedeutung".Equals(pName))
			{
				return eGeoTyp.Flaeche;
			}
			if ("allgemeines_linienobjekt".Equals(oaName) && "fachliche_bedeutung".Equals(pName))
			{
				return eGeoTyp.Linie;
			}
			if ("allgemeines_punktobjekt".Equals(oaName) && "fachliche_bedeutung".Equals(pName))
			{
				return eGeoTyp.Punkt;
			}
			if ("allgemeines_volumenobjekt".Equals(oaName) && "fachliche_bedeutung".Equals(pName))
			{
				return eGeoTyp.Volumen;
			}
			if ("beschriftung".Equals(oaName) && "textbedeutung".Equals(pName))
			{
				return eGeoTyp.text;
			}
			if ("bruchkante".Equals(oaName) && "fachliche_bedeutung".Equals(pName))
			{
				return eGeoTyp.Linie;
			}
			if ("symbol".Equals(oaName) && "symbolbedeutung".Equals(pName))
			{
				return eGeoTyp.Punkt;
			}
			return eGeoTyp.keine;
		}

		/// <summary>
		/// Returns null unless the property is geometry-typed and both arguments are set. A value
		/// that is already a geometry is returned directly. For an object value, the matching Geo*
		/// attribute of that object is read according to the property's unit, so both 2D and 3D
		/// points read GeoPunkt.
		/// </summary>
		public Oklabi_NET.Geometrie GibGeometrie(Oklabi_NET.Eigenschaft prop, Oklabi_NET.AnyType any)
		{
			if (prop != null && any != null && prop.GibTyp().Equals(eTyp.Geometrie))
			{
				switch (any.GibTyp())
				{
					case eTyp.Geometrie:
						return any.Gib<Geometrie>();
					case eTyp.Objekt:
						AnyType geom = null;
						Fachobjekt fObj = any.Gib<Fachobjekt>();
						switch (prop.GibEinheit())
						{
							case eEinheitTyp.Punktgeometrie_2D:
							case eEinheitTyp.Punktgeometrie_3D:
								geom = fObj.Gib("GeoPunkt");
								break;
							case eEinheitTyp.Linie_2D:
							case eEinheitTyp.Linie_3D:
								geom = fObj.Gib("GeoLinie");
								break;
							case eEinheitTyp.Flaeche_2D:
							case eEinheitTyp.Flaeche_3D:
								geom = fObj.Gib("GeoFlaeche");
								break;
							case eEinheitTyp.Volumen_3D:
							case eEinheitTyp.Volumen_4D:
								geom = fObj.Gib("GeoVolumen");
								break;
							default:
								// A unit with no matching geometry attribute ends the lookup at
								// once with null.
								return null;
						}
						if (geom != null && geom.GibTyp().Equals(eTyp.Geometrie))
							return geom.Gib<Geometrie>();
						// An attribute that is missing or not geometry-typed leaves the switch and
						// ends in the final null.
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Name des Attributes (der Spalte) holen unter Berücksichtigung der Spaltennamen für Geometriedaten im SQL-Datenpaket
		/// </summary>
		/// <param name="eig"></param>
		/// <returns></returns>
		private string GibSpaltenname(Oklabi_NET.Eigenschaft eig)
		{
			if (eig == null)
				return "";
			Oklabi_NET.Version ver = eig.GibVersion();
			try
			{
				if (ver.GibModellierung() == eModellierung.SQL)
				{
					switch (eig.GibTyp())
					{
						case eTyp.Punktgeometrie:
						case eTyp.Punktgeometrieliste:
							return "__the_point";
						case eTyp.Linie:
						case eTyp.Linienliste:
							return "__the_line";
						case eTyp.Flaeche:
						case eTyp.Flaechenliste:
							return "__the_region";
						case eTyp.Volumen:
						case eTyp.Volumenliste:
							return "__the_volume";
						default:
							return eig.GibName();
					}
				}
				return eig.GibName();
			}
			finally
			{
				if (ver != null)
					ver.Vernichte();
			}
		}

		/// <summary>
		/// Appends the property to the list and sets hatMultiGeo when the property is an
		/// association to the kind named Multigeometrie. The flag is only ever set to true here,
		/// never reset.
		/// </summary>
		private void joinProperty(ref ArrayList liste, Oklabi_NET.Eigenschaft eg, ref bool hatMultiGeo)
		{
			if (eg.GibTyp().Equals(Oklabi_NET.eTyp.Objekt))
			{
				Objektart ziel = eg.GibAssoziation();
				if (ziel != null && "Multigeometrie".Equals(ziel.GibName()))
					hatMultiGeo = true;
			}
			liste.Add(eg);
		}
		
		/// <summary>
		/// Ermittelt die Eigenschaften, die im Ergebnisdatensatz benötigt werden
		/// Die Liste wird zurückgegeben
		/// Die Methode trägt Sorge dafür, dass die künstlichen Geometriespalten nur einmal
		/// vorkommen und versucht zunächst die geometrieliefernde Eigenschaft bei künstlichen
		/// Spalten zu finden
		/// </summary>
		/// <param name="oa">Objektart</param>
		/// <param name="properties">Liste mit Eigenschaften (z. B. aus Fachobjekt holen</param>
		/// <param name="hatMultiGeo">Out-Parameter: gibt an, ob die künstlichen Geometriespalten aus einer angehängten Multigeometrie der Geometriespalten-Objektarten stammen</param>
		/// <returns>Array mit Eigenschaften</returns>
		private Oklabi_NET.Eigenschaft[] GibSpalten(Objektart oa, ArrayList properties, out bool hatMultiGeo)
		{
			// The counters record how many artificial geometry properties of each kind were seen,
			// so that only the first one of each kind becomes a column.
			hatMultiGeo = false;
			ArrayList liste = new ArrayList();
			int n_punkt = 0, n_linie = 0, n_flaeche = 0, n_volumen = 0;
			Oklabi_NET.Version ver = oa.GibVersion();
			try
			{
				// Outside SQL modelling, a first pass notes whether artificial and real geometry
				// properties exist, ignoring BoundingBox.
				bool istSql = ver.GibModellierung() == eModellierung.SQL;
				bool hatKuenstlicheGeo = false;
				bool hatEchteGeo = false;
				if (!istSql)
				{
					foreach (Oklabi_NET.Eigenschaft prop in properties)
					{
						if (prop.GibTyp().Equals(eTyp.Geometrie) && prop.GibName() != "BoundingBox")
						{
							if (prop.IstKuenstlich())
								hatKuenstlicheGeo = true;
							else
								hatEchteGeo = true;
						}
					}
					// When real geometry exists and oa.HatGeometrie(eGeoTyp.keine, true) returns
					// false, artificial geometry columns are dropped.
					if (hatEchteGeo && !oa.HatGeometrie(eGeoTyp.keine, true))
						hatKuenstlicheGeo = false;
				}
				foreach (Oklabi_NET.Eigenschaft prop in properties)
				{
					if (prop.IstKuenstlich())
					{
						// Artificial properties are kept only under SQL modelling or when the
						// first pass allowed artificial geometry.
						if (!(istSql || hatKuenstlicheGeo))
							continue;
						switch (prop.GibTyp())
						{
							case eTyp.Punktgeometrie:
							case eTyp.Punktgeometrieliste:
								if (oa.HatGeometrie(eGeoTyp.Punkt))
								{
									// With two artificial point properties, the first is added and
									// the second only raises n_punkt to 2, so the column appears
									// once.
									if (n_punkt == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_punkt++;
								}
								break;
							case eTyp.Linie:
							case eTyp.Linienliste:
								if (oa.HatGeometrie(eGeoTyp.Linie))
								{
									if (n_linie == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_linie++;
								}
								break;
							case eTyp.Flaeche:
							case eTyp.Flaechenliste:
								if (oa.HatGeometrie(eGeoTyp.Flaeche))
								{
									if (n_flaeche == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_flaeche++;
								}
								break;
							case eTyp.Volumen:
							case eTyp.Volumenliste:
								if (oa.HatGeometrie(eGeoTyp.Volumen))
								{
									if (n_volumen == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_volumen++;
								}
								break;
							case eTyp.Geometrie:
								// nehme verfügbare Geometrien
								string pName = prop.GibName();
								// Matching is by substring of the name, so a name containing
								// several markers can add the property under more than one kind,
								// each subject to its own counter.
								if (pName.IndexOf("GeoPunkt") >= 0 && oa.HatGeometrie(eGeoTyp.Punkt))
								{
									if (n_punkt == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_punkt++;
								}
								if (pName.IndexOf("GeoLinie") >= 0 && oa.HatGeometrie(eGeoTyp.Linie))
								{
									if (n_linie == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_linie++;
								}
								if (pName.IndexOf("GeoFlaeche") >= 0 && oa.HatGeometrie(eGeoTyp.Flaeche))
								{
									if (n_flaeche == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_flaeche++;
								}
								if (pName.IndexOf("GeoVolumen") >= 0 && oa.HatGeometrie(eGeoTyp.Volumen))
								{
									if (n_volumen == 0)
										joinProperty(ref liste, prop, ref hatMultiGeo);
									n_volumen++;
								}
								break;
							default:
								// Artificial properties of any other type are never columns.
								continue;
						}
					}
					else
					{
						// Implicit properties never become columns.
						if (prop.IstImplizit())
							continue;
						// With a profile, an association is judged by its target kind. A target
						// that is not admitted but is not instantiable still qualifies if one of
						// its instantiable subclasses is admitted, and the first such subclass
						// decides.
						if (profil != null)
						{
							if (prop.GibTyp() == eTyp.Objekt)
							{
								Objektart refobj = prop.GibAssoziation();
								if (!profil.IstZugelassen(refobj))
								{
									if (!refobj.IstInstanzierbar())
									{
										SortedList refsubs = new SortedList();
										Navigator.GibSubklassen(refobj, ref refsubs);
										IDictionaryEnumerator refsubenum = refsubs.GetEnumerator();
										while (refsubenum.MoveNext())
										{
											// Liste mit Subklasse in 0. Element, ob instanzierbar in 1. Element
											object[] resen = (object[])refsubenum.Value;
											if ((bool)resen[1])
											{
												Objektart refsub = (Objektart)resen[0];
												if (profil.IstZugelassen(refsub))
												{
													// PROFIL_EXT further requires element 1 of the
													// profile's cardinality list to be above zero. An
													// exception while reading it leaves the property
													// out.
													if (PROFIL_EXT)
													{
														try
														{
															ArrayList akard = profil.GibKardinalitaet(prop);
															if ((int)akard[1] > 0)
																joinProperty(ref liste, prop, ref hatMultiGeo);
														}
														catch (Exception e1)
														{
															// The message is kept only in a local variable; the
															// property is simply not added.
															string error = e1.Message;
														}
													}
													else
														joinProperty(ref liste, prop, ref hatMultiGeo);
													// Stops at the first admitted instantiable subclass,
													// so the property is added at most once.
													break;
												}
											}
										}
									}
								}
								else
								{
									if (PROFIL_EXT)
									{
										try
										{
											ArrayList akard = profil.GibKardinalitaet(prop);
											if ((int)akard[1] > 0)
												joinProperty(ref liste, prop, ref hatMultiGeo);
										}
										catch (Exception e1)
										{
											string error = e1.Message;
										}
									}
									else
										joinProperty(ref liste, prop, ref hatMultiGeo);
								}
							}
							else
								if (profil.IstZugelassen(prop))
								{
									if (PROFIL_EXT)
									{
										try
										{
											ArrayList akard = profil.GibKardinalitaet(prop);
											if ((int)akard[1] > 0)
												joinProperty(ref liste, prop, ref hatMultiGeo);
										}
										catch (Exception e1)
										{
											string error = e1.Message;
										}
									}
									else
										joinProperty(ref liste, prop, ref hatMultiGeo);
								}
						}
						else
						{
							// Without a profile, every non-implicit, non-artificial property
							// becomes a column.
							joinProperty(ref liste, prop, ref hatMultiGeo);
						}
					}
				}

				// The array keeps the order in which properties were accepted, which follows the
				// order of the input list.
				Oklabi_NET.Eigenschaft[] retVal = new Oklabi_NET.Eigenschaft[liste.Count];
				liste.CopyTo(retVal);
				return retVal;
			}
			finally
			{
				if (ver != null)
					ver.Vernichte();
			}
		}

		/// <summary>
		/// Builds a WHERE clause from the key columns using fObj's values. Only integer and string
		/// values take part, and strings are quoted with their apostrophes doubled. For example,
		/// with Nr=5 and Name=A on kind Strasse, the clause is WHERE (Nr=5) AND (Name='A') and the
		/// key is Strasse|5|'A'.
		/// </summary>
		private string IstVorhanden(DBVerbindung verb, Fachobjekt fObj, Objektart oa, string objId, Oklabi_NET.Eigenschaft[] spalten, ref string key)
		{
			string s1 = "";
			key = "";
			if (spalten != null && spalten.Length > 0)
			{
				int i = 0;
				key = oa.GibName();
				while (i < spalten.Length)
				{
					Oklabi_NET.Eigenschaft eig = spalten[i++];
					AnyType any = fObj.Gib(eig.GibName());
					string av = "";
					switch (any.GibTyp())
					{
						case Oklabi_NET.eTyp.Integer:
							av = any.Gib<Int32>().ToString();
							break;
						case Oklabi_NET.eTyp.Zeichenkette:
							av = "'" + any.Gib<String>().Replace("'", "''") + "'";
							break;
					}
					if (av.Length > 0)
					{
						if (s1.Length == 0)
							s1 = " WHERE (";
						else
							s1 += " AND (";
						s1 = s1 + eig.GibName() + "=" + av + ")";
						key = key + "|" + av;
					}
				}
				// enumEntries caches results by key. This method only stores null for a new key,
				// and it returns a cached non-null value without querying the database.
				if (!enumEntries.ContainsKey(key))
					enumEntries[key] = null;
				else
				{
					if (enumEntries[key] != null)
						return (string)enumEntries[key];
				}
			}

			// If no key column gave a usable value, the query is skipped and an empty string means
			// not found.
			if (s1.Length == 0)
				return "";

			string sql = string.Format("SELECT oid FROM {0} {1};",
				GibTabellenname(metadata, oa), s1);
			// The first oid found is kept and all rows are counted. More than one row is reported
			// as a duplicate.
			DbDataReader dataReader = verb.PGDatenLesen(sql, ENCODING);
			int zaehl = 0;
			string retVal = "";
			if (dataReader != null)
			{
				if (dataReader.HasRows)
				{
					zaehl = 0;
					while (dataReader.Read())
					{
						if (zaehl == 0)
							retVal = dataReader.GetString(0);
						zaehl++;
					}
				}
			}
			if (dataReader != null)
				dataReader.Close();

			if (zaehl > 1)
				throw new Exception("Objektart " + oa.GibName() + ": Objekt mit ID " + (retVal.Length > 0 ? retVal : objId) + " ist mehrfach vorhanden.");

			return retVal;
		}

		/// <summary>
		/// Doubles apostrophes so text can sit inside an SQL string literal; for example O'Brien
		/// becomes O''Brien. Null becomes an empty string.
		/// </summary>
		private static string MaskiereText(string s)
		{
			return s == null ? "" : s.Replace("'", "''");
		}

		/// <summary>
		/// Counts the rows of the kind's table. The COUNT query should give exactly one row, and
		/// more than one row is treated as a table error.
		/// </summary>
		private long GibAnzahl(DBVerbindung verb, Objektart oa)
		{
			string sql = "SELECT COUNT(*) FROM " + GibTabellenname(metadata, oa) + ";";
			DbDataReader dataReader = verb.PGDatenLesen(sql, ENCODING);
			int zaehl = 0;
			long retVal = 0;
			if (dataReader.HasRows)
			{
				zaehl = 0;
				while (dataReader.Read())
				{
					// Wert müsste nur einmal gelesen werden
					retVal = dataReader.GetInt64(0);
					zaehl++;
				}
			}
			dataReader.Close();

			if (zaehl > 1)
				throw new Exception("Objektart " + oa.GibName() + ": Fehler bei Tabellenzugriff.");

			return retVal;
		}

		/// <summary>
		/// Script zum Schreiben einer Verbindung zwischen Obejkten erzeugen
		/// </summary>
		/// <param name="verb"></param>
		/// <param name="src"></param>
		/// <param name="eig"></param>
		/// <param name="any"></param>
		/// <returns></returns>
		private string SchreibeRelation(DBVerbindung verb, Oklabi_NET.Fachobjekt src, Oklabi_NET.Eigenschaft eig, Oklabi_NET.AnyType any)
		{
			string retVal = "";
			Oklabi_NET.Version ver = null;
			try
			{
				ver = src.GibVersion();
				string tabSuffix = GibTabellensuffix(metadata, ver);
				string zwTab = verb.Zwischentabelle + tabSuffix;
				int src_internId = src.GibInternId();
				string sid = "";
				if (src_internId == 0)
				{
					if (useInternalId)
						sid = src.GibIdentifizierer().ToString();
					else
						throw new Exception("Ungültige ID für Quellobjekt in Relation " + eig.GibName());
				}
				else
					sid = src_internId.ToString();
				// The sequence number rises for each admitted target, including targets whose link
				// already exists, so the numbers follow the enumeration order.
				int zähl = 0;
				// Assoziation
				if (any.GibTyp() == Oklabi_NET.eTyp.Objekt)
				{
					Oklabi_NET.Enumerator assenum = any.GibEnumerator();
					while (!assenum.IstBeendet())
					{
						Fachobjekt ziel = assenum.GibObjekt<Fachobjekt>();
						if (profil == null || profil.IstZugelassen(ziel.GibObjektart(), eig))
						{
							retVal += SchreibeRelation(verb, zwTab, sid,
								src, eig, ziel, zähl++, true);
						}
						assenum.Weiter();
					}
					assenum.Vernichte();
				}
				else
				if (any.GibTyp() == Oklabi_NET.eTyp.Koordinate)
				{
					// Orientierung eines Abschnitts starten
					if (eig.GibName() != "hat_Lage")
						throw new Exception("Fachobjekt " + sid + ", Objektart " + src.GibObjektartname() + ": Typfehler bei Relation " + eig.GibName());
					
					// A separate version handle is fetched only to look up direct_position and is
					// destroyed right away.
					Oklabi_NET.Version srcVer = src.GibVersion();
					Oklabi_NET.Objektart dpOa = null;
					try
					{
						dpOa = Oklabi_NET.Objektart.Gib("direct_position", srcVer);
					}
					finally
					{
						if (srcVer != null) { srcVer.Vernichte(); srcVer = null; }
					}
					// Objektart direct_position anlegen
					if (_importGuard != null) _importGuard.WaitOne();
					bool orientTabExists;
					try
					{
						orientTabExists = PrüfeObjektartTabelle(this, verb, dpOa);
					}
					finally
					{
						if (_importGuard != null) _importGuard.ReleaseMutex();
					}
					if (!orientTabExists)
						throw new Exception("Objektart direct_position konnte nicht erzeugt werden: Fehler bei Relation " + eig.GibName());
					
					// nun der eigentliche Inhalt
					Oklabi_NET.Koordinate koord = any.Gib<Oklabi_NET.Koordinate>();
					Oklabi_NET.eKoordRefSys koord_srs = koord.GibKoordRefSys();
					// A coordinate without a reference system is given the import SRS and
					// recreated with the same X, Y and Z.
					if (koord_srs == Oklabi_NET.eKoordRefSys.Keine)
					{
						// Einlese-SRS
						koord_srs = (Oklabi_NET.eKoordRefSys)SRS;
						koord = Oklabi_NET.Koordinate.Erzeuge(koord.X(), koord.Y(), koord.Z(), koord_srs);
					}
					string[] srsDefinition = WandleSRS(koord_srs);
					string pgGeom = "";
					string pgDatum = "";
					string pgSystem = "";
					// When OhneGeometrie reports true for direct_position, the geopunkt column
					// receives SQL null.
					if (!OhneGeometrie("direct_position"))
					{
						Oklabi_NET.GeoPunkt gp = Oklabi_NET.GeoPunkt.Erzeuge(koord);
						int akt_srs = (int)koord_srs;
						// With TRANSFORM on, the point is converted to the import SRS in process
						// before the WKT is taken, and the old point is destroyed.
						if (TRANSFORM && akt_srs != SRS && SRS != 0)
						{
							// in Einlese-SRS transformieren
							Oklabi_NET.GeoPunkt gp1 =
								(Oklabi_NET.GeoPunkt)gp.Transformiere((Oklabi_NET.eKoordRefSys)SRS);
							gp.Vernichte();
							gp = gp1;
						}
						pgGeom = gp.GibWKT();
						if (pgGeom.Length > 0 && pgGeom.ToUpper().IndexOf("EMPTY") < 0)
						{
							// Without GEOMGENERIC, a point is wrapped as a multipoint; for example
							// POINT (1 2) becomes MULTIPOINT( (1 2)).
							if (!GEOMGENERIC)
							{
								if (pgGeom.StartsWith("POINT"))
									pgGeom = "MULTIPOINT(" + pgGeom.Substring("POINT".Length) + ")";
							}
							// Without in-process transformation, the geometry is tagged with its
							// own SRID and wrapped in st_transform when it differs from a nonzero
							// import SRS, so PostGIS does the conversion.
							if (!TRANSFORM)
							{
								pgGeom = "ST_GeomFromEWKT('SRID=" + GibSRS(akt_srs).ToString() + ";" + pgGeom + "')";
								// falls die Koordinate nicht im DB-SRS erzeugt wird
								if (akt_srs != SRS && SRS != 0)
									pgGeom = "st_transform(" + pgGeom + "," + GibSRS(SRS).ToString() + ")";
							}
							else
							{
								// Transformation in DB
								pgGeom = "ST_GeomFromEWKT('SRID=" + GibSRS(SRS).ToString() + ";" + pgGeom + "')";
							}
						}
					}
					else
						pgGeom= "null";
					// Datum and system names come from elements 0 and 1 of the SRS definition, or
					// become SQL null when there is no definition.
					pgDatum = (srsDefinition == null) ? "null" : "'" + srsDefinition[0] + "'";
					pgSystem = (srsDefinition == null) ? "null" : "'" + srsDefinition[1] + "'";

					// For version 1.15, datum and system are instead stored as subselects that
					// look up the OID by Kennung, using definition elements 2 and 3.
					if (srsDefinition != null && ver.GibHauptversion() == 1 && ver.GibUnterversion() == 15)
					{
						Oklabi_NET.Objektart datumOa = Objektart.Gib("geodaetisches_datum", ver);
						pgDatum = "(SELECT OID FROM " + GibTabellenname(metadata, datumOa) + tabSuffix +
								" WHERE Kennung='" + srsDefinition[2] + "')";
						Oklabi_NET.Objektart systemOa = Objektart.Gib("koordinatensystem", ver);
						pgSystem = "(SELECT OID FROM " + GibTabellenname(metadata, systemOa) + tabSuffix +
								" WHERE Kennung='" + srsDefinition[3] + "')";
					}
					
					// OID erzeugen
					string pgId = "dp_" + sid;
					// in_pos_ref_system
					retVal =
						"INSERT INTO " + GibTabellenname(metadata, dpOa) +
						" (OID,in_pos_ref_system,Koordinate,in_coordinate_system,geopunkt) VALUES (";
					// The Replace turns a culture-specific decimal comma into a point; for example
					// 3,5 becomes 3.5 for SQL.
					retVal += "'" + MaskiereText(pgId) + "'," +
						pgDatum + ",ARRAY[" +
						koord.X().ToString().Replace(",", ".") + "," +
						koord.Y().ToString().Replace(",", ".") + "," +
						koord.Z().ToString().Replace(",", ".") + "]," +
						pgSystem + "," +
						pgGeom +
						" );" + "\n";
					// Zwischentabelle ausgeben
					if (USE_PREPARED)
					{
						// The prepared-statement parameters are filled by position in the order
						// OID, ROLE, ID, RID, SEQNR, SOURCE, TARGET.
						ErzeugeZwTabStatement(verb, zwTab);
						insertZwTab.Parameters[0].Value = sid + "-" + pgId;
						insertZwTab.Parameters[1].Value = eig.GibName();
						insertZwTab.Parameters[2].Value = sid;
						insertZwTab.Parameters[3].Value = pgId;
						insertZwTab.Parameters[4].Value = 0;
						insertZwTab.Parameters[5].Value = src.GibObjektartname().ToLower();
						insertZwTab.Parameters[6].Value = "direct_position";
						verb.PGDatenÄndern(insertZwTab);
					}
					else
					{
						retVal += "INSERT INTO " + metadata.GibTabelle(zwTab) +
							" (OID,ROLE,ID,RID,SEQNR,SOURCE,TARGET) VALUES ('" +
							MaskiereText(sid + "-" + pgId) + "','" + MaskiereText(eig.GibName()) + "','" +
							MaskiereText(sid) + "','" + MaskiereText(pgId) + "',0,'" + MaskiereText(src.GibObjektartname().ToLower()) +
							"','" + "direct_position" + "');" + "\n";
					}
				}
				return retVal;
			}
			finally
			{
				// ver is destroyed on every exit, including thrown exceptions.
				if (ver != null) { ver.Vernichte(); ver = null; }
			}
		}

		/// <summary>
		/// Zwischentabelle erhalten
		/// </summary>
		/// <param name="zwTab"></param>
		/// <param name="sid"></param>
		/// <param name="src"></param>
		/// <param name="eig"></param>
		/// <param name="trg"></param>
		/// <param name="zähl"></param>
		/// <param name="bSingle"></param>
		/// <returns></returns>
		private string SchreibeRelation(DBVerbindung verb, string zwTab, string sid, Fachobjekt src, Oklabi_NET.Eigenschaft eig, Fachobjekt trg, int zähl, bool bSingle)
		{
			string retVal = "";
			int trg_internId = trg.GibInternId();
			string tid = "";
			if (trg_internId == 0)
			{
				if (useInternalId)
					tid = trg.GibIdentifizierer().ToString();
				else
					throw new Exception("Ungültige ID für Zielobjekt in Relation " + eig.GibName());
			}
			else
				tid = trg_internId.ToString();
			int iVorhanden = IstRelationVorhanden(verb, zwTab, sid, tid, src, eig, trg);
			if (iVorhanden == 1 && bSingle)
				return (retVal);
			// When bSingle is false, a row is written whatever count was found.
			if (iVorhanden == 0 || !bSingle)
			{
				if (USE_PREPARED)
				{
					ErzeugeZwTabStatement(verb, zwTab);
					insertZwTab.Parameters[0].Value = sid + "-" + tid + "-" + zähl.ToString();
					insertZwTab.Parameters[1].Value = eig.GibName();
					insertZwTab.Parameters[2].Value = sid;
					insertZwTab.Parameters[3].Value = tid;
					insertZwTab.Parameters[4].Value = zähl;
					insertZwTab.Parameters[5].Value = src.GibObjektartname().ToLower();
					insertZwTab.Parameters[6].Value = trg.GibObjektartname().ToLower();
					verb.PGDatenÄndern(insertZwTab);
				}
				else
				{
					retVal = "INSERT INTO " + metadata.GibTabelle(zwTab) + " (OID,ROLE,ID,RID,SEQNR,SOURCE,TARGET) VALUES (" +
						"'" + MaskiereText(sid + "-" + tid + "-" + zähl.ToString()) + "'" + "," +
						"'" + MaskiereText(eig.GibName()) + "'" + "," +
						"'" + MaskiereText(sid) + "'" + "," +
						"'" + MaskiereText(tid) + "'" + "," +
						zähl.ToString() + "," +
						"'" + MaskiereText(src.GibObjektartname().ToLower()) + "'" + "," +
						"'" + MaskiereText(trg.GibObjektartname().ToLower()) + "'" +
						");" + "\n";
				}
			}
			return (retVal);
		}

		/// <summary>
		/// PreparedStatement anlegen, falls noch nicht vorhanden
		/// </summary>
		/// <param name="verb"></param>
		/// <param name="zwTab"></param>
		private void ErzeugeZwTabStatement(DBVerbindung verb, string zwTab)
		{
			// The statement is built once and then reused. The table name from the first call is
			// therefore fixed in it, even if later calls pass another zwTab.
			if (USE_PREPARED && insertZwTab == null)
			{
				string scmd = "INSERT INTO " + metadata.GibTabelle(zwTab) + " (OID,ROLE,ID,RID,SEQNR,SOURCE,TARGET) VALUES (:OID,:ROLE,:ID,:RID,:SEQNR,:SOURCE,:TARGET);";
				insertZwTab = verb.GetStatement(scmd);
				insertZwTab.Parameters.Add("OID", NpgsqlDbType.Text);
				insertZwTab.Parameters.Add("ROLE", NpgsqlDbType.Text);
				insertZwTab.Parameters.Add("ID", NpgsqlDbType.Text);
				insertZwTab.Parameters.Add("RID", NpgsqlDbType.Text);
				insertZwTab.Parameters.Add("SEQNR", NpgsqlDbType.Integer);
				insertZwTab.Parameters.Add("SOURCE", NpgsqlDbType.Text);
				insertZwTab.Parameters.Add("TARGET", NpgsqlDbType.Text);
				insertZwTab.Prepare();
			}
		}

		/// <summary>
		/// Anzahl ermitteln
		/// </summary>
		/// <param name="verb"></param>
		/// <param name="zwTab"></param>
		/// <param name="sid"></param>
		/// <param name="tid"></param>
		/// <param name="src"></param>
		/// <param name="eig"></param>
		/// <param name="trg"></param>
		/// <returns></returns>
		private int IstRelationVorhanden(DBVerbindung verb, string zwTab, string sid, string tid, Fachobjekt src, Oklabi_NET.Eigenschaft eig, Fachobjekt trg)
		{
			// im Reset schnell machen
			if (RESET)
				return 0;
			string sql="SELECT COUNT(OID) FROM "+metadata.GibTabelle(zwTab)
				+" WHERE SOURCE='"+MaskiereText(src.GibObjektartname().ToLower())
				+"' AND TARGET='"+MaskiereText(trg.GibObjektartname().ToLower())
				+"' AND ROLE='"+MaskiereText(eig.GibName())
				+"' AND ID='"+MaskiereText(sid)
				+"' AND RID='"+MaskiereText(tid)+"'";
			DbDataReader dataReader=verb.PGDatenLesen(sql,ENCODING);
			int _anzahl=0;
			if(dataReader.HasRows)
			{
				while(dataReader.Read())
				{
					// Wert müsste nur einmal gelesen werden
					try
					{
						// Only the first row is read. A value that fails to parse leaves the count
						// at 0.
						_anzahl = Int32.Parse(dataReader.GetValue(0).ToString());
					}
					catch (Exception e) { string error = e.Message; }
					break;
				}
			}
			dataReader.Close();
			return _anzahl;
		}

		/// <summary>
		/// Gibt an, ob ein Objekt in der Datenbank vorhanden ist
		/// </summary>
		/// <param name="dbVerbindung">Datenbankverbindung</param>
		/// <param name="fObj">Fachobjekt</param>
		/// <param name="objId">OID-Codierung des Objektes</param>
		/// <returns>true: vorhanden, false: nicht vorhanden</returns>
		private bool IstVorhanden(DBVerbindung verb, Fachobjekt fObj, Objektart oa, string objId)
		{
			// im Reset schnell machen
			if (RESET && !oa.IstSchluesseltabelle() && !oa.IstAufzaehlung())
				return false;
			string sql=string.Format(@"SELECT COUNT(*) FROM {0} WHERE OID='{1}';",GibTabellenname(metadata,oa),MaskiereText(objId));
			DbDataReader dataReader=verb.PGDatenLesen(sql,ENCODING);
			int zaehl=0;
			if(dataReader.HasRows)
			{
				zaehl=0;
				while(dataReader.Read())
				{
					zaehl = Convert.ToInt32(dataReader.GetValue(0));
				}
			}
			dataReader.Close();
			// A count of 0 means absent, 1 means present and more than one raises a duplicate
			// error.
			if (zaehl == 0)
				return(false);
			if (zaehl > 1)
				throw new Exception("Objektart " + fObj.GibObjektart().GibName() + ": Objekt mit ID " + objId + " ist mehrfach vorhanden.");
			return(true);
		}

		/// <summary>
		/// Prüft ob die Tabelle für die Objektart vorhanden ist.
		/// Ist dies nicht der Fall, wird sie erzeugt
		/// </summary>
		/// <param name="oa">Objektart</param>
		public static bool PrüfeObjektartTabelle(Okstra2Db host, DBVerbindung verb, Oklabi_NET.Objektart oa)
		{
			Hashtable recurs = new Hashtable();
			if (oa != null)
				recurs.Add(oa.GibName(), 0);
			List<string> postp = new List<string>();
			bool _retVal = PrüfeObjektartTabelle(host, verb, oa, recurs, postp);
			if (postp.Count > 0)
			{
				List<string> postp1 = new List<string>();
				IEnumerator<string> enumObjektart = postp.GetEnumerator();
				while (enumObjektart.MoveNext())
				{
					recurs.Clear();
					bool ret1 = PrüfeObjektartTabelle(host, verb, Objektart.Gib(enumObjektart.Current, oa.GibVersion()), recurs, postp1);
					if (!ret1)
						_retVal = false;
				}
			}
			return(_retVal);
		}

		/// <summary>
		/// A kind already listed in ObjektartListe counts as done. A kind the profile rejects is
		/// listed with a null value and reported as success without a table. Otherwise the
		/// referenced tables are created before this kind's own table.
		/// </summary>
		private static bool PrüfeObjektartTabelle(Okstra2Db host, DBVerbindung verb, Oklabi_NET.Objektart oa, Hashtable recurs, List<string> postp)
		{
			if (oa == null)
				return (false);
			// Name der Objektart
			string tabName = oa.GibName();
			// Liste aller Loginformationen erhalten
			if (host.ObjektartListe.ContainsKey(tabName))
				return (true);
			else
			if (host.Profil != null && !host.Profil.IstZugelassen(oa))
			{
				host.ObjektartListe.Add(tabName, null);
				return (true);
			}
			ArrayList properties = oa.GibEigenschaften(true);
			bool hatMultiGeo = false;
			Oklabi_NET.Eigenschaft[] spalten = host.GibSpalten(oa, properties, out hatMultiGeo);

			foreach (Oklabi_NET.Eigenschaft prop in spalten)
			{
				// Only non-inverse associations lead to creating the target table first.
				if (prop.GibTyp() == eTyp.Objekt && !prop.IstInvers())
				{
					Oklabi_NET.Objektart refObj = prop.GibAssoziation();
					if (refObj == null)
						continue;
					string refName = refObj.GibName();
					// keine Objektarten, die Funktion habe oder als Datenobjekte am Fachobjekt selbst hängen
					if (refObj.IstInstanzierbar())
					{
						// Instantiable targets are followed only if they are not conceptual, key
						// tables or enumerations. Two specific source-and-target pairs are
						// excluded as well.
						if ((!refObj.IstKonzeptionell())
							&& (!refObj.IstSchluesseltabelle())
							&& (!refObj.IstAufzaehlung())
							&& !("allgemeines_Punktobjekt".Equals(tabName) && "Symbol".Equals(refName))
							&& !("Boeschung".Equals(tabName) && "Boeschungskantenabschnitt".Equals(refName))
							)
						{
							// If A references B and B references A, B is created while A is still
							// on the recursion path, so A is added to postp and checked again
							// later.
							if (!recurs.Contains(refName))
							{
								recurs.Add(refName, 0);
								// Vorgängertabelle anlegen
								if (!PrüfeObjektartTabelle(host, verb, refObj, recurs, postp))
									return (false);
							}
							else
							{
								if (!postp.Contains(refName))
								{
									postp.Add(refName);
								}
							}
						}
					}
				}
			}
			// Tabellenstruktur erzeugen
			string ts = host.ErzeugeTabellendefinition(oa);
			// An empty table definition fails without touching the database.
			if (ts == null || ts.Length == 0)
				return (false);
			// Tabelle erzeugen
			if (host.MitTransaktion)
				verb.BeginneTransaktion();
			// A negative result from PGDatenÄndern counts as failure; a message box is shown and
			// the transaction, if used, is rolled back.
			int rslt = verb.PGDatenÄndern(ts);
			if (rslt < 0)
			{
				// Fehler anzeigen
				OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Anlegen der Tabelle für die Objektart " + tabName, "Fehler",
					MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
				if (host.MitTransaktion)
					verb.Rollback();
				return (false);
			}
			// Tabelle anlegen
			if (host.MitTransaktion)
				verb.Commit();
			// Der Objektliste zur Ermittlung bereits geloggeter Objektarten hinzufügen
			host.ObjektartListe.Add(tabName, oa);
			return (true);
		}
	}
}
