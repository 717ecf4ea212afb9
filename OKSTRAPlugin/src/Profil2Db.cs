using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using OKSTRAWerkzeug;
using Oklabi_NET;



namespace OKSTRAPlugin
{	
	/// <summary>
	/// PlugIn für den Konvertierer zum Erzeugen von Tabellenlayouts einer PostgreSQL-Datenbank, so dass später ordentliche
	/// Dateikonvertierung möglich ist
	/// </summary>
	public class Profil2Db : IPlugin
	{
		#region Private Felder

		private bool anzeige = false;
		private bool sichtbarkeit = true;
		private object[] parameter = null;
		private object[] ergebnis = null;
		
		private DBMetadaten metadata = null;
		private bool VERBOSE = false;
		private bool RESET = true;
		private String ENCODING = "UTF8";
		private bool CANCELLED = false;
		private int SRS = 25832;

		private SortedList objektartListe = null;

	#endregion Private Felder



	#region Konstruktoren

		/// <summary>
		/// erzeugt ein Konvertierungsverfahren für Datenbestände
		/// </summary>	
		public Profil2Db() : base()
		{
			Sichtbarkeit = true;
			Anzeige = false;
		}

	#endregion Konstruktoren




	#region Methoden

	/// <summary>
	/// Führt Aktivitäten des Plugins durch
	/// </summary>
	public ArrayList FuehreAus(Datenbestand bs, String[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
		{
			ArrayList erg = null;

		Datenbestand d = bs;
			// Wurde ein Datenbestand in den Parametern übergeben (1. Parameter soll Datenbestand sein?)
			if (Parameter != null)
				if (Parameter.Length > 1)
					if (Parameter[1] != null)
						if (Parameter[1].GetType() == typeof(Datenbestand))
							d = (Datenbestand)Parameter[1];
						
			// Parameter[1] takes precedence over bs. Parameter[2] is used only when neither gave a
			// Datenbestand. GetType() requires the exact type, so subclasses are ignored.
			if (d == null)
				if (Parameter != null)
					if (Parameter.Length > 2)
						if (Parameter[2] != null)
							if (Parameter[2].GetType() == typeof(Datenbestand))
								d = (Datenbestand)Parameter[2];
						
		Profil p = null;
			if (Parameter != null)
				if (Parameter.Length > 3)
					if (Parameter[3] != null)
						if (Parameter[3].GetType() == typeof(Profil))
							p = (Profil)Parameter[3];
							// This check stands outside the nested ifs above, so it always runs. A
							// missing Parameter array, too few entries or a value of another type
							// all end here with the same message.
							if (p == null)
							{
								OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Kein Profil gewählt. Der Vorgang wird abgebrochen.",
									"Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
								return erg;
							}
		
		OKSTRAWerkzeug.OKSTRAWerkzeug ows = null;
			if (Parameter != null)
				if (Parameter.Length > 4)
					if (Parameter[4] != null)
						if (Parameter[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
							ows = (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
							
		

		DBVerbindung verb = null;

		// Both "Tabellen für Profil erstellen" entries of Untergruppen set reset. "vorhandene
		// Tabellen gegen Profil prüfen" selects check mode.
		bool reset = parms != null && parms.Length > 0 && parms[0].StartsWith("Tabellen für Profil erstellen");
		// Only the second Untergruppen entry restricts the tables to the properties the profile
		// uses.
		bool nurProfilElemente = reset ? parms[0].Contains("(nur Profil-Eigenschaften)") : false;

		try
		{
			Umgebung.Melde(-1, "Bereite Verbindung vor...", eMeldTyp.Information, eProtokollTyp.Keine);
		
			verb = DBVerbindung.GibPGVerbindung;
			verb.Verbose = VERBOSE;

			if (!verb.PGÖffne(true))
			{
				if (verb.DialogAbgebrochen)
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Abbruch bei Verbindung mit der Datenbank.",
						"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
				}
				else
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Verbindung mit der Datenbank.",
						"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
				}
				return erg;	// Den Vorgang abbrechen
			}

			if (progress != null)
				progress.Melde(0, eFortTyp.Initialisiere);
			
			// Datenbankmetadaten untersuchen...
			metadata = new DBMetadaten();
			// ENCODING is passed by ref and may be replaced with the value found in the database.
			bool hatTabellen = metadata.Verbinde(verb, ref ENCODING);
			
			// Lies verfügbare OKSTRA-Versionen
			ArrayList versionen = metadata.gibVersionen(verb, verb.Zwischentabelle, ENCODING);
			Oklabi_NET.Version version = p.GibVersion();
			String versionText = version.GibText();

			bool tabellenNeu = metadata.HatZwischentabelle || metadata.HatZwischentabellensicht;
			bool namenNeu = metadata.HatNamentabelle;

			Umgebung.Melde(-1, "Vorbereitungen, bitte warten...", eMeldTyp.Information, eProtokollTyp.Keine);

			// In the old format, if a stored version equals the profile's version, the existing
			// relation table is dropped and rebuilt below.
			if (metadata.AltesFormat)
			{
				if (versionen.Count > 0)
				{
					foreach(Oklabi_NET.Version v in versionen)
					{
						if (v.GibText() == versionText)
						{
							tabellenNeu = true;	// Vorhandene Tabelle ist veraltet, sie wird daher neu gebildet
						}
						// Each version read from the database is released here; this list is
						// replaced next.
						v.Vernichte();
					}
				}
			}
																		 				 				
			// Wähle die Optionen aus
			// Erzeuge ein neues Auswahlformular und übergebe die OKSTRA- Versionen
			
			versionen = new ArrayList();
			// Only the profile's own version is offered in the dialog.
			versionen.Add(p.GibVersion());

		DBAuswahl ausw = new DBAuswahl(verb.Beschreibung, reset, ows);
			ausw.ExpressGeometrie = false;
			
			// Stelle die verfügbaren Versionen zur Auswahl
			ausw.SetzeVersionen(versionen);
			ausw.Dimension = metadata.Dimension;

			// Stelle die verfügbaren Kodierungen zur Auswahl
			ausw.Befülle(metadata);

			ausw.ShowDialog();
			ausw.SetzeVersionen(null);	// Auswahlliste leeren			

			if (ausw.IstAbgebrochen)
			{
				OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Tabellenerzeugung wird auf Wunsch des Benutzers abgebrochen.",
					"Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
				return erg;	// Alles für den Abbruch vorbereitet und Formular geschlossen
			}

			// Protokoll anlegen
		String protokollDatei;
		FileInfo protokollInfo;
			metadata.Dimension = ausw.Dimension;
			SRS = (int)ausw.GewähltesSRS;
			ENCODING = ausw.GewählteKodierung;

			RESET = reset || ausw.Überschreiben;
			CANCELLED = false;
			if (ausw.Protokollieren)
			{
				protokollDatei = ausw.Protokolldatei;
				protokollInfo = new FileInfo(protokollDatei);
				if (protokollInfo.Exists)
				{
					if (OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(
						"Die Protokolldatei existiert bereits. Wollen Sie die vorhandene Datei überschreiben?",
						"Protokoll überschreiben?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
						return erg;	// Verzichte auf das Protokoll
				}
				// false overwrites the file. Encoding.Default is the system's ANSI code page.
				verb.Protokoll = new StreamWriter(protokollDatei, false, Encoding.Default);
			}

			int ret = 0;
			// Only the creation drops the relation table; the check reads it below.
			if (tabellenNeu && reset)
			{
				// Clear the flag before dropping so that the following block recreates the
				// relation table in the same run.
				tabellenNeu = false;
				int t = verb.Timeout;
				// For example, a timeout of 30 becomes 150 for the drop. The finally block
				// restores the old value even when the drop fails or returns early.
				verb.Timeout *= 5;	// Grundzeit verfünffachen
				try
				{
				String cmd = Okstra2Db.LöscheZwischentabellendefinition(metadata, version, ENCODING);
					ret = verb.PGDatenÄndern(cmd);
					if (ret < 0)
					{
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Löschen der Tabelle für die Relationen. Es werden keine Daten übertragen",
							"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
						return erg;	// Die Arbeit abbrechen
					}
				}
				finally
				{
					verb.Timeout = t;
				}
			}

			// In create mode this is always true here, because a set tabellenNeu is cleared before
			// the drop. So after a drop the relation table is rebuilt.
			if (!tabellenNeu)
			{
				if (reset)
				{
				String indexDef = "", indexDrop = "";
					// Lösche alle Tabellendefinitionen der Objektarten und lege die Zwischentabelle an
				String anl = Okstra2Db.ErzeugeZwischentabellendefinition(metadata, version, ENCODING, ref indexDef, ref indexDrop);	// Name der Zwischentabelle wird immer erzeugt
					anl += "\n" + indexDef;

				String anl2 = Okstra2Db.ErzeugeRelationstripel(metadata, version, ENCODING);
				
					// An empty relation triple script is not appended, so no empty statement is
					// sent.
					if (anl2.Length > 0)
						anl += "\n" + anl2;
					
					ret = verb.PGDatenÄndern(anl);
					if (ret < 0)
					{
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Anlegen der Zwischentabelle für die Relationen.",
							"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
						return erg;	// Die Arbeit abbrechen
					}
				}
			}

			if (!namenNeu)
			{
				// Namenstabelle anlegen
				String anl = Okstra2Db.ErzeugeNamentabelle(metadata, version, ENCODING);
				ret = verb.PGDatenÄndern(anl);
				if (ret < 0)
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Anlegen der Namentabelle.",
						"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
					return erg;	// Die Arbeit abbrechen
				}
			}


			// Frage den OKSTRA-Konvertierer nach den verfügbaren Tabellen
			Umgebung.Melde(-1, "Suche vorhandene Objektarten...", eMeldTyp.Information, eProtokollTyp.Keine);

			if (ows != null)
				OKSTRAWerkzeug.NavigatorForm.ZeigeWarteCursor(ows, true);

			// Fall back to the profile's version when the database gave none. The table creation
			// below uses it.
			if (metadata.OkstraVersion == null)
				metadata.OkstraVersion = version;

		String profilname = p.GibName();
			// Standard profiles have no file, so their version text is appended to tell them
			// apart.
			if (p.IstStandardprofil())
				profilname = profilname + " " + p.GibVersion().GibText(true);	
			metadata.Profilname = profilname;

			if (!metadata.HatNamentabelle)
			{
				ret = verb.PGDatenÄndern(Okstra2Db.ErzeugeNamentabelle(metadata, metadata.OkstraVersion, ENCODING));
				if (ret < 0)
				{
					Umgebung.Melde(-1, "Fehler beim Anlegen der Namentabelle. Es werden keine Tabellen angelegt",
						eMeldTyp.Information, eProtokollTyp.Nutzer);
					return erg;	// Die Arbeit abbrechen
				}
			}

			if (!metadata.HatFachbedeutungentabelle)
			{
				ret = verb.PGDatenÄndern(Okstra2Db.ErzeugeFachbedeutungenTabelle(metadata, metadata.OkstraVersion, ENCODING));
				if (ret < 0)
				{
					Umgebung.Melde(-1, "Fehler beim Anlegen der Fachbedeutungentabelle. Es werden keine Tabellen angelegt",
						eMeldTyp.Information, eProtokollTyp.Nutzer);
					return erg;	// Die Arbeit abbrechen
				}
			}
			// The old format reads the object types from the relation table; the new format takes
			// them from the metadata.
			objektartListe = metadata.AltesFormat ? metadata.gibObjektarten(verb, version, verb.Zwischentabelle, true, ENCODING)
				: metadata.GibObjektarten(ENCODING, false);

			Umgebung.Melde(-1, "Suche Objektarten im Profil...", eMeldTyp.Information, eProtokollTyp.Keine);
			// In create mode the profile's object types are counted, in check mode the object
			// types in the database. With 40 the step is 2.5, so the bar reaches 100 at the end.
			// With 0 the divisor becomes 1, which avoids a division by zero.
			int anz = reset ? p.GibAnzahlObjektarten() : objektartListe.Count;
			double incr = 100.0 / (anz > 0 ? anz : 1);
			double prog = 0;
			if (progress != null)
				progress.Melde(0, eFortTyp.Initialisiere);
			if (reset)
			{
				// The name and Fachbedeutungen tables above already exist at this point. Answering
				// No leaves them in place and only skips deleting the data and creating the
				// tables.
				if (OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Alle Daten im Datenbankschema werden gelöscht. Wollen Sie die vorhandenen Daten löschen?",
					"Daten löschen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
					return erg;	// Verzichte auf das löschen

				Umgebung.Melde(-1, "Datenbank aufräumen...", eMeldTyp.Information, eProtokollTyp.Keine);
				// Bereinige die Daten in den Objektarttabellen
				if (!Okstra2Db.BereinigeTabellen(ref verb, metadata, version, objektartListe, progress, ENCODING))
					return erg;	// Fehler bei der Zuweisung der Datenbank

				// Daten neu schreiben
				metadata.Schreibe(ENCODING, true);

				// Zwischentabelle neu beginnen
				String dateiname = "<ohne>";
				// Standard profiles keep "<ohne>". Profile files show only their file name when
				// the file exists, and the full path otherwise.
				if (!p.IstStandardprofil())
				{
					// Dateiname nur bilden, wenn das Profil aus einer Datei stammt
					dateiname = p.GibDateiname();
					// FileInfo throws on malformed paths. In that case "<Datei fehlt>" is reported
					// instead of stopping the run.
					try
					{
					FileInfo fi = new FileInfo(dateiname);
						if (fi.Exists)
						{
							// Name ohne Pfad ausgeben
							dateiname = fi.Name;
						}
					}
					catch (System.Exception)
					{
					String meldung;
						meldung = "<Datei fehlt>";
						dateiname = meldung;
					}
				}
				

				Umgebung.Melde(-1, "Beginne Erzeugung der Datenbanktabellen für Profil \"" + profilname + "\" (Datei "+ dateiname + ")",
					eMeldTyp.Information, eProtokollTyp.Nutzer);

				Okstra2Db ot = new Okstra2Db(metadata, new SortedList(), p, nurProfilElemente, true, ENCODING, SRS);
				ot.ExpressGeometrie = ausw.ExpressGeometrie;

				Oklabi_NET.Enumerator eoa = p.GibObjektarten();
				String meld = "Erzeuge Tabellen... ";
				Umgebung.Melde(-1, meld, eMeldTyp.Information, eProtokollTyp.Keine);
				while (eoa.MoveNext())
				{
					prog += incr;
					if (progress != null)
						progress.Melde((int)prog, eFortTyp.Verarbeitung);

					if (cancel != null)
					{
						// This is an assignment, not a comparison. CANCELLED keeps the signal so
						// the message after the loop can report the abort. Progress has already
						// advanced for this step.
						if (CANCELLED = cancel.Empfange())
						{
							// Der Abbruch ist hier eingetroffen
							break;
						}
					}


					Objektart o = (Objektart)eoa.Current;
					// Conceptual, enumeration and non-instantiable types never get tables.
					if (o.IstKonzeptionell() || o.IstAufzaehlung() || !o.IstInstanzierbar())
						continue;	// Nicht in Listen aufführen

					// Geometry schema types and direct_position get tables only when
					// ExpressGeometrie is chosen.
					if ((o.GibSchemaname().IndexOf("Geometrieschema") >= 0 || o.GibName() == "direct_position")
						&& !ausw.ExpressGeometrie)
						continue;	// Nicht in Listen aufführen

					// The first failing table stops the run. Tables already created stay in place.
					if (!Okstra2Db.PrüfeObjektartTabelle(ot, verb, o))
					{
						OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Anlegen der Tabelle für die Objektart " + o.GibName(),
							"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
						return erg;	// Die Arbeit abbrechen
					}
				}

				if (CANCELLED)
				{
					meld = "Das Anlegen der Datenbanktabellen wurde abgebrochen.";
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(meld, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
					Umgebung.Melde(-1, meld, eMeldTyp.Hinweis, eProtokollTyp.Nutzer);
				}

				Umgebung.Melde(-1, "Beende Erzeugung der Datenbanktabellen für Profil \"" + profilname + "\" (Datei "+ dateiname + ")",
					eMeldTyp.Information, eProtokollTyp.Nutzer);

			}
			else
			{
				String meldung;
			String sep = "   ";
				// Keyed by object type name, so a type is reported once across the table list and
				// both relation columns.
				Hashtable verboten = new Hashtable();

				Umgebung.Melde(-1, "Prüfe Objektarten in der Datenbank gegen das Profil",
					eMeldTyp.Information, eProtokollTyp.Nutzer);
				IDictionaryEnumerator eoa = objektartListe.GetEnumerator();
				while (eoa.MoveNext())
				{
					prog += incr;
					if (progress != null)
						progress.Melde((int)prog, eFortTyp.Verarbeitung);

					if (cancel != null)
					{
						if (CANCELLED = cancel.Empfange())
						{
							// Der Abbruch ist hier eingetroffen
							break;
						}
					}

					// Prüfe die Objektart
					Objektart o = (Objektart)eoa.Value;
					if (o != null)
					{
						if (!p.IstZugelassen(o))
						{
							if (!verboten.ContainsKey((String)eoa.Key))
							{
								verboten.Add((String)eoa.Key, null);
								// Profil lässt Objektart nicht zu
								Umgebung.Melde(-1, sep + "Objektart " + (String)eoa.Key
									+ " ist nicht zugelassen",
									eMeldTyp.Information, eProtokollTyp.Nutzer);
							}
						}
					}
				}
				
				// The relation table is scanned only when the table list finished without
				// cancellation.
				if (CANCELLED)
				{
					meldung = "Die Überprüfung der Datenbanktabellen wurde abgebrochen.";
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(meldung, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
					Umgebung.Melde(-1, meldung, eMeldTyp.Hinweis, eProtokollTyp.Nutzer);
				}
				else
				{
					// Untersuche zusätzlich die Objektarten in der Tabelle der Relationen!
					// Insgesamt keine gute Stelle hier, da der Rückgabeparameter nicht von der Programmiererlaune abhängt, sondern von
					// der Verarbeitung (SOURCE + TARGET)
				String relTab = metadata.GibTabelle(verb.Zwischentabelle + Okstra2Db.GibTabellensuffix(metadata, version));
					LiesVerboteneRelationen(verb, p, relTab, "SOURCE", sep, ref verboten);
					LiesVerboteneRelationen(verb, p, relTab, "TARGET", sep, ref verboten);
				}

				// This warning also appears after a cancellation if violations were found before
				// it.
				if (verboten.Count > 0)
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Es wurden Objektarten entdeckt, die im Profil nicht erlaubt sind. Bitte untersuchen Sie das Protokoll.", "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
				}
			}
		}
		catch (System.Exception ex)
		{
		// Ausnahme carries its own message text. Other exceptions show Message.
		string meldung = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;

			OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Zugriff auf die Datenbank. Die Meldung lautet:\n"
				+ meldung,
				"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
		}
		finally
		{
			// This runs on every early return. The log is detached before the connection is
			// closed, and the progress display is reset.
			if (ows != null)
				OKSTRAWerkzeug.NavigatorForm.ZeigeWarteCursor(ows, false);

			if (verb != null)
			{
				verb.Protokoll = null;
				verb.SchließePG();
			}
			verb = null;
			if (progress != null)
				progress.Melde(0, eFortTyp.Fertig);
			Umgebung.Melde(-1, "", eMeldTyp.Information, eProtokollTyp.Keine);
		}
		// erg is never assigned, so callers always get null.
		return erg;
	}

		#endregion Methoden



		#region Eigenschaften

		/// <summary>
		/// gibt die Kategorie als Zeichenkette wieder, wie sie für Fabrikationsverfahren und Konvertierungsklassen rückgemeldet wird
		/// </summary>
		public string Kategorie
		{
		get {return "Datenbank";}
		}

		/// <summary>
		/// gibt die Bezeichnung als Zeichenkette wieder, wie sie für Fabrikationsverfahren und Konvertierungsklassen rückgemeldet wird
		/// </summary>
		public string Beschreibung
		{
		get {return "Profil";}
		}

		/// <summary>
		/// gibt die Gruppe als Zeichenkette wieder, wie sie für Fabrikationsverfahren und Konvertierungsklassen rückgemeldet wird
		/// </summary>
		public string Gruppe
		{
		get {return "Datenbank";}
		}

		/// <summary>
		/// gibt die Untergruppenbezeichnungen als Zeichenketten in einem Feld wieder
		/// </summary>
		public String[] Untergruppen
		{
		get { return new String[]{"Tabellen für Profil erstellen (alle Eigenschaften)", "Tabellen für Profil erstellen (nur Profil-Eigenschaften)", "vorhandene Tabellen gegen Profil prüfen"}; }
		}
		
		/// <summary>
		/// gibt an, ob das Konvertierungsverfahren mehr als einen Datenbestand gleichzeitig bearbeiten kann,
		/// wenn false wird der erste Datenbestand verarbeitet, der an den Navigator übergeben wurde
		/// </summary>
		/// <remarks>
		/// das Verfahren kann die Datenbestände über Parameter[0] erfragen 
		/// </remarks>
		public bool Multibestand
		{
			get {return false;}
		}

		/// <summary>
		/// gibt an, ob der Inhalt im Browser dargestellt (true) wird
		/// </summary>
		public bool Anzeige
		{
		get {return anzeige;}
		set {anzeige = value;}
		}

		/// <summary>
		/// gibt an, ob die Visualisierung angezeigt wird (true)
		/// </summary>
		public bool Sichtbarkeit
		{
		get { return sichtbarkeit; }
		set { sichtbarkeit = value; }
		}

		/// <summary>
		/// Parameter kann für interne Zwecke verwendet werden (wird vom Kernprogramm an FuhreAus übergeben)
		/// </summary>
		public object[] Parameter
		{
			get { return parameter; }
			set { parameter = value; }
		}

		/// <summary>
		/// Ergebnis kann für externe Zwecke verwendet werden (wird vom PlugIn im Aufruf von FuehreAus ausgefüllt)
		/// </summary>
		public object[] Ergebnis
		{
			get { return ergebnis; }
			set { ergebnis = value; }
		}
		#endregion Eigenschaften

	
		#region private Methoden
		/// <summary>
		/// column is concatenated into the SQL. Only "SOURCE" and "TARGET" are passed. Returns
		/// false only when no profile is given.
		/// </summary>
		private bool LiesVerboteneRelationen(DBVerbindung verb, Profil profil, String zwTab, String column, String indent, ref Hashtable verboten)
		{
			if (profil == null)
				return false;

		Oklabi_NET.Version v = profil.GibVersion();

		String cmd = "SELECT DISTINCT " + column + " FROM " + zwTab + ";";

		Npgsql.NpgsqlDataReader dr = verb.PGDatenLesen(cmd, null);

			if (dr.HasRows)
				while (dr.Read())	// Nur sinnvoll, wenn Tabellen existieren
				{
					// Names that cannot be resolved to an object type are skipped so the rest of
					// the scan continues.
					try
					{
					Objektart objart = Objektart.Gib(dr.GetString(0),	v);

						// Only configured object types are checked against the profile.
						if (objart.IstKonfiguriert())
						{
							if (!profil.IstZugelassen(objart))
							{
							String s = objart.GibName();
								if (!verboten.ContainsKey(s))
								{
									verboten.Add(s, false);
									// Profil lässt Objektart nicht zu
									Umgebung.Melde(-1, indent + "Objektart " + s
										+ " ist nicht zugelassen",
										eMeldTyp.Information, eProtokollTyp.Nutzer);
								}
							}
						}
					} catch (Exception) {}
				}
			// The reader is closed before returning because the caller runs a second query on the
			// same connection right after this one.
			dr.Close();
			return true;		
		}

		#endregion private Methoden
	}
}
