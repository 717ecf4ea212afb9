/*
 * Keeps the metadata of an OKSTRA PostgreSQL database: the schema name, OKSTRA version, dimension,
 * encoding and flags, and cached lists of the tables and views in the schema. Verbinde is the
 * entry point. It attaches a DBVerbindung, creates the schema and the key/value metadata table
 * when they are missing, and scans for service tables. It then reads the stored rows into fields
 * and two maps, and migrates an older metadata table. Reserved keys live in mapMetaReserved with
 * one value each, other keys in mapMeta with several values, and Schreibe rewrites the whole table
 * from both maps. Löse writes and then resets the per-connection state, while settings from a
 * control file or parameter string are parsed separately into mapMetaUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using System.IO;
using System.Text;

using Npgsql;

using OKSTRAWerkzeug;
using Oklabi_NET;

using Version = Oklabi_NET.Version;

namespace OKSTRAPlugin
{
	public class DBMetadaten : NavigatorObjekt
	{
		private DBVerbindung connection = null;
		private Version version = null;
		/// <summary>
		/// Coordinate dimension. Verbinde accepts only 2 or 3 from the stored metadata, and Löse
		/// resets it to 3.
		/// </summary>
		private int dimension = 3;
		private string kodierung = "UTF-8";

		private bool withGuid = false;
		private bool legacyFormat = false;
		/// <summary>
		/// True while the stored metadata rows still have to be read. It is raised again whenever a
		/// different connection is assigned.
		/// </summary>
		private bool lookup = true;
		/// <summary>
		/// True until SucheDienstTabellen finds the metadata table or Verbinde has created it.
		/// </summary>
		private bool create = true;
		private bool srs_tab = false;
		/// <summary>
		/// Set by SucheDienstTabellen when the table named by DBVerbindung.Metadaten_Alt exists,
		/// which starts the migration in Verbinde.
		/// </summary>
		private bool mdtold = false;
		private bool reltab = false;
		private bool oidseq = false;
		private bool header = false;
		private bool fromto = false;
		private bool namtab = false;
		private bool fbtabelle = false;

		/// <summary>
		/// Caches filled from information_schema for the current schema. A null list means it has
		/// not been read yet.
		/// </summary>
		private List<string> schemata = null;
		private List<string> tabellen = null;
		private List<string> views = null;
		/// <summary>
		/// mapMeta holds non-reserved keys with every value read or added, mapMetaReserved the
		/// reserved keys with one value each, and mapMetaUser the parsed control settings. Only the
		/// first two are written back to the database.
		/// </summary>
		private SortedList<string, List<string>> mapMeta = null;
		private SortedList<string, string> mapMetaReserved = null;
		private SortedList<string, List<string>> mapMetaUser = null;

		private string profilname = null;
		private string dbschema = "";
		private string fblVersion = null;

		/// <summary>
		/// Counter handed out by InkrementiereKennung. It is incremented before being returned, so
		/// the first call yields -4710.
		/// </summary>
		private long nächsteKennung = -4711;

		private bool useInternalId = false;
		private bool useTextPool = false;


		#region Konstruktor

		/// <summary>
		/// Both export options start from the application settings and can be overridden later
		/// through UseInternalId and UseTextPool.
		/// </summary>
		public DBMetadaten() : base()
		{
			useInternalId = Umgebung.GibEinstellung<bool>(eEinstellung.DBExportInterneId);
			useTextPool = Umgebung.GibEinstellung<bool>(eEinstellung.DBExportTextpool);
		}

		#endregion

		#region Schnittstelle für Aufrufer

		public DBVerbindung Verbindung
		{
			get { return connection; }
			set
			{
				// Assigning a different connection forces the next Verbinde to reread the stored
				// metadata. Reassigning the same connection keeps the values already loaded.
				if (connection != value) lookup = true;
				connection = value;
			}
		}

		public Version OkstraVersion
		{
			get { return version; }
			set { version = value; }
		}

		public string OkstraVersionText
		{
			// Without a version the fixed text OKSTRA-1.015 is returned, so Schreibe always has a
			// value for the version key.
			get
			{ return version != null ?
					version.GibText(true) :
					"OKSTRA-1.015"; }
		}

		public string DbSchemaUnescaped
		{
			get
			{
				// Strips one pair of surrounding quotes added by the DbSchema setter, so
				// "Strassen" in quotes becomes Strassen. An empty name maps to public, so
				// information_schema queries always filter on a schema. The length check leaves a
				// lone quote character as it is.
				string tmp = DbSchema;
				if (tmp.Length > 1 &&
					tmp.StartsWith("\"") &&
					tmp.EndsWith("\"")) tmp = tmp.Substring(1, tmp.Length - 2);
				if (tmp.Length == 0) tmp = "public";
				return tmp;
			}
		}

		/// <summary>
		/// gibt den bzw setzt den Namen des Datenbankschemas<br/>
		/// das mit DBVerbindung.SchemaDefault noch überschrieben werden kann
		/// </summary>
		public string DbSchema
		{
			get { return dbschema == null ? "" : dbschema; }
			set
			{
				// Names starting with pg_ (case-sensitive) or equal to information_schema in any
				// case are refused. Examples: Strassen is stored quoted and strassen unquoted.
				// 2netz and _netz fail on their first character, and netz-a fails on the hyphen.
				if (value.StartsWith("pg_") || value.ToLower().Equals("information_schema"))
				{
					throw new Exception("Name für neues Datenbankschema ist reserviert: " + value);
				}
				bool bValid = true;
				string quot = "";
				int index = 0;
				foreach (char c in value.ToCharArray())
				{
					// An upper-case letter anywhere makes the whole name quoted, because
					// PostgreSQL folds unquoted identifiers to lower case. A leading digit or
					// underscore is rejected, and so is any character other than a letter, digit,
					// underscore or $.
					if ('A' <= c && c <= 'Z')
						quot = "\"";
					else
						if (index == 0 && ('0' <= c && c <= '9' || '_' == c)) bValid = false;
					else
						if (!char.IsLetterOrDigit(c) && '_' != c && '$' != c) bValid = false;
					if (!bValid) throw new Exception("Name für neues Datenbankschema ist unzulässig: " + value);
					index++;
				}
				// dbschema holds the name in SQL form. GibTabelle and ErzeugeSchemaDefinition use
				// it with its quotes, while information_schema queries go through
				// DbSchemaUnescaped.
				dbschema = quot + value + quot;
			}
		}

		/// <summary>
		/// liefert bzw setzt den Versionsnamen der Fachbedeutungsliste
		/// wird derzeit verbindungsseitig beim Build der Allgemeinen Metadaten festgelegt
		/// </summary>
		public string Fachbedeutungslistenversion
		{
			// Falls back to the text Fachbedeutungen 1.6 when no version was set, so this getter
			// never returns null. Löse therefore tests the fblVersion field instead.
			get { return fblVersion == null ? "Fachbedeutungen 1.6" : fblVersion; }
			set { fblVersion = value; }
		}

		public string Profilname
		{
			get { return profilname; }
			set { profilname = value; }
		}

		public string Kodierung
		{
			get { return kodierung; }
			set { kodierung = value; }
		}

		public int Dimension
		{
			get { return dimension; }
			set { dimension = value; }
		}

		public long NächsteKennung
		{
			get { return nächsteKennung; }
			set { nächsteKennung = value; }
		}

		public long InkrementiereKennung
		{
			// Increments before returning, so every read of this property changes the counter.
			get { return ++nächsteKennung; }
		}

		public bool MitGuid
		{
			get { return withGuid; }
		}

		/// <summary>
		/// Information, ob die Datenbank die Tabelle spatial_ref_sys hat<br/>
		/// wird mit den Diensttabellen verarbeitet
		/// </summary>
		public bool Srs_tab
		{
			get { return srs_tab; }
		}

		public bool AltesFormat
		{
			get { return legacyFormat; }
			set { legacyFormat = value; }
		}

		public bool UseInternalId
		{
			get { return useInternalId; }
			set { useInternalId = value; }
		}

		public bool UseTextPool
		{
			get { return useTextPool; }
			set { useTextPool = value; }
		}

		public bool HatZwischentabelle
		{
			get { return reltab; }
		}

		public bool HatNamentabelle
		{
			get { return namtab; }
		}

		public bool HatFachbedeutungentabelle
		{
			get { return fbtabelle; }
		}

		public bool HatZwischentabellensicht
		{
			// Uses the cached view list and loads it with a null encoding on first use.
			get { return SichtVorhanden(DBVerbindung.Reltab, null); }
		}

		public bool HatOidSequenz
		{
			get
			{
				// Only a found sequence is cached. While it is missing, every read runs the query
				// again, and a failing query is reported and counts as false.
				if (!oidseq)
				{
					try { oidseq = SucheOidSequenz(); }
					catch (Exception mye) { Umgebung.Melde(-1, mye.Message, eMeldTyp.Fehler, eProtokollTyp.MAX); }
				}
				return oidseq;
			}
		}
		private bool SucheOidSequenz()
		{
			NpgsqlDataReader dr = null;
			try
			{
				if (connection != null)
				{
					string oidname = DBVerbindung.OidSequenz;

					// Schema and sequence names go through SqlText so that quotes inside them stay
					// part of the literal. The reader is closed in finally whatever the outcome.
					dr = connection.PGDatenLesen(
						"SELECT sequence_name FROM information_schema.sequences WHERE sequence_schema='" +
						SqlText(DbSchemaUnescaped) +
						"' AND sequence_name='" +
						SqlText(oidname) +
						"';", null);
					if (dr.HasRows)
					{
						while (dr.Read())
						{
							string val = dr.GetString(0);
							// The exact comparison repeats the WHERE filter on the client side,
							// and the first match ends the search.
							if (oidname == val)
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception mye) { throw new Exception("Fehler bei Suche nach Sequenz für OID: " + mye.Message); }
			finally { if (dr != null && !dr.IsClosed) dr.Close(); dr = null; }
			return false;
		}

		public bool HatHeader
		{
			get { return header; }
		}

		public bool HatVonNach
		{
			get { return fromto; }
		}

		/// <summary>
		/// ermittelt die Schemata der Datenbankverbindung und liefert sie als Liste
		/// </summary>
		/// <param name="enc"></param>
		/// <returns></returns>
		public List<string> LiesSchemanamen(string enc)
		{
			NpgsqlDataReader dr = null;
			// The field is replaced before the query, so an unconnected or failing call leaves an
			// empty list rather than the previous one. ErzeugeSchemaDefinition reads this field
			// right after the call.
			schemata = new List<string>();
			try
			{
				if (connection != null)
				{
					// System schemas are left out by the same rules that the DbSchema setter uses
					// to refuse new names.
					dr = connection.PGDatenLesen(
						"select schema_name from information_schema.schemata where schema_name not like 'pg_%' and schema_name <> 'information_schema' order by schema_name;", enc);
					if (dr.HasRows)
					{
						while (dr.Read())
						{
							string val = dr.GetString(0);
							schemata.Add(val);
						}
					}
				}
			}
			catch (Exception mye) { throw new Exception("Fehler bei Suche nach Schemanamen: " + mye.Message); }
			finally { if (dr != null && !dr.IsClosed) dr.Close(); dr = null; }
			return schemata;
		}

		/// <summary>
		/// Prüfung, ob es eine spezifische Tabelle in der Datenbank gibt<br/>
		/// (hier taucht das Problem mit dem Postgres-Schema auf )
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool HatTabelle(string name)
		{
			// Compares case-insensitively, and only against the cached list. It never loads the
			// list, so it returns false until LiesTabellennamen or GibTabellenEnumerator has run.
			// TabelleVorhanden, by contrast, loads on demand and compares case-sensitively.
			if (tabellen != null)
			{
				foreach (string tab in tabellen)
				{
					if (tab.ToLower().Equals(name.ToLower())) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ermittelt die Namen der Datenbanktabellen in einem zugewiesenen Datenbank-schema
		/// </summary> 
		/// <param name="enc"></param>
		public void LiesTabellennamen(string enc)
		{
			NpgsqlDataReader dr = null;
			// The list and srs_tab are reset first, so after a failure the cache is empty and
			// srs_tab is false.
			tabellen = new List<string>();
			srs_tab = false;
			try
			{
				if (connection != null)
				{
					dr = connection.PGDatenLesen(
						"SELECT table_name FROM information_schema.tables WHERE table_schema='" +
						SqlText(DbSchemaUnescaped) +
						"' AND table_type='BASE TABLE';", enc);
					if (dr.HasRows)
					{
						while (dr.Read())
						{
							string val = dr.GetString(0);

							// srs_tab records spatial_ref_sys even though that table is kept out
							// of the list below.
							if ("spatial_ref_sys".Equals(val)) srs_tab = true;

							// Tabellen der Erweiterungen von postgis die nicht zum Steuerwerk gehören
							// müssen unbeachtet bleiben
							if (val != "spatial_ref_sys" && val != "pointcloud_formats") tabellen.Add(val);
						}
					}
				}
			}
			catch (Exception mye) { throw new Exception("Fehler bei Suche nach Tabellennamen: " + mye.Message); }
			finally { if (dr != null && !dr.IsClosed) dr.Close(); dr = null; }
		}

		/// <summary>
		/// ermittelt die Namen der Datenbanksichten in einem zugewiesenen Datenbank-schema
		/// </summary>
		/// <param name="enc"></param>
		public void LiesSichtnamen(string enc)
		{
			NpgsqlDataReader dr = null;
			views = new List<string>();
			try
			{
				if (connection != null)
				{
					// Views are filtered by both the schema and the catalog, which is the database
					// name of the connection.
					dr = connection.PGDatenLesen(
						"SELECT table_name FROM information_schema.views WHERE table_schema='" +
						SqlText(DbSchemaUnescaped) +
						"' AND table_catalog='" +
						SqlText(connection.Datenbankname) + "';"
						, enc);
					if (dr.HasRows)
					{
						while (dr.Read())
						{
							string val = dr.GetString(0);
							views.Add(val);
						}
					}
				}
			}
			catch (Exception mye) { throw new Exception("Fehler bei Suche nach Sichtnamen: " + mye.Message); }
			finally { if (dr != null && !dr.IsClosed) dr.Close(); dr = null; }
		}

		/// <summary>
		/// gibt den Iterator einer Tabellenliste zuück<br/>
		/// bei einem noch nicht gefüllten Tabellenverzeichnis wird dessen Füllung veranlasst
		/// </summary>
		/// <param name="enc"></param>
		/// <returns></returns>
		public IEnumerator<string> GibTabellenEnumerator(string enc)
		{
			// An empty list counts as unread as well, so a schema without tables is queried again
			// on every call.
			if (tabellen == null || tabellen.Count == 0)
			{
				LiesTabellennamen(enc);
				if (tabellen == null) tabellen = new List<string>();
			}
			return tabellen.GetEnumerator();
		}

		public bool TabelleVorhanden(string name, string enc)
		{
			// Loads only when the list was never read, then compares case-sensitively with the
			// names as PostgreSQL stores them.
			if (tabellen == null) LiesTabellennamen(enc);
			return tabellen != null ? tabellen.Contains(name) : false;
		}

		public bool SichtVorhanden(string name, string enc)
		{
			if (views == null) LiesSichtnamen(enc);
			return views != null ? views.Contains(name) : false;
		}

		public SortedList GibObjektarten(string enc, bool bSuffix)
		{
			// Maps each table name to its Objektart, or to null for service tables, so callers can
			// tell the two apart. Tables that resolve to no configured Objektart are left out.
			SortedList slObjstr = new SortedList();
			string metadaten = DBVerbindung.Metadaten;
			string reltab = DBVerbindung.Reltab;
			string namtab = DBVerbindung.Namen;

			IEnumerator<string> itertab = GibTabellenEnumerator(enc);
			while (itertab.MoveNext())
			{
				string tabname = itertab.Current;
				// The metadata, name and relation tables, any name starting with the
				// relation-table name, and names wrapped in underscores such as _x_ are kept with
				// a null value.
				if (tabname == metadaten || tabname == namtab ||
					tabname == reltab || tabname.StartsWith(reltab) ||
					(tabname.StartsWith("_") && tabname.EndsWith("_")))
					slObjstr.Add(tabname, null);
				else
					if (bSuffix)
				{
					// With suffixed names the version comes from the table name itself. For
					// strasse_1017 the text after the last underscore, 1017, decodes to version
					// 1.17.0, and strasse is looked up for that version. The pattern is not
					// anchored, so four or five digits after some underscore are enough.
					Regex regex = new Regex(".*_\\d{4,5}");
					Match match = regex.Match(tabname);
					if (match.Success)
					{
						int index = tabname.LastIndexOf("_");
						if (index > 0)
						{
							string suffix = tabname.Substring(index + 1);
							Version overs = DekodiereVersion(suffix);
							if (overs != null)
							{
								Objektart oart = Objektart.Gib(tabname.Substring(0, index), overs);
								if (oart != null && oart.IstKonfiguriert())
								{
									slObjstr.Add(tabname, oart);
								}
								// The decoded version is needed only for the lookup and is
								// released right after it.
								overs.Vernichte();
							}
						}
					}
				}
				else
				{
					// Without suffixes every table is looked up under the current OkstraVersion.
					// With no version set, no table is added.
					Objektart oart = OkstraVersion != null ? Objektart.Gib(tabname, OkstraVersion) : null;
					if (oart != null && oart.IstKonfiguriert())
					{
						slObjstr.Add(tabname, oart);
					}
				}
			}

			return slObjstr;
		}

		public ArrayList gibVersionen(DBVerbindung verb, string reltabPrefix, string encoding)
		{
			ArrayList versions = new ArrayList();

			DBVerbindung dbverb = null;
			NpgsqlDataReader dr = null;
			try
			{
				// Works on a separate connection created from verb and closed again in finally, so
				// the caller's connection is left as it is.
				dbverb = DBVerbindung.ErzeugePGVerbindung(verb);

				// Prüfung auf neue oder alte Tabellenstruktur
				string reltabName = reltabPrefix + "_";

				string schemaName = DbSchemaUnescaped;

				// In LIKE the underscore matches any character, so the StartsWith check below
				// repeats the exact prefix test.
				dr = dbverb.PGDatenLesen(
					"SELECT table_name FROM information_schema.tables WHERE table_schema='" +
					SqlText(schemaName) + "' AND table_type='BASE TABLE' AND table_name" +
					" LIKE '" + SqlText(reltabName) + "%'"
					, encoding);
				if (dr.HasRows)
				{
					while (dr.Read())
					{
						string val = dr.GetString(0);
						// At least four characters must follow the prefix, because
						// DekodiereVersion reads one major and three minor digits. For prefix rel,
						// the table rel_1017 yields 1017. Suffixes that do not decode are reported
						// and skipped.
						if (val.StartsWith(reltabName) && val.Length > reltabName.Length + 3)
						{
							val = val.Substring(reltabName.Length);
							Version vers = DekodiereVersion(val);
							if (vers == null)
							{
								Umgebung.Melde(-1, "Version " + val + " ist nicht gültig.", eMeldTyp.Fehler, eProtokollTyp.MAX);
							}
							else
							{
								versions.Add(vers);
							}
						}
					}
				}
			}
			catch (Exception mye) { Umgebung.Melde(-1, mye.Message, eMeldTyp.DbFehler, eProtokollTyp.MAX); }
			finally { if (dr != null && !dr.IsClosed) dr.Close(); dr = null; if (dbverb != null) dbverb.SchließePG(); dbverb = null; }
			return versions;
		}

		public SortedList gibObjektarten(DBVerbindung verb, Version vers, string reltabPrefix, bool bKeyTable, string encoding)
		{
			SortedList slObjstr = new SortedList();
			if (vers == null || verb == null) return slObjstr;

			// The version text with its dots removed forms the table suffix; for example, a text
			// 1.017 gives _1017.
			string suffix = "_" + vers.GibText().Replace(".", "");
			DBVerbindung dbverb = null;
			NpgsqlDataReader dr = null;
			try
			{
				dbverb = DBVerbindung.ErzeugePGVerbindung(verb);
				string schemaName = DbSchemaUnescaped;
				dr = dbverb.PGDatenLesen(
					"SELECT table_name FROM information_schema.tables WHERE table_schema='" +
					SqlText(schemaName) + "' AND table_type='BASE TABLE' AND table_name" +
					" LIKE '%" + SqlText(suffix) + "'"
					, encoding);
				if (dr.HasRows)
				{
					while (dr.Read())
					{
						string val = dr.GetString(0);
						// Tables starting with the relation prefix are collected under the prefix
						// with a null value. All others lose the suffix and are looked up as
						// Objektart names for vers.
						if (!val.StartsWith(reltabPrefix))
						{
							val = val.Substring(0, val.Length - suffix.Length);
							Objektart oart = Objektart.Gib(val, vers);
							if (oart != null && oart.IstKonfiguriert())
							{
								// Only instantiable kinds are listed, and key tables only when
								// bKeyTable is set. The list is keyed by the Objektart name, not
								// the table name.
								if (oart.IstInstanzierbar() &&
									(bKeyTable || !oart.IstSchluesseltabelle()))
									slObjstr.Add(oart.GibName(), oart);
							}
							else
							{
								Umgebung.Melde(-1, "Objektart " + val + " ist ungültig.", eMeldTyp.Fehler, eProtokollTyp.MAX);
							}
						}
						else
							slObjstr.Add(reltabPrefix, null);
					}
				}
			}
			catch (Exception mye) {Umgebung.Melde(-1, mye.Message, eMeldTyp.DbFehler, eProtokollTyp.MAX); }
			finally { if (dr != null && !dr.IsClosed) dr.Close(); dr = null; if (dbverb != null) dbverb.SchließePG(); dbverb = null; }

			return slObjstr;
		}

		private void SucheDienstTabellen(string enc)
		{
			// All flags are reset first so that a rescan reflects only the tables present now.
			// legacyFormat is cleared too and is set again only by a versioned relation table.
			create = true;
			mdtold = false;
			reltab = false;
			header = false;
			fromto = false;
			namtab = false;
			fbtabelle = false;
			legacyFormat = false;
			try
			{
				string metadaten = DBVerbindung.Metadaten;
				string metadaten_alt = DBVerbindung.Metadaten_Alt;
				string reltabName = DBVerbindung.Reltab;

				string kopfdaten = DBVerbindung.Kopfdaten;
				string vonnach = DBVerbindung.VonNach;
				string namentab = DBVerbindung.Namen;
				string fachb = DBVerbindung.Fachbedeutungen;

				// Uses the cached table list and loads it when it is empty.
				IEnumerator<string> itertab = GibTabellenEnumerator(enc);
				while (itertab.MoveNext())
				{
					string tabname = itertab.Current;
					// Names are compared exactly and the first matching branch wins, so the exact
					// relation-table name is tested before the prefix case.
					if (tabname == metadaten)
					{
						create = false;
					}
					else
						if (tabname == metadaten_alt)
					{
						mdtold = true;
					}
					else
						if (tabname == kopfdaten)
						header = true;
					else
						if (tabname == vonnach)
						fromto = true;
					else
						if (tabname == namentab)
						namtab = true;
					else
						if (tabname == fachb)
						fbtabelle = true;
					else
						if (tabname == reltabName)
						reltab = true;
					else
						if (tabname.StartsWith(reltabName))
					{
						// A name made of the relation table, an underscore and four or five
						// digits, such as one ending in _1017, marks the database as legacy
						// format.
						Regex regex = new Regex(reltabName + "_\\d{4,5}");
						Match match = regex.Match(tabname);
						if (match.Success)
							legacyFormat = true;
					}
				}
			}
			catch (Exception mye) { throw new Exception("Fehler bei Suche nach Diensttabellen: " + mye.Message); }
		}

		/// <summary>
		/// Verbindung der Diensttabellen zur DB
		/// </summary>
		/// <returns></returns>
		public bool Verbinde(DBVerbindung verb, ref string enc)
		{
			// enc starts as the current encoding. It is overwritten when the metadata table holds
			// a kodierung entry, so the caller receives the stored encoding.
			enc = Kodierung;
			bool hatVersion = false;
			// The property setter raises lookup when verb differs from the previous connection.
			// The connection then receives this object through its DBMetadaten property.
			Verbindung = verb;
			Verbindung.DBMetadaten = this;
			// The schema name runs through the DbSchema validation and may throw before anything
			// is read.
			DbSchema = verb.Schema;
			if (connection != null)
			{
				string tabn = DBVerbindung.Metadaten;
				// Order matters here. The schema must exist before the table scan, and the scan
				// sets create and mdtold, which the steps below depend on.
				ErzeugeSchemaDefinition(verb, null);
				SucheDienstTabellen(enc);
				string query;
				int result;

				#region Version 5.1 DB-Metadaten konvertieren
				// Version 5.1

				bool old = false;
				NpgsqlDataReader dr = null;
				// Migration path: if the old metadata table can be read at all, old is set and
				// that table becomes the source for the lookup below. A read error leaves old
				// false and the old table untouched.
				if (mdtold)
				{
					try
					{
						query = String.Format("SELECT KEY, VALUE FROM {0};", GibTabelle(DBVerbindung.Metadaten_Alt));
						dr = verb.PGDatenLesen(query, enc);
						// Lesen der bisherigen Metadaten zur Datenbank
						result = 0;
						if (dr != null && dr.HasRows)
						{
							while (dr.Read())
							{
								if (dr.IsDBNull(0) || dr.IsDBNull(1))
									continue;
							}
						}
						old = true;
					}
					catch (Exception mye)
					{
						string ges = mye.Message;
						old = false;
					}
					finally
					{ if (dr != null) dr.Close(); dr = null; }
					if (old) tabn = DBVerbindung.Metadaten_Alt;
				}
				#endregion

				// Creates the empty metadata table under the current encoding. The table cache is
				// then refreshed so the new table is found by later scans.
				if (create)
				{
					// #### jetzt wird erst die definition als sting erzeugt durch
					query = ErzeugeMetadatenDefinition(enc);
					// und dann auf schreibbaren objekte dem con ausgeführt.
					result = connection.PGDatenÄndern(query);
					if (result < 0) throw new Exception("Fehler beim Erzeugen der Metadaten-Tabelle");
					create = false;
					LiesTabellennamen(enc);
				}
				// Reads each key/value row once per connection, with keys lower-cased first.
				// result is a bit mask of reserved keys already seen: 1 version, 2 dimension, 4
				// altesformat, 8 kodierung, 16 mitguid, 32 profilname, 64 fblversion. For a
				// repeated key the first value stays, and any later one must agree or an exception
				// ends the read.
				if (lookup)
				{
					try
					{
						query = String.Format("SELECT KEY, VALUE FROM {0};", GibTabelle(tabn));
						dr = verb.PGDatenLesen(query, enc);
						result = 0;
						string key = "";
						string val = "";
						if (dr != null && dr.HasRows)
						{
							while (dr.Read())
							{
								// Rows with a NULL key or value are skipped.
								if (dr.IsDBNull(0) || dr.IsDBNull(1))
									continue;

								key = dr.GetString(0);
								val = dr.GetString(1);
								if (key == null || val == null) continue;
								key = key.ToLower();
								bool doubled = false;
								if (key == "version")
								{
									if ((result & 1) != 0) doubled = true;
									result |= 1;
									// A first version that does not decode leaves OkstraVersion
									// null and hatVersion false, and a repeat is then accepted
									// without comparison. When a first version exists, a repeat
									// that decodes differently or not at all throws.
									Version overs = DekodiereVersion(val);
									if (!doubled)
									{
										OkstraVersion = overs;
										hatVersion = OkstraVersion != null;
										if (hatVersion) Setze(key, OkstraVersion.GibText(true));
									}
									if (doubled & hatVersion)
										if (overs == null || !overs.IstGleich(OkstraVersion))
											throw new Exception("Version ist zu oft angegeben");
									if (doubled && overs != null) overs.Vernichte();
								}
								else
									if (key == "dimension")
								{
									if ((result & 2) != 0) doubled = true;
									result |= 2;
									int dim = -1;
									// Only the texts 2 and 3 are accepted; any other value aborts
									// the read.
									if (val == "2")
										dim = 2;
									else
										if (val == "3")
										dim = 3;
									else
										throw new Exception("Parameter dimension ist falsch angegeben in Metadaten: " + val);
									if (!doubled)
									{
										dimension = dim;
										Setze(key, dimension.ToString());
									}
									if (doubled && dim != dimension)
										throw new Exception("Dimension ist zu oft angegeben");
								}
								else
									if (key == "altesformat")
								{
									if ((result & 4) != 0) doubled = true;
									result |= 4;
									bool alt = false;
									string strval = val.ToLower();
									// Boolean entries accept 1, j, t, true, ja and 0, n, f, false,
									// nein in any case. Setze stores the normalized ja or nein.
									if (strval == "1" || strval == "j" || strval == "t" || strval == "true" || strval == "ja")
										alt = true;
									else
										if (strval == "0" || strval == "n" || strval == "f" || strval == "false" || strval == "nein")
										alt = false;
									else
										throw new Exception("Parameter Formatflagge ist falsch angegeben in Metadaten: " + val);
									if (!doubled)
									{
										legacyFormat = alt;
										Setze(key, legacyFormat ? "ja" : "nein");
									}
									if (doubled && alt != legacyFormat)
										throw new Exception("Formatflagge ist zu oft angegeben");
								}
								else
									if (key == "kodierung")
								{
									if ((result & 8) != 0) doubled = true;
									result |= 8;
									string enc2 = val;
									if (!doubled)
									{
										// The stored encoding replaces both the caller's enc and
										// the kodierung field.
										enc = val;
										kodierung = val;
										Setze(key, val);
									}
									if (doubled && kodierung != enc2)
										throw new Exception("Kodierung ist zu oft angegeben");
								}
								else
									if (key == "mitguid")
								{
									if ((result & 16) != 0) doubled = true;
									result |= 16;
									bool mitgd = false;
									string strval = val.ToLower();
									if (strval == "1" || strval == "j" || strval == "t" || strval == "true" || strval == "ja")
										mitgd = true;
									else
										if (strval == "0" || strval == "n" || strval == "f" || strval == "false" || strval == "nein")
										mitgd = false;
									else
										throw new Exception("Parameter für GUID ist falsch angegeben in Metadaten: " + val);
									if (!doubled)
									{
										withGuid = mitgd;
										Setze(key, withGuid ? "ja" : "nein");
									}
									if (doubled && mitgd != withGuid)
										throw new Exception("GUID-Flagge ist zu oft angegeben");
								}
								else
									if (key == "profilname")
								{
									if ((result & 32) != 0) doubled = true;
									result |= 32;
									string profname = val;
									if (!doubled)
									{
										profilname = val;
										Setze(key, val);
									}
									if (doubled && profilname != profname)
										throw new Exception("Profilname ist zu oft angegeben");
								}
								else if (key == "fblversion")
								{
									// Unlike the other reserved keys, a second fblversion row
									// always throws, even with the same value.
									if ((result & 64) != 0) throw new Exception("Fachbedeutungslistenversion ist zu oft angegeben");
									result |= 64;
									// The field is set only when the text decodes to a valid list
									// version, but the raw text is recorded in the reserved map
									// either way.
									FblVersion fblversion = DekodiereFblVersion(val);
									if (fblversion != null)
									{
										Fachbedeutungslistenversion = val;
										fblversion.Vernichte();
									}
									Setze(key, val);
								}
								else
								{
									// Any other key is kept as user metadata. A repeated key with
									// a new value is added to its list, while an exact duplicate
									// throws.
									FügeHinzu(key, val);
								}
							}
						}
					}
					finally
					{ if (dr != null) dr.Close(); dr = null; }
					// Cleared only after a complete read, so an exception leaves lookup set and
					// the next Verbinde reads again.
					lookup = false;
				}

				// After a successful migration the old table is dropped and the values just read
				// are written into the new table. Schreibe is called without reconnecting, so
				// Verbinde is not entered again.
				if (mdtold && old)
				// und Löschen des alten
				{
					query = "DROP TABLE " + GibTabelle(DBVerbindung.Metadaten_Alt);
					result = connection.PGDatenÄndern(query);
					if (result < 0) throw new Exception("Fehler beim Löschen der veralteten Metadaten-Tabelle");
					Schreibe(false, kodierung, Fachbedeutungslistenversion != null);
					LiesTabellennamen(enc);
				}
			}
			// True only when a version entry decoded; a new, empty metadata table gives false.
			return hatVersion;
		}
        
		#endregion

		#region Schnittstelle nur intern

		public static Version DekodiereVersion(string val)
		{
			// Dots are removed, and an optional prefix before a hyphen names the Fachmodell.
			// OKSTRA-1.017 becomes container OKSTRA with digits 1017: major 1, minor 017 = 17,
			// maintenance 0. 2.017.3 becomes 20173: major 2, minor 17, maintenance 3. Without a
			// hyphen the container is OKSTRA.
			string V = val.Replace(".", "");
			int posOSContainer = V.IndexOf("-");
			string container = posOSContainer >= 0 ? V.Substring(0, posOSContainer) : "OKSTRA";
			string verstr = posOSContainer >= 0 ? V.Substring(posOSContainer + 1) : V;
			// The digit part must have at least four characters for these Substring calls.
			string majstr = verstr.Substring(0, 1);
			string minstr = verstr.Substring(1, 3);
			string maistr = "0";
			if (verstr.Length > 4) maistr = verstr.Substring(4);
			int maj = 1;
			int min = 15;
			int mai = 0;
			try
			{
				maj = int.Parse(majstr);
				min = int.Parse(minstr);
				mai = int.Parse(maistr);
				Version ov = Version.Erzeuge(maj, min, mai, Fachmodell.Gib(container));
				// A version whose text contains a question mark counts as unknown; it is released
				// and null is returned, as for parse failures.
				if (ov.GibText().IndexOf("?") < 0)
					return ov;
				else
					ov.Vernichte();
			}
			catch (Exception mye) { string ges = mye.Message; }
			return null;
		}

		public static FblVersion DekodiereFblVersion(string val)
		{
			// Accepted forms are Fachbedeutungen 1.6, Fachbedeutungen with a GBD word then 1.6, or
			// 1.6 alone. In a two-word form, a first word other than Fachbedeutungen becomes GBD.
			// Words are split on single spaces, and any other word count returns null.
			string[] valparts = val.Split(' ');
			// Fachbedeutungen [GBD] x.y
			string GBD = "";
			string strVersion;
			switch (valparts.Length)
			{
				case 3:
					GBD = valparts[1];
					strVersion = valparts[2];
					if (!valparts[0].ToLower().Equals("fachbedeutungen")) return null;
					break;
				case 2:
					strVersion = valparts[1];
					if (!valparts[0].ToLower().Equals("fachbedeutungen"))
					{
						GBD = valparts[0];
					}
					break;
				case 1:
					strVersion = valparts[0];
					break;
				default:
					return null;
			}

			// The version must be exactly two dot-separated integers; for example, 1.6 gives major
			// 1 and minor 6. An invalid FblVersion yields null.
			string[] parts = strVersion.Split('.');
			if (parts.Length == 2)
			{
				try
				{
					int major = int.Parse(parts[0]);
					int minor = int.Parse(parts[1]);
					FblVersion fbv = FblVersion.Erzeuge(major, minor, GBD);
					if (fbv.IstGueltig())
					{
						return fbv;
					}
				}
				catch (Exception mye)
				{
					string ges = mye.Message;
				}
			}
			return null;
		}

		private static string SqlText(string value)
		{
			// Doubles single quotes for use inside an SQL string literal, so a'b becomes a''b;
			// null becomes the empty string.
			return value == null ? "" : value.Replace("'", "''");
		}

		private void Setze(string key, string val)
		{
			// Only reserved keys are accepted here. A value may be null or blank only for
			// profilname, and a null profilname removes the entry, so Schreibe writes no row for
			// it.
			if (key == null || key.Trim().Length == 0)
				throw new Exception("Leerer Metadaten-Schlüssel ist nicht zugelassen");
			if ((val == null || val.Trim().Length == 0) &&
				!"profilname".Equals(key))
				throw new Exception("Leerer Metadaten-Wert zu Schlüssel " + key + " ist nicht zugelassen");

			if (!"version".Equals(key) &&
				!"kodierung".Equals(key) &&
				!"dimension".Equals(key) &&
				!"altesformat".Equals(key) &&
				!"mitguid".Equals(key) &&
				!"profilname".Equals(key) &&
				!"fblversion".Equals(key))
				throw new Exception("Metadaten-Schlüssel " + key + " ist kein reservierter Eintrag");
			if (mapMetaReserved == null) mapMetaReserved = new SortedList<string, string>();
			if (val != null)
				mapMetaReserved[key] = val;
			else
				if (mapMetaReserved.ContainsKey(key)) mapMetaReserved.Remove(key);
		}
		public void FügeHinzu(string key, string val)
		{
			if (key == null || key.Trim().Length == 0)
				throw new Exception("Leerer Metadaten-Schlüssel ist nicht zugelassen");
			if ((val == null || val.Trim().Length == 0) &&
				!"profilname".Equals(key))
				throw new Exception("Leerer Metadaten-Wert zu Schlüssel " + key + " ist nicht zugelassen");

			// Prüfung, daß kein RESERVIERTER Schlüssel gewählt wird!
			// Die RESERVIERTEN verarbeiten sich nur in der MAP RESERVED, umgekehrt nicht
			if ("version".Equals(key) ||
				"kodierung".Equals(key) ||
				"dimension".Equals(key) ||
				"altesformat".Equals(key) ||
				"mitguid".Equals(key) ||
				"profilname".Equals(key) ||
				"fblversion".Equals(key)
				)
			{
				throw new Exception("Metadaten-Schlüssel " + key + " ist reserviert");
			}
			// Values for one key keep their insertion order, and the keys are sorted by the
			// SortedList. Together these fix the order of the INSERT statements in Schreibe.
			if (mapMeta == null) mapMeta = new SortedList<string, List<string>>();
			if (!mapMeta.ContainsKey(key))
			{
				List<string> lstValues = new List<string>();
				lstValues.Add(val != null ? val : "");
				mapMeta.Add(key, lstValues);
			}
			else
				if (!mapMeta[key].Contains(val))
			{
				mapMeta[key].Add(val != null ? val : "");
			}
			else
				throw new Exception("Metadaten-Schlüssel " + key + ", Wert " + val + " wird mehrfach benutzt");
		}

		public bool Schreibe(string enc, bool fbl)
		{
			// The public form reconnects first, which reads the stored metadata when lookup is
			// set, before the table is rewritten.
			return Schreibe(true, enc, fbl);
		}

		private bool Schreibe(bool bConnect, string enc, bool fbl)
		{
			string encoding = enc;
			if (bConnect) Verbinde(connection, ref encoding);
			if (connection == null) return false;
			string tab = GibTabelle(DBVerbindung.Metadaten);
			// The whole table is replaced in one batch: a DELETE followed by one INSERT per value.
			// The reserved keys are refreshed from the current fields before the batch is built,
			// so the fields win over rows read earlier.
			string query = "DELETE FROM " + tab + ";\n";
			Setze("version", OkstraVersionText);
			Setze("kodierung", Kodierung);
			Setze("dimension", dimension.ToString());
			Setze("altesformat", AltesFormat ? "ja" : "nein");
			Setze("profilname", profilname);
			// With fbl false an existing fblversion entry is dropped, so the rewritten table has
			// no such row.
			if (fbl)
			{
				Setze("fblversion", Fachbedeutungslistenversion);
			}
			else if (mapMetaReserved.ContainsKey("fblversion"))
			{
				// lösche eine bestehende Fachbedeutungsversion zur Richtigstellung der Metadaten in neueren Versionen
				mapMetaReserved.Remove("fblversion");
			}
			IEnumerator<KeyValuePair<string, string>> iterRes = mapMetaReserved.GetEnumerator();
			while (iterRes.MoveNext())
			{
				if (iterRes.Current.Value != null)
					query += "INSERT INTO " + tab + " (KEY, VALUE) VALUES ('" + SqlText(iterRes.Current.Key) + "','" + SqlText(iterRes.Current.Value) + "');\n";
			}
			// User metadata follow the reserved entries, one row for each value of each key.
			if (mapMeta != null)
			{
				IEnumerator<KeyValuePair<string, List<string>>> iter = mapMeta.GetEnumerator();
				while (iter.MoveNext())
				{
					IEnumerator<string> iterVal = iter.Current.Value.GetEnumerator();
					while (iterVal.MoveNext())
					{
						if (iter.Current.Value != null)
							query += "INSERT INTO " + tab + " (KEY, VALUE) VALUES ('" + SqlText(iter.Current.Key) + "','" + SqlText(iterVal.Current) + "');";
					}
				}
			}

			// A negative result from PGDatenÄndern counts as failure and throws.
			int result = connection.PGDatenÄndern(query);
			if (result < 0) throw new Exception("Fehler beim Befüllen der Metadaten-Tabelle");
			return true;
		}

		public void Löse(string enc)
		{
			// The fblversion row is written only when a version was set explicitly, because the
			// property getter would otherwise supply its default text. Afterwards the state read
			// from the table is reset for the next Verbinde. withGuid, kodierung, profilname, the
			// schema and the metadata maps keep their values.
			Schreibe(enc, fblVersion != null);
			Verbindung = null;
			OkstraVersion = null;
			dimension = 3;
			legacyFormat = false;
			lookup = true;
			create = true;
			tabellen = null;
			this.fblVersion = null;
		}

		private bool ErzeugeSchemaDefinition(DBVerbindung verb, string ENCODING)
		{
			string schema = DbSchema;
			// An empty name or public needs no creation. Existing names are compared both as
			// stored with quotes and without, because dbschema may carry quotes while
			// information_schema lists the bare name.
			if (schema.Length == 0 || schema.Equals("public")) return true;
			LiesSchemanamen(ENCODING);
			if (schemata.Contains(schema) || schemata.Contains(schema.Replace("\"", ""))) return true;

			// Schema erzeugen
			string define = string.Format("CREATE SCHEMA {1} AUTHORIZATION {2};{0}",
				"\n", schema, verb.Benutzername);
			int result = verb.PGDatenÄndern(define);
			if (result < 0)
			{
				OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Erzeugung des Datenbankschemas " + schema,
					"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
				return false;
			}
			schemata.Add(schema);
			return true;
		}

		private string ErzeugeMetadatenDefinition(string ENCODING)
		{
			// client_encoding is set in the same batch, so the table is created under the chosen
			// encoding. Both columns are text NOT NULL, and several rows may share a key.
			string tab = GibTabelle(DBVerbindung.Metadaten);
			return string.Format("SET client_encoding = '{0}';{1}CREATE TABLE {2} ({1}" +
				"    KEY text NOT NULL ,{1}" +
				"    VALUE text NOT NULL {1});",
				ENCODING, "\n", tab);
		}

		public List<string> GibBenutzerEinstellung(string name)
		{
			// A missing name yields a new empty list. An existing name returns the stored list
			// itself, so changes made by the caller affect the settings.
			if (mapMetaUser == null || !mapMetaUser.ContainsKey(name)) return new List<string>(); else return mapMetaUser[name];
		}

		public bool LiesSteuerdatei(string fileName)
		{
			bool result = true;
			// Each line has the form key = value, and # starts a comment. Keys are trimmed and
			// lower-cased, values trimmed. A faulty line is reported with its number and skipped,
			// and the method returns false if any line failed. Earlier settings are discarded
			// first. Example: schema = Strassen # test gives key schema and value Strassen.
			FileInfo info = new FileInfo(fileName);
			if (!info.Exists)
			{
				Umgebung.Melde(-1, "Steuerdatei " + fileName + " kann nicht gefunden werden.", eMeldTyp.Fehler, eProtokollTyp.MAX);
				return false;
			}
			StreamReader sr = new StreamReader(info.FullName, Encoding.Default);
			string sParms;
			if (mapMetaUser == null)
				mapMetaUser = new SortedList<string, List<string>>();
			else
				mapMetaUser.Clear();
			int i = 0;
			while ((sParms = sr.ReadLine()) != null)
			{
				i++;
				int indComment = sParms.IndexOf("#");
				if (indComment == 0) continue;
				if (indComment > 0)
					sParms = sParms.Substring(0, indComment).Trim();
				else
					sParms = sParms.Trim();
				if (sParms.Length == 0) continue;
				indComment = sParms.IndexOf("=");
				// Index 0 means the line starts with = and is reported like a missing sign, so the
				// empty-key check below only catches a key made of blanks.
				if (indComment <= 0)
				{
					Umgebung.Melde(-1, "Steuerdatei " + fileName + ", Zeile " + i.ToString() + " enthält kein Gleichheitszeichen.", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
					continue;
				}
				string steu = sParms.Substring(0, indComment).Trim().ToLower();
				string wert = sParms.Substring(indComment + 1).Trim();
				if (steu.Length == 0)
				{
					Umgebung.Melde(-1, "Steuerdatei " + fileName + ", Zeile " + i.ToString() + " enthält leeren Schlüssel.", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
					continue;
				}
				if (wert.Length == 0)
				{
					Umgebung.Melde(-1, "Steuerdatei " + fileName + ", Zeile " + i.ToString() + " enthält leeren Wert.", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
					continue;
				}
				string val = "";
				bool isScript = false;
				// schema also sets DbSchema at once, which may throw on an invalid name. The entry
				// is still stored like any other key.
				if (steu == "schema")
				{
					DbSchema = wert;
				}
				else if (steu == "sqlscript" || steu == "initscript")
				{
					// For sqlscript and initscript the value is a file path, and the content of
					// the file is stored instead of the path.
					FileInfo file = new FileInfo(wert);
					if (!file.Exists)
					{
						Umgebung.Melde(-1, "Steuerdatei " + fileName + ", Zeile " + i.ToString() + " Skript " + wert + " kann nicht gefunden werden.", eMeldTyp.Fehler, eProtokollTyp.MAX);
						result = false;
						continue;
					}
					StreamReader script = new StreamReader(file.FullName, Encoding.Default);
					try
					{
						val = script.ReadToEnd();
						isScript = true;
						Umgebung.Melde(-1, "Skript gelesen " + wert, eMeldTyp.Meldung, eProtokollTyp.MAX);
					}
					catch (Exception mye)
					{
						Umgebung.Melde(-1, "Steuerdatei " + fileName + ", Zeile " + i.ToString() + " Fehler beim Lesen des Skripts. " + mye.Message, eMeldTyp.Fehler, eProtokollTyp.MAX);
						result = false;
						continue;
					}
				}
				// A value already stored for the key is reported as repeated instead of being
				// added.
				if (!mapMetaUser.ContainsKey(steu))
				{
					List<string> lstValues = new List<string>();
					lstValues.Add(isScript ? val : wert);
					mapMetaUser.Add(steu, lstValues);
				}
				else if (!mapMetaUser[steu].Contains(wert))
				{
					mapMetaUser[steu].Add(isScript ? val : wert);
				}
				else
				{
					Umgebung.Melde(-1, "Steuerdatei " + fileName + ", Zeile " + i.ToString() + " Schlüssel " + steu + ", Wert " + wert + " wird mehrfach benutzt", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
				}
			}

			return result;
		}

		public bool LiesSteuerparameter(string parms)
		{
			// Applies the LiesSteuerdatei rules to the lines of a string. Blank input returns
			// false without touching earlier settings. Carriage returns left by splitting on line
			// feeds are removed by Trim.
			if (parms == null || parms.Trim().Length == 0) return false;
			string[] saParms = parms.Split("\n".ToCharArray());
			if (saParms.Length == 0) return false;
			bool result = true;
			if (mapMetaUser == null)
				mapMetaUser = new SortedList<string, List<string>>();
			else
				mapMetaUser.Clear();
			int nr = 0;
			foreach (string steuParm in saParms)
			{
				string sParms = steuParm;
				nr++;
				// The numbers in messages count every line, including comment and blank ones.
				int indComment = sParms.IndexOf("#");
				if (indComment == 0)
				{
					continue;
				}
				if (indComment > 0)
					sParms = sParms.Substring(0, indComment).Trim();
				else
					sParms = sParms.Trim();
				if (sParms.Length == 0)
				{
					continue;
				}
				indComment = sParms.IndexOf("=");
				if (indComment <= 0)
				{
					Umgebung.Melde(-1, "Steuerparameter Nummer " + nr.ToString() + " \"" + steuParm + "\" enthält kein Gleichheitszeichen.", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
					continue;
				}
				string steu = sParms.Substring(0, indComment).Trim().ToLower();
				string wert = sParms.Substring(indComment + 1).Trim();
				if (steu.Length == 0)
				{
					Umgebung.Melde(-1, "Steuerparameter Nummer " + nr.ToString() + " \"" + steuParm + "\" enthält leeren Schlüssel.", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
					continue;
				}
				if (wert.Length == 0)
				{
					Umgebung.Melde(-1, "Steuerparameter Nummer " + nr.ToString() + " \"" + steuParm + "\" enthält leeren Wert.", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
					continue;
				}
				string val = "";
				bool isScript = false;
				if (steu == "schema")
				{
					DbSchema = wert;
				}
				else if (steu == "sqlscript" || steu == "initscript")
				{
					FileInfo file = new FileInfo(wert);
					if (!file.Exists)
					{
						Umgebung.Melde(-1, "Steuerparameter Nummer " + nr.ToString() + " \"" + steuParm + "\" Skript kann nicht gefunden werden.", eMeldTyp.Fehler, eProtokollTyp.MAX);
						result = false;
						continue;
					}
					StreamReader script = new StreamReader(file.FullName, Encoding.Default);
					try
					{
						val = script.ReadToEnd();
						isScript = true;
						Umgebung.Melde(-1, "Skript gelesen " + wert, eMeldTyp.Meldung, eProtokollTyp.MAX);
					}
					catch (Exception mye)
					{
						Umgebung.Melde(-1, "Steuerparameter Nummer " + nr.ToString() + " \"" + steuParm + "\" Fehler beim Lesen des Skripts. " + mye.Message, eMeldTyp.Fehler, eProtokollTyp.MAX);
						result = false;
						continue;
					}
				}
				if (!mapMetaUser.ContainsKey(steu))
				{
					List<string> lstValues = new List<string>();
					lstValues.Add(isScript ? val : wert);
					mapMetaUser.Add(steu, lstValues);
				}
				else if (!mapMetaUser[steu].Contains(wert))
				{
					mapMetaUser[steu].Add(isScript ? val : wert);
				}
				else
				{
					Umgebung.Melde(-1, "Steuerparameter Nummer " + nr.ToString() + " Schlüssel " + steu + ", Wert " + wert + " wird mehrfach benutzt", eMeldTyp.Fehler, eProtokollTyp.MAX);
					result = false;
				}
			}
			return result;
		}

		public string GibTabelle(string tab)
		{
			// Without a schema the escaped table name is used alone. Otherwise schema and table
			// are escaped separately and joined with a dot.
			if (dbschema == null || dbschema.Length == 0)
				return Okstra2Db.EscapeName(tab, true);
			else
				return Okstra2Db.EscapeName(dbschema, true) + "." + Okstra2Db.EscapeName(tab, true);
		}

		#endregion

	}
}
