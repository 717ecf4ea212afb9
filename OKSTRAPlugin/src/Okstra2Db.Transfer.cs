/*
 * Writes one Fachobjekt into its PostgreSQL table, either by executing an INSERT or UPDATE or by
 * appending the SQL text to a StringBuilder. Transfer checks table and columns when not threaded
 * and skips object types the profile forbids. It resolves key-table and enumeration entries into
 * the shared enumEntries map under the _keytableGuard mutex, then builds two statements side by
 * side: a literal SQL string and, when prepared statements are on, a parameterised command whose
 * NpgsqlParameters live in the shared parameters list. Relations to other objects are built by
 * SchreibeRelation and appended after the main statement.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Oklabi_NET;

using Npgsql;
using NpgsqlTypes;

namespace OKSTRAPlugin
{
	public partial class Okstra2Db:IPlugin
	{
		/// <summary>
		/// Returns false for a null object, a failed table or column check, or a failed write.
		/// Returns true when the object was written, appended to sb, skipped because its type is
		/// blocked, or already present as a key-table entry. With bCheck, an ordinary object whose
		/// OID already exists is updated instead of inserted; a non-null sb means the SQL is only
		/// collected.
		/// </summary>
		private bool Transfer( DBVerbindung verb, bool bCheck, Fachobjekt fObj, Objektart oa, string objId, StringBuilder sb )
		{
			if( fObj == null )
				return false;
			// With threads these checks are skipped here, and spalten below then relies on
			// objektartSpalten already holding an entry for oaName.
			if( !m_bUseThreads )
				if( !PrüfeObjektartTabelle( this, verb, oa ) )
					return false; // es ist ein Fehler aufgetreten
			string oaName = oa.GibName();
			// Blocked types are recorded once in blocked, so the info message appears once per
			// type. The call still returns true, so the caller carries on with the next object.
			if( profil != null )
				if( !profil.IstZugelassen( oa ) )
				{
					if( blocked == null )
						blocked = new Hashtable();
					if( !blocked.ContainsKey( oaName ) )
					{
						blocked.Add(oaName, oa );
						Umgebung.Melde( -1, "Objektart " + oaName + " ist im Profil nicht unterstützt, Fachobjekte dieses Typs werden nicht geladen.", eMeldTyp.Info, eProtokollTyp.Textdatei );
					}
					return true;
				}
			if( !m_bUseThreads )
				if( !FülleSpalten( verb, oa, oaName ) )
					return false; // es ist ein Fehler aufgetreten

			// The Fachbedeutungsliste is created lazily from the first object's data set and
			// cached in fachbedListe together with the Bundesland. Any failure leaves it null, and
			// the _fbid_/_fbtext_ columns then get fb_bundesland_id with a null text.
			Fachbedeutungsliste fbListe = fachbedListe;
			if( fbListe == null )
			{
				try
				{
					FblVersion fblVersion = fObj.GibDatenbestand().GibFblVersion();
					if( fblVersion != null )
					{
						fbListe = Fachbedeutungsliste.Erzeuge( fblVersion );
						fachbedListe = fbListe;
						eBuLa = gibBundesland( fbListe, out fb_bundesland_id );
						fblVersion.Vernichte();
					}
				}
				catch( Exception )
				{
					fbListe = null;
				}
			}

			// eigKey is set only for types listed in keytableSpalten, and its first property
			// supplies the identifier used in the new OID.
			Eigenschaft[] spalten = (Eigenschaft[])objektartSpalten[oaName];
			Eigenschaft[] eigKey = keytableSpalten != null && keytableSpalten.ContainsKey( oaName ) ? (Eigenschaft[])keytableSpalten[oaName] : null;
			bool insert = true;
			bool ohneGeom = OhneGeometrie( oaName );
			bool mitKey = false;
			string strOID = objId; // Kennung
			// The mutex serialises lookups and updates of enumEntries between threads, and finally
			// releases it even when a duplicate throws.
			if( eigKey != null && eigKey.Length > 0 )
			{
				if( _keytableGuard != null )
					_keytableGuard.WaitOne();
				try
				{
					string key = "";
					string ret = IstVorhanden( verb, fObj, oa, objId, eigKey, ref key );
					// A non-empty ret is the OID of an existing table entry, which is recorded
					// under key, and the object is not written again. If key already maps to a
					// different OID, the same entry was found with two IDs and an exception is
					// raised.
					if( ret.Length > 0 )
					{ // Objekt soll nicht aufgenommen werden, da es ihn schon gibt
						if( !enumEntries.ContainsKey( key ) )
							enumEntries.Add( key, ret ); // nur zur sicheren Seite hinzufügen, evtl. muss ein Fehler gemeldet werden
						else if( enumEntries[key] == null )
							enumEntries[key] = ret; // nur zur sicheren Seite hinzufügen, evtl. muss ein Fehler gemeldet werden
						else
						{
							if( !object.Equals( enumEntries[key], ret ) )
								throw new Exception("Objektart " + oa.GibName() + ": Objekt mit ID " + (ret.Length > 0 ? ret : key) + " ist mehrfach vorhanden." );
						}
						return true;
					}
					// New key-table OIDs are type name, dot, identifier, underscore and the count
					// from GibAnzahl. For example, type A with identifier 7 and a count of 12
					// gives "A.7_12". Only INTEGER and TEXT identifiers are accepted; others or an
					// empty one throw.
					mitKey = true;
					strOID = oaName + ".";
					AnyType obj = fObj.Gib( eigKey[0].GibName() );
					if( !obj.IstUnbelegt() )
					{
						eTyp t = obj.GibTyp();
						if( t == eTyp.INTEGER )
							strOID += obj.Gib<System.Int32>().ToString() + "_";
						else if( t == eTyp.TEXT )
							strOID += obj.Gib<string>() + "_";
						else
							throw new Exception("Objektart " + oa.GibName() + ": ungültiger Datentyp." );
					}
					else
						throw new Exception("Objektart " + oa.GibName() + ": fehlende Kennung." );
					long anz = GibAnzahl( verb, oa );
					strOID += anz.ToString();
					// The new OID is stored under key so later references to this entry resolve to
					// it; an existing non-null mapping for the key throws.
					if( !enumEntries.ContainsKey( key ) )
						enumEntries.Add( key, strOID ); // nur zur sicheren Seite hinzufügen, evtl. muss ein Fehler gemeldet werden
					else if( enumEntries[key] == null )
						enumEntries[key] = strOID; // nur zur sicheren Seite hinzufügen, evtl. muss ein Fehler gemeldet werden
					else
						throw new Exception("Objektart " + oa.GibName() + ": Objekt mit ID " + (strOID.Length > 0 ? strOID : key) + " ist mehrfach vorhanden." );
				}
				finally
				{
					if( _keytableGuard != null )
						_keytableGuard.ReleaseMutex();
				}
			}
			else
			{
				// For ordinary objects, bCheck turns the statement into an UPDATE when the OID
				// already exists; without bCheck every object is inserted.
				insert = bCheck ? !IstVorhanden( verb, fObj, oa, strOID ) : true;
			}
			string strSql = "";
			string strSqlAnweisung = "";
			string strSqlSchluesselAufz = "";
			string strNewKey = "";
			// prepareStmt is a local copy of USE_PREPARED, reset on each call. The commands and
			// parameter list are shared fields built once: the create flags are true only while
			// insertOa, updateOa or parameters is still null.
			bool prepareStmt = USE_PREPARED;
			bool createInsertCommand = prepareStmt && insert && insertOa == null;
			bool createUpdateCommand = prepareStmt && !insert && updateOa == null;
			bool createCommandPara = prepareStmt && parameters == null;
			if( (createInsertCommand || createUpdateCommand) && createCommandPara )
				parameters = new SortedList<string, NpgsqlParameter>();
			int ii = 0;
			// In MUML models inverse relations are written as well; see the relation branch in the
			// values loop.
			bool istMUML = oa.GibVersion().GibModellierung().Equals( eModellierung.MUML );
			if( insert )
			{ // INSERT
				// strSql collects the literal statement and strSqlAnweisung the parameterised one.
				// Both list columns in the same order, starting with OID and, for key tables,
				// SCHEMA.
				strNewKey = "INSERT INTO " + GibTabellenname( metadata, oa ) + " (OID";
				strSql = strNewKey;
				if( createInsertCommand )
					strSqlAnweisung = strNewKey;
				if( createCommandPara )
					parameters.Add( "OID", new NpgsqlParameter("OID", NpgsqlDbType.Text) );
				if( mitKey )
				{
					strNewKey = ",SCHEMA";
					strSql += strNewKey;
					if( createInsertCommand )
						strSqlAnweisung += strNewKey;
					if( createCommandPara )
						parameters.Add( "SCHEMA", new NpgsqlParameter("SCHEMA", NpgsqlDbType.Boolean) );
				}
				while( ii < spalten.Length )
				{
					Eigenschaft eig = spalten[ii++];
					eTyp typ = eig.GibTyp();
					bool usePara = false;
					bool hasFb = eig.HatFachbedeutung();
					NpgsqlDbType ndbt = NpgsqlDbType.Text;
					// Object-type columns get a column only for key tables and enumerations. Other
					// relations are written through SchreibeRelation as separate statements.
					if( typ == eTyp.OBJEKTART )
					{
						Objektart assoziation = eig.GibAssoziation();
						usePara = assoziation != null && ( assoziation.IstSchluesseltabelle() || assoziation.IstAufzaehlung() ); // nur hier wird etwas eingetragen
					}
					else
					{
						usePara = true;
						if( createCommandPara )
						{
							// Maps the model type to an Npgsql type: ZEIT becomes Date for date
							// units and Time otherwise. Types not listed get no column.
							switch( eig.GibTyp() )
							{
								case eTyp.INTEGER: ndbt = NpgsqlDbType.Integer; break;
								case eTyp.ZAHL: ndbt = NpgsqlDbType.Real; break;
								case eTyp.DEZIMALZAHL: ndbt = NpgsqlDbType.Double; break;
								case eTyp.ZAHLGROSS: ndbt = NpgsqlDbType.Bigint; break;
								case eTyp.ZEIT: ndbt = eig.GibEinheit() == eEinheitTyp.EBArbeitszeit_DatumZeitwert ? NpgsqlDbType.Date : NpgsqlDbType.Time; break;
								case eTyp.BOOLEAN: ndbt = NpgsqlDbType.Boolean; break;
								// Unless the type is stored without geometry, a geometry column
								// switches this object to the literal SQL string for the rest of
								// the call.
								case eTyp.BINAERDATEI: if( !ohneGeom ) prepareStmt = false;
									if( prepareStmt )
										usePara = false; // Parameter ignorieren, da in separater SQLAnweisung abgesetzt wird
									ndbt = NpgsqlDbType.Bytea;
									break;
								case eTyp.TEXT: ndbt = NpgsqlDbType.Text; break;
								default: usePara = false; break;
							}
						}
						else if( prepareStmt )
							if( eig.GibTyp() == eTyp.BINAERDATEI )
							{ // besondere Treatment notwendig, da geändert werden kann ( Schalter )
								if( !ohneGeom ) prepareStmt = false;
								if( prepareStmt )
									usePara = false; // Parameter ignorieren, da in separater SQLAnweisung abgesetzt wird
							}
					}
					if( usePara )
					{
						strNewKey = GibSpaltenname( eig );
						strSql += "," + strNewKey;
						// Columns with a Fachbedeutung are followed by _fbid_ and _fbtext_ in the
						// literal SQL. The values loop adds three matching values for them.
						if( hasFb ) strSql += ",_fbid_,_fbtext_";
						if( createInsertCommand )
							strSqlAnweisung += "," + strNewKey;
						if( createCommandPara )
							parameters.Add( strNewKey, new NpgsqlParameter(strNewKey, ndbt) );
					}
				}
				strNewKey = ") VALUES (";
				// The OID is written as a quoted literal with single quotes doubled. For example,
				// A'1 becomes 'A''1'. It is also bound as the OID parameter.
				strSql += strNewKey + "'" + strOID.Replace("'", "''") + "'";
				if( prepareStmt )
				{
					if( createInsertCommand )
						strSqlAnweisung += ") VALUES (:OID";
					parameters["OID"].Value = strOID;
				}
				if( mitKey )
				{
					// New key-table rows are written with SCHEMA false.
					strSql += ",false";
					if( prepareStmt )
					{
						if( createInsertCommand )
							strSqlAnweisung += ",:SCHEMA";
						parameters["SCHEMA"].Value = false;
					}
				}
			}
			else
			{
				// For UPDATE the SET list is built in the values loop below. This loop only
				// registers parameters on the first prepared call.
				strNewKey = "UPDATE " + GibTabellenname( metadata, oa ) + " SET ";
				strSql = strNewKey;
				if( createUpdateCommand )
					strSqlAnweisung += strNewKey;
				if( createCommandPara )
				{
					parameters.Add( "OID", new NpgsqlParameter("OID", NpgsqlDbType.Text) );
					if( mitKey )
						parameters.Add( "SCHEMA", new NpgsqlParameter("SCHEMA", NpgsqlDbType.Boolean) );
				}
				while( ii < spalten.Length )
				{
					Eigenschaft eig = spalten[ii++];
					eTyp et = eig.GibTyp();
					bool usePara = false;
					NpgsqlDbType ndbt = NpgsqlDbType.Text;
					if( et == eTyp.OBJEKTART )
					{
						Objektart assoziation = eig.GibAssoziation();
						usePara = assoziation != null && ( assoziation.IstSchluesseltabelle() || assoziation.IstAufzaehlung() ); // nur hier wird etwas eingetragen
					}
					else
					{
						usePara = true;
						if( createCommandPara )
						{
							switch( eig.GibTyp() )
							{
								case eTyp.INTEGER: ndbt = NpgsqlDbType.Integer; break;
								case eTyp.ZAHL: ndbt = NpgsqlDbType.Real; break;
								case eTyp.DEZIMALZAHL: ndbt = NpgsqlDbType.Double; break;
								case eTyp.ZAHLGROSS: ndbt = NpgsqlDbType.Bigint; break;
								case eTyp.ZEIT: ndbt = eig.GibEinheit() == eEinheitTyp.EBArbeitszeit_DatumZeitwert ? NpgsqlDbType.Date : NpgsqlDbType.Time; break;
								case eTyp.BOOLEAN: ndbt = NpgsqlDbType.Boolean; break;
								case eTyp.BINAERDATEI: if( !ohneGeom ) prepareStmt = false;
									if( prepareStmt )
										usePara = false; // Parameter ignorieren, da in separater SQLAnweisung abgesetzt wird
									ndbt = NpgsqlDbType.Bytea;
									break;
								case eTyp.TEXT: ndbt = NpgsqlDbType.Text; break;
								default: usePara = false; break;
							}
						}
						else if( prepareStmt )
							if( eig.GibTyp() == eTyp.BINAERDATEI )
							{ // besondere Treatment notwendig, da geändert werden kann ( Schalter )
								if( !ohneGeom ) prepareStmt = false;
								if( prepareStmt )
									usePara = false; // Parameter ignorieren, da in separater SQLAnweisung abgesetzt wird
							}
					}
					if( usePara && createCommandPara )
					{
						strNewKey = GibSpaltenname( eig );
						parameters.Add( strNewKey, new NpgsqlParameter(strNewKey, ndbt) );
					}
				}
			}
			// A second pass over the same columns builds each value. For INSERT the values follow
			// the column order above; for UPDATE each becomes name=value.
			if( spalten != null && spalten.Length > 0 )
			{
				ii = 0;
				while( ii < spalten.Length )
				{
					Eigenschaft eig = spalten[ii++];
					eTyp typ = eig.GibTyp();
					// Geometry is not read when the type is stored without geometry or GEOMETRY is
					// off. obj then stays null and the value becomes null.
					bool isGeom = typ == eTyp.BINAERDATEI && ( ohneGeom || !GEOMETRY );
					strNewKey = eig.GibName();
					string sName = GibSpaltenname( eig );
					bool hasFb = eig.HatFachbedeutung();
					AnyType obj = isGeom ? null : fObj.Gib( strNewKey );
					string strVal = "";
					string strVal1 = "";
					BitArray geomArr = null;
					bool hasValue = true;
					// Missing values become null. With a Fachbedeutung, _fbid_ gets 16 and
					// _fbtext_ null. Object-type columns add a value only if they were given a
					// column above.
					if( obj == null || obj.IstUnbelegt() )
					{
						strVal = "null";
						if( hasFb ) strVal += insert ? ",16,null" : ",_fbid_=16,_fbtext_=null";
						if( typ == eTyp.OBJEKTART )
						{
							Objektart assoziation = eig.GibAssoziation();
							hasValue = assoziation != null && ( assoziation.IstSchluesseltabelle() || assoziation.IstAufzaehlung() );
						}
					}
					else
					switch( typ )
					{
						case eTyp.OBJEKTART:
							Objektart assoziation = eig.GibAssoziation();
							// Without an associated type the column is skipped entirely by
							// continue.
							if( assoziation == null )
								continue; // ohne eindeutige Objektart wird keine Verbindung erstellt
							if( assoziation.IstSchluesseltabelle() || assoziation.IstAufzaehlung() )
							{
								// Each referenced entry is resolved by its InternId to the
								// existing key-table OID. A missing entry throws, and so does a
								// second entry for a single-valued property, after the enumerator
								// is freed.
								if( profil == null || ( profil != null && profil.IstZugelassen( assoziation ) ) )
								{
									if( _keytableGuard != null )
										_keytableGuard.WaitOne();
									try
									{
									string keyName = assoziation.GibName();
									bool multiple = eig.IstMehrwertig();
									// Multi-valued references become a SQL array; for example, two
									// entries a and b give ARRAY['a','b'].
									string fs = multiple ? "ARRAY[" : "";
									int k = 0;
									Enumerator e = obj.GibEnumerator();
									while( !e.IstBeendet() )
									{
										Fachobjekt kFo = e.GibObjekt<Fachobjekt>();
										AnyType iid = kFo.Gib("InternId");
										string key = "";
										if( iid.GibTyp() == eTyp.TEXT && !iid.IstMehrwertig() )
										{
											string str = iid.Gib<string>();
											strVal1 = IstVorhanden( verb, kFo, assoziation, str, keytableSpalten.ContainsKey(keyName) ?
													(Eigenschaft[])keytableSpalten[keyName] : null, ref key );
										}
										if( strVal1.Length == 0 )
											throw new Exception("Schlüsseltabelleneintrag fehlt.");
										if( !enumEntries.ContainsKey( key ) )
											enumEntries.Add( key, strVal1 ); // nur zur sicheren Seite hinzufügen, evtl. muss ein Fehler gemeldet werden
										else if( enumEntries[key] == null )
											enumEntries[key] = strVal1; // nur zur sicheren Seite hinzufügen, evtl. muss ein Fehler gemeldet werden
										strVal += fs + "'" + strVal1.Replace("'", "''") + "'";
										if( multiple )
											fs = ",";
										else if( k > 0 )
										{
											e.Vernichte();
											throw new Exception("Konzeptionell einwertiger Schlüsseltabelleneintrag kommt mehrfach vor.");
										}
										k++;
										e.Weiter();
									}
									e.Vernichte();
									if( multiple && k > 0 )
									{
										strVal += "]";
									}
									}
									finally
									{
									if( _keytableGuard != null )
										_keytableGuard.ReleaseMutex();
									}
								}
							}
							else if( ( istMUML || !eig.IstInvers() ) && !eig.IstKuenstlich() ) // nur ganz bestimmte Beziehungsarten
							{
								if( assoziation.GibSchemaname().IndexOf( "Geometrieschema" ) < 0 || EXPRESSGEOM )
									if( (profil != null && profil.IstZugelassen( assoziation )) || profil == null )
										strSqlSchluesselAufz += SchreibeRelation( verb, fObj, eig, obj );
								hasValue = false;
							}
							else
								hasValue = false;
							break;
						case eTyp.INTEGER:
						case eTyp.ZAHL:
						case eTyp.DEZIMALZAHL:
						case eTyp.ZAHLGROSS:
						case eTyp.TEXT:
						case eTyp.BOOLEAN:
							// Scalar values start from their text form. An empty text gives '' for
							// TEXT and null for the other types.
							strVal = obj.GibText();
							if( strVal.Length == 0 )
							{
								strVal = typ == eTyp.TEXT ? "''" : "null";
								if( hasFb ) strVal += insert ? ",16,null" : ",_fbid_=16,_fbtext_=null";
							}
							else if( eig.IstMehrwertig() && strVal.IndexOf( "[" ) > 0 )
							{
								if( typ == eTyp.TEXT )
								{
									string fs = "ARRAY[";
									strVal = "";
									Enumerator e = obj.GibEnumerator();
									while( !e.IstBeendet() )
									{
										string str = e.GibObjekt<string>();
										strVal += fs + "'" + str.Replace("'", "''") + "'";
										fs = ",";
										e.Weiter();
									}
									strVal += "]";
								}
								else if( typ == eTyp.BOOLEAN  )
								{
									strVal = strVal.Replace( strVal.Substring(0, strVal.IndexOf( "[" )), "ARRAY" ).Replace( "Ja", "true" ).Replace( "Nein", "false" );
								}
								else
								strVal = strVal.Replace( strVal.Substring(0, strVal.IndexOf( "[" )), "ARRAY" );
							}
							else
							{
								if( typ == eTyp.TEXT )
								{
									string str = obj.Gib<string>();
									strVal = "'" + str.Replace("'", "''") + "'";
									if( strNewKey.Equals( FoIdentifizierer.OkstraId ) )
										strVal = strVal.ToUpper(); // muss immer grossgeschrieben werden
									if( hasFb )
									{
										if( fbListe != null )
										{ // in eigenem try-catch-Block, da hier ja ausserhalb, dass ist das Setzen der Felder bundesland_id und fb_bundesland_id
											try
											{
												// Bundesland kommt normalerweise aus der Geometrie, ansonsten aus einer Umgebungseinstellung
												if( eBuLa.Equals( eBundesland.UNBEKANNT ) )
													eBuLa = gibBundesland( fbListe, out fb_bundesland_id );
												// The Fachbedeutung text is looked up for the value,
												// geometry type and Bundesland. If the lookup
												// returns null or throws, only the id is written and
												// the text stays null.
												string fbWert = fbListe.GibText( str, gibFbGeoTyp( fObj, eig ), eBuLa ); // geometrisches Feld <> 0, voraussichtlich null
												if( fbWert == null )
													strVal += string.Format( insert ? ",{0},null" : ",_fbid_={0},_fbtext_=null", fb_bundesland_id );
												else
													strVal += string.Format( insert ? ",{0},'{1}'" : ",_fbid_={0},_fbtext_='{1}'", fb_bundesland_id, fbWert.Replace("'", "''") );
											}
											catch( Exception )
											{
												strVal += string.Format( insert ? ",{0},null" : ",_fbid_={0},_fbtext_=null", fb_bundesland_id );
											}
										}
										else
											strVal += string.Format( insert ? ",{0},null" : ",_fbid_={0},_fbtext_=null", fb_bundesland_id );
									}
								}
								else if( typ == eTyp.BOOLEAN )
									strVal = obj.Gib<bool>() ? "true" : "false";
							}
							break;
						case eTyp.BINAERDATEI:
							// Geometry values become ST_GeomFromEWKT expressions in the SQL text
							// rather than bound parameters.
							if( ohneGeom || !GEOMETRY )
							{
								strVal = "null";
								break;
							}
							Geometrie geom = GibGeometrie( eig, obj );
							if( geom != null )
							{
								int srs = (int)geom.GibKoordRefSys();
								// A geometry without a reference system is taken to be in the
								// target SRS.
								if( srs == 0 ) srs = SRS;
								string wkt = "";
								// Lines with fewer than 2 points, areas with fewer than 3, and
								// either one shorter than the configured minimum length are
								// reported and stored as null.
								if( !geom.IstLeer() )
								{
									if( geom.GibGeometrietyp().Equals( eGeoTyp.LINIE ) )
									{
										GeoLinie l = geom as GeoLinie;
										if( l.GibAnzahlPunkte() < 2 || l.GibLaenge() < Oklabi_NET.Umgebung.GibEinstellung<double>( eEinstellung.metrMindestLaengeDerZuLadendenLiniengeometrie ) )
										{
											AnyType iid = fObj.Gib("InternId");
											string key = "";
											if( iid != null && iid.GibTyp() == eTyp.TEXT )
												key = iid.Gib<string>();
											else
												key = "<unbekannt>";
											key = "Ungültige Liniengeometrie für Objekt " + key;
											Umgebung.Melde( -1, key, eMeldTyp.Hinweis, eProtokollTyp.Textdatei );
											geom = null;
										}
									}
									else if( geom.GibGeometrietyp().Equals( eGeoTyp.FLAECHE ) )
									{
										GeoFlaeche f = geom as GeoFlaeche;
										if( f.GibAnzahlPunkte() < 3 || f.GibLaenge() < Oklabi_NET.Umgebung.GibEinstellung<double>( eEinstellung.metrMindestLaengeDerZuLadendenLiniengeometrie ) )
										{
											AnyType iid = fObj.Gib("InternId");
											string key = "";
											if( iid != null && iid.GibTyp() == eTyp.TEXT )
												key = iid.Gib<string>();
											else
												key = "<unbekannt>";
											key = "Ungültige Flächengeometrie für Objekt " + key;
											Umgebung.Melde( -1, key, eMeldTyp.Hinweis, eProtokollTyp.Textdatei );
											geom = null;
										}
									}
								}
								if( geom != null && !geom.IstLeer() )
								{
									Geometrie tg = null;
									Geometrie gAusgabe = null;
									// The transformation runs before the conversion to 2D.
									// Intermediate geometries are freed with Vernichte, and tg is
									// cleared when handed on so it is not freed twice.
									if( TRANSFORM && srs != SRS && SRS != 0 )
									{ // vor der Umwandlung in 2D
										tg = geom.Transformiere( (eKoordRefSys)SRS );
									}
									if( metadata.Dimension == 2 )
									{ // 3D auf 2D umrechnen
										if( tg != null )
										{
											gAusgabe = tg.Wandle2D(); tg.Vernichte();
										}
										else
											gAusgabe = geom.Wandle2D();
									}
									else if( tg != null )
									{ // keine 2D, aber transformiert
										gAusgabe = tg;
										tg = null;
									}
									if( gAusgabe != null )
									{
										wkt = gAusgabe.GibWKT(); gAusgabe.Vernichte();
									}
									else
										wkt = geom.GibWKT();
								}
								// A result that is empty or contains EMPTY is stored as null.
								if( wkt.Length > 0 && wkt.ToUpper().IndexOf( "EMPTY" ) < 0 )
								{
									// Unless GEOMGENERIC is set, single geometries are wrapped as
									// multi geometries; for example, LINESTRING(0 0,1 1) becomes
									// MULTILINESTRING((0 0,1 1)).
									if( !GEOMGENERIC )
									{
										if     ( wkt.StartsWith( "LINESTRING" ) )  wkt = "MULTILINESTRING("  + wkt.Substring("LINESTRING".Length) + ")";
										else if( wkt.StartsWith( "POINT" ) )       wkt = "MULTIPOINT("       + wkt.Substring("POINT".Length) + ")";
										else if( wkt.StartsWith( "POLYGON" ) )     wkt = "MULTIPOLYGON("     + wkt.Substring("POLYGON".Length) + ")";
									}
									// Without client-side transformation the source SRID is kept,
									// and st_transform converts to SRS in the database when the
									// two differ. With TRANSFORM the WKT is written directly with
									// the SRS SRID.
									if( !TRANSFORM )
									{
										strVal = "ST_GeomFromEWKT('SRID=" + GibSRS(srs).ToString() + ";" + wkt + "')";
										if( srs != SRS && SRS != 0 )
											strVal = "st_transform(" + strVal + "," + GibSRS(SRS).ToString() + ")";
									}
									else
									{
										strVal = "ST_GeomFromEWKT('SRID=" + GibSRS(SRS).ToString() + ";" + wkt + "')";
									}
								}
								else
									strVal = "null";
							}
							else
								strVal = "null";
							break;
						case eTyp.ZEIT:
							Datum dat = obj.Gib<Datum>();
							// Date units keep only the date part, and other units keep only the
							// time of day on 1 January of year 1. The literal is
							// DateTime.ToString, which follows the current culture.
							if( eig.GibEinheit() == eEinheitTyp.EBArbeitszeit_DatumZeitwert )
							{
								DateTime newTime = new DateTime(dat.Jahr(), dat.Monat(), dat.Tag());
								strVal = "'" + newTime.ToString() + "'";
							}
							else
							{
								DateTime newTime = new DateTime(1, 1, 1, dat.Stunde(), dat.Minute(), dat.Sekunde());
								strVal = "'" + newTime.ToString() + "'";
							}
							break;
						case eTyp.BINAERDATEIREF:
							// Binary references become quoted text cast to bytea, as an array when
							// multi-valued.
							if( obj.IstUnbelegt() || obj.GibAnzahl() == 0 )
								strVal = "null" ;
							else
								if( eig.IstMehrwertig() )
							{
								string fs = "ARRAY[";
								strVal = "";
								Enumerator e = obj.GibEnumerator();
								while( !e.IstBeendet() )
								{
									Binaerdaten bd = e.GibObjekt<Binaerdaten>();
									strVal += fs + "'" + bd.GibText().Replace("'", "''") + "'::bytea"; // muesste ggfs. binär codiert werden
									fs = ",";
									e.Weiter();
								}
								strVal += "]";
							}
							else if( hasValue )
							{
								Binaerdaten bd = obj.Gib<Binaerdaten>();
								strVal = "'" + bd.GibText().Replace("'", "''") + "'::bytea"; // muesste ggfs. binär codiert werden
							}
							break;
						default:
							continue;
					}
					// Only counted columns add a value. INSERT appends ",value" and UPDATE appends
					// "name=value,"; the trailing comma is trimmed at the end.
					if( hasValue )
					{
						strSql += insert ? "," + strVal : strNewKey + "=" + strVal + ",";
						if( prepareStmt )
						{
							// Geometry columns get no placeholder, matching their absence from the
							// prepared column list.
							if( typ != eTyp.BINAERDATEI )
								strSqlAnweisung += insert ? ",:" + strNewKey : (strNewKey + "=:" + strNewKey + ",");
							// Values are bound by sName. A null obj, as with skipped geometry,
							// counts as one value.
							eTyp obTy = obj != null ? obj.GibTyp() : typ;
							int anz = obj != null ? obj.GibAnzahl() : 1; // bei Geometrie immer 1
							// For several values, the first element creates an array of the
							// matching type and later elements fill it through objArr. objArr is
							// re-read from the parameter after each element. For example, three
							// integers create int[3] at index 0 and then fill indexes 1 and 2.
							if( anz > 1 )
							{ // mehrwertig
								Enumerator e = obj.GibEnumerator();
								object objArr = null;
								int key = 0;
								while( e.MoveNext() )
								{
									switch( obTy )
									{
										case eTyp.BINAERDATEN:
											if( parameters.ContainsKey( sName ) )
												parameters[sName].Value = null;
											break;
										case eTyp.BINAERDATEI:
											if( parameters.ContainsKey( sName ) )
											{
												 if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
												 {
													 BitArray[] ba = new BitArray[anz];
													 ba[key++] = geomArr;
													 parameters[sName].Value = ba;
												 }
												 else
												 {
													 ((BitArray[])objArr)[key++] = geomArr;
												 }
											}
											break;
										case eTyp.INTEGER:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												int[] ia = new int[anz];
												ia[key++] = e.GibObjekt<System.Int32>();
												parameters[sName].Value = ia;
											}
											else
											{
												((Int32[])objArr)[key++] = e.GibObjekt<System.Int32>();
											}
											break;
										case eTyp.ZAHL:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												float[] fa = new float[anz];
												fa[key++] = e.GibObjekt<System.Single>();
												parameters[sName].Value = fa;
											}
											else
											{
												((Single[])objArr)[key++] = e.GibObjekt<System.Single>();
											}
											break;
										case eTyp.DEZIMALZAHL:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												double[] fa = new double[anz];
												fa[key++] = e.GibObjekt<System.Double>();
												parameters[sName].Value = fa;
											}
											else
											{
												((Double[])objArr)[key++] = e.GibObjekt<System.Double>();
											}
											break;
										case eTyp.ZAHLGROSS:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												UInt64[] la = new UInt64[anz];
												la[key++] = (ulong)e.GibObjekt<System.Int64>();
												parameters[sName].Value = la;
											}
											else
											{
												((UInt64[])objArr)[key++] = (ulong)e.GibObjekt<System.Int64>();
											}
											break;
										case eTyp.BOOLEAN:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												bool[] ba = new bool[anz];
												ba[key++] = e.GibObjekt<System.Boolean>();
												parameters[sName].Value = ba;
											}
											else
											{
												((Boolean[])objArr)[key++] = e.GibObjekt<System.Boolean>();
											}
											break;
										case eTyp.OBJEKTART:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												string[] sa = new string[anz];
												sa[key++] = strVal1; // hier ist eigentlich der String-Wert
												parameters[sName].Value = sa;
											}
											else
											{
												((String[])objArr)[key++] = strVal1;
											}
											break;
										case eTyp.TEXT:
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												string[] sa = new string[anz];
												sa[key++] = strVal; // hier ist eigentlich der String-Wert
												parameters[sName].Value = sa;
											}
											else
											{
												((String[])objArr)[key++] = strVal;
											}
											break;
										case eTyp.ZEIT:
											Datum datum = obj.Gib<Datum>();
											if( objArr == null ) // Länge nicht genau bekannt, kann eventuell, wer will ggf. 2 Mal diese Funktion aufrufen
											{
												if( eig.GibEinheit() == eEinheitTyp.EBArbeitszeit_DatumZeitwert )
												{
													DateTime[] da = new DateTime[anz];
													da[key++] = new DateTime(datum.Jahr(), datum.Monat(), datum.Tag());
													parameters[sName].Value = da;
												}
												else
												{
													DateTime[] da = new DateTime[anz];
													da[key++] = new DateTime(1, 1, 1, datum.Stunde(), datum.Minute(), datum.Sekunde());
													parameters[sName].Value = da;
												}
											}
											else
											{
												if( eig.GibEinheit() == eEinheitTyp.EBArbeitszeit_DatumZeitwert )
												{
													((DateTime[])objArr)[key++] = new DateTime(datum.Jahr(), datum.Monat(), datum.Tag());
												}
												else
												{
													((DateTime[])objArr)[key++] = new DateTime(1, 1, 1, datum.Stunde(), datum.Minute(), datum.Sekunde());
												}
											}
											break;
										default:
											parameters[sName].Value = null;
											break;
									}
									objArr = parameters.ContainsKey( sName ) ? parameters[sName].Value : null;
								}
								e.Vernichte();
							}
							else
							{ // einwertig
								// Single values are bound directly. OkstraId text is uppercased to
								// match the literal SQL, and an unset text binds null.
								switch( obTy )
								{
									case eTyp.BINAERDATEN:
										if( parameters.ContainsKey( sName ) )
											parameters[sName].Value = null;
										break;
									case eTyp.BINAERDATEI:
										if( parameters.ContainsKey( sName ) )
											parameters[sName].Value = geomArr;
										break;
									case eTyp.INTEGER:
										parameters[sName].Value = obj.Gib<System.Int32>();
										break;
									case eTyp.ZAHL:
										parameters[sName].Value = obj.Gib<System.Single>();
										break;
									case eTyp.DEZIMALZAHL:
										parameters[sName].Value = obj.Gib<System.Double>();
										break;
									case eTyp.ZAHLGROSS:
										parameters[sName].Value = obj.Gib<System.Int64>();
										break;
									case eTyp.BOOLEAN:
										parameters[sName].Value = obj.Gib<System.Boolean>();
										break;
									case eTyp.OBJEKTART:
										parameters[sName].Value = strVal1;
										break;
									case eTyp.TEXT:
										parameters[sName].Value = obj.IstUnbelegt() ? null : ( strNewKey.Equals( FoIdentifizierer.OkstraId ) ? obj.Gib<string>().ToUpper() : obj.Gib<string>() );
										break;
									case eTyp.ZEIT:
										Datum datum = obj.Gib<Datum>();
										if( eig.GibEinheit() == eEinheitTyp.EBArbeitszeit_DatumZeitwert )
										{
											parameters[sName].Value = new DateTime(datum.Jahr(), datum.Monat(), datum.Tag());
										}
										else
										{
											parameters[sName].Value = new DateTime(1, 1, 1, datum.Stunde(), datum.Minute(), datum.Sekunde());
										}
										break;
									default:
										parameters[sName].Value = null;
										break;
								}
							}
						}
					}
				}
			}
			// INSERT closes the value list. UPDATE drops the last comma and selects the row by its
			// quoted OID.
			if( insert )
			{ // INSERT
				strNewKey = ")";
				strSql += strNewKey;
				if( createInsertCommand )
					strSqlAnweisung += strNewKey;
			}
			else
			{ // UPDATE
				strSql = strSql.TrimEnd( ',' );
				strSqlAnweisung = strSqlAnweisung.TrimEnd( ',' );
				strNewKey = " WHERE OID='" + strOID.Replace("'", "''") + "'";
				strSql += strNewKey;
				if( createUpdateCommand )
					strSqlAnweisung += " WHERE OID=:OID";
			}
			// Joins the main statement and the relation statements, each on its own line; the
			// client_encoding part stays inside a SQL comment.
			strSql = string.Format("/*SET client_encoding = '{0}';*/{1}{2};{1}{3}", ENCODING, "\n", strSql, strSqlSchluesselAufz);

			// The prepared command is created and prepared only once, from the first object that
			// needs it. Its parameters are added in the sorted order of their names, and later
			// calls only set values and reuse it.
			if( prepareStmt && (createInsertCommand || createUpdateCommand) )
			{
				if( insert )
				{
					insertOa = verb.GetStatement( strSqlAnweisung );
					var e = parameters.GetEnumerator();
					while( e.MoveNext() )
					{
						insertOa.Parameters.Add( e.Current.Value );
					}
					insertOa.Prepare();
				}
				else
				{
					updateOa = verb.GetStatement( strSqlAnweisung );
					var e = parameters.GetEnumerator();
					while( e.MoveNext() )
					{
						updateOa.Parameters.Add( e.Current.Value );
					}
					updateOa.Prepare();
				}
			}
			// Without a StringBuilder the statement is executed, in its own transaction when
			// MitTransaktion is set. A negative result shows an error, rolls back and returns
			// false. With sb the literal SQL is only appended and nothing runs.
			if( sb == null )
			{
				if( MitTransaktion ) verb.BeginneTransaktion();
				int n = !prepareStmt ? verb.PGDatenÄndern( strSql ) :
						( insert ? verb.PGDatenÄndern( insertOa ) :
							verb.PGDatenÄndern( updateOa ) );
				if( n < 0 )
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "Fehler bei Übernahme eines Fachobjekts mit der Kennung " + strOID, "Fehler",
						MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No );
					if( MitTransaktion ) verb.Rollback();
					return false;
				}
				if( MitTransaktion ) verb.Commit();
			}
			else
			{
				sb.Append( strSql );
			}
			return true;
		}
	}
}
