using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Oklabi_NET;
using Xunit;
using Version = Oklabi_NET.Version;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Datenbank-Plugins (Okstra2Db, Db2Okstra, Profil2Db) gegen den PostgreSQL-Server auf localhost.
	/// </summary>
	public class Datenbank
	{
		static readonly string Port = Env("OKSTRA_PG_PORT", "5432"), Db = Env("OKSTRA_PG_DB", "okstra"),
			User = Env("OKSTRA_PG_USER", "okstra"), Pass = Env("OKSTRA_PG_PASSWORD", "okstra");

		static string Steuerung(string schema, string pass = null, string port = null, string threads = "-1")
		{
			return "server=localhost\ndatenbank=" + Db + "\nschema=" + schema + "\nport=" + (port ?? Port) + "\nuser=" + User +
				"\npassword=" + (pass ?? Pass) + "\nthreads=" + threads + "\nencoding=UTF8\ndimension=3\ncoordrefsys=25832\ngenericgeometry=false\nexpress=true\nreducegeometry=false";
		}

		static string Psql(string sql)
		{
			var psi = new ProcessStartInfo("psql", "-h localhost -p " + Port + " -U " + User + " -d " + Db + " -At -c \"" + sql + "\"")
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			psi.EnvironmentVariables["PGPASSWORD"] = Pass;
			using (Process p = Process.Start(psi)) { string aus = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd(); p.WaitForExit(); return aus.Trim(); }
		}

		/// <summary>Sammelt alle Meldungen der Umgebung.</summary>
		sealed class Sammler : Protokollant
		{
			public readonly System.Text.StringBuilder Text = new System.Text.StringBuilder();
			public override void Melde(int p1, string p2, eMeldTyp p3) { lock (Text) Text.AppendLine(p2); }
		}

		static Datenbestand Beispielbestand()
		{
			Version v = Version.Erzeuge(2, 21, 0);
			Datenbestand b = Datenbestand.Erzeuge(v);
			Fachobjekt k = b.FuegeHinzu(Objektart.Gib("Netzknoten", v));
			k.Setze("Kennung", AnyType.Erzeuge("NK1"));
			k.Setze("ID", AnyType.Erzeuge("4711"));
			k.Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.EPSG25832, "POINT (362000.5 5610000.25 101.5)")));
			Fachobjekt n = b.FuegeHinzu(Objektart.Gib("Nullpunkt", v));
			n.Setze("Kennung", AnyType.Erzeuge("A"));
			n.Setze("in_Netzknoten", AnyType.Erzeuge(k));
			b.FuegeHinzu(Objektart.Gib("Verwaltungsbezirk", v)).Setze("Bezeichnung", AnyType.Erzeuge("Kreis Süd"));
			Fachobjekt a = b.FuegeHinzu(Objektart.Gib("Abschnitt", v));
			a.Setze("Kennung", AnyType.Erzeuge("AB1"));
			a.Setze("Laenge", AnyType.Erzeuge(1500));
			a.Setze("Liniengeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Linie, eKoordRefSys.EPSG25832, "LINESTRING (362000 5610000 100, 362100.5 5610050 101)")));
			Fachobjekt sp = b.FuegeHinzu(Objektart.Gib("Strassenpunkt", v));
			sp.Setze("Station", AnyType.Erzeuge(123.25));
			sp.Setze("auf_Abschnitt_oder_Ast", AnyType.Erzeuge(a));
			sp.Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.EPSG25832, "POINT (362010 5610005 100.5)")));
			Fachobjekt p = b.FuegeHinzu(Objektart.Gib("Pruefung", v));
			p.Setze("Art_Pruefung", AnyType.Erzeuge(Objektart.Gib("Art_Pruefung", v).GibEintrag("H")));
			p.Setze("Pruefdatum", AnyType.Erzeuge(Datum.Erzeuge(2024, 5, 6)));
			return b;
		}

		/// <summary>Führt die Aktion mit einem Werkzeug im Batch-Modus aus und liefert die Meldungen.</summary>
		static string Batch(Action<OKSTRAWerkzeug> aktion)
		{
			Sammler s = new Sammler();
			Umgebung.Registriere(s);
			try
			{
				using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
				{
					tool.Meldekanal = t => s.Melde(0, t, eMeldTyp.Hinweis);
					aktion(tool);
				}
			}
			finally { s.Vernichte(); }
			return s.Text.ToString();
		}

		static System.Collections.Generic.List<Fachobjekt> Objekte(Datenbestand b)
		{
			var liste = new System.Collections.Generic.List<Fachobjekt>();
			Enumerator e = b.GibEnumerator();
			while (e.MoveNext()) liste.Add((Fachobjekt)e.Current);
			return liste;
		}

		static void Exportiere(string schema)
		{
			Psql("DROP SCHEMA IF EXISTS " + schema + " CASCADE; CREATE SCHEMA " + schema);
			Batch(tool => { tool.Bestand = Beispielbestand(); tool.BatchDbExport(Steuerung(schema), null, null); });
		}

		[Fact]
		public void ExportSchreibtZeilen()
		{
			Exportiere("t_export");
			Assert.Equal("NK1|4711|MULTIPOINT Z ((362000.5 5610000.25 101.5))|25832",
				Psql("SELECT kennung, id, st_astext(punktgeometrie), st_srid(punktgeometrie) FROM t_export.netzknoten"));
			Assert.Equal("A", Psql("SELECT kennung FROM t_export.nullpunkt"));
			Assert.Equal("hat_Nullpunkt|netzknoten|nullpunkt", Psql("SELECT role, source, target FROM t_export.zwischentab WHERE id = (SELECT oid FROM t_export.netzknoten)"));
			Assert.Equal("OKSTRA-2.021", Psql("SELECT value FROM t_export._metadaten_ WHERE key = 'version'"));
			// Zahlen, Schlüsselwert, Datum
			Assert.Equal("1500|MULTILINESTRING Z ((362000 5610000 100,362100.5 5610050 101))|123.25|H|2024-05-06 00:00:00",
				Psql("SELECT a.laenge, st_astext(a.liniengeometrie), s.station, k.kennung, p.pruefdatum FROM t_export.abschnitt a, t_export.strassenpunkt s, t_export.pruefung p JOIN t_export.art_pruefung k ON k.oid = p.art_pruefung"));
		}

		[Fact]
		public void ExportMitThreadsDerEinstellung()
		{
			Psql("DROP SCHEMA IF EXISTS t_threads CASCADE; CREATE SCHEMA t_threads");
			string meldungen = Batch(tool =>
			{
				tool.Bestand = Beispielbestand();
				tool.Bestand.FuegeHinzu(Objektart.Gib("Verwaltungsbezirk", tool.Bestand.GibVersion())).Setze("Bezeichnung", AnyType.Erzeuge("Kreis Nord"));
				tool.BatchDbExport(Steuerung("t_threads", threads: "0"), null, null);
			});
			Assert.Contains("parallele Übertragung", meldungen);
			Assert.Equal("Kreis Nord\nKreis Süd", Psql("SELECT bezeichnung FROM t_threads.verwaltungsbezirk ORDER BY 1"));
			Assert.Equal("1500|123.25|H", Psql("SELECT a.laenge, s.station, p.art_pruefung FROM t_threads.abschnitt a, t_threads.strassenpunkt s, t_threads.pruefung p").Replace("Art_Pruefung.", ""));
		}

		[Fact]
		public void ImportLiestDenBestandZurück()
		{
			Exportiere("t_import");
			Datenbestand geladen = null;
			string meldungen = Batch(tool => { tool.BatchDbImport(Steuerung("t_import"), null, null); geladen = tool.Bestand; });
			Assert.NotNull(geladen);
			// die Zeilen der Schlüsseltabelle sind die Einträge der Version, keine Objekte des Bestands
			Assert.Equal(6, geladen.GibAnzahl());
			Fachobjekt k = Objekte(geladen).Single(f => f.GibObjektartname() == "Netzknoten");
			Fachobjekt n = Objekte(geladen).Single(f => f.GibObjektartname() == "Nullpunkt");
			Assert.Equal("NK1", k.Gib("Kennung").GibText());
			Assert.Equal("4711", k.Gib("ID").GibText());
			Assert.Equal("POINT (362000.5 5610000.25 101.5)", k.Gib("Punktgeometrie").Gib<Geometrie>().GibWKT());
			Assert.Equal("A", n.Gib("Kennung").GibText());
			Assert.Same(k, n.Gib("in_Netzknoten").Gib<Fachobjekt>());
			Assert.Equal("Kreis Süd", Objekte(geladen).Single(f => f.GibObjektartname() == "Verwaltungsbezirk").Gib("Bezeichnung").GibText());
			Fachobjekt a = Objekte(geladen).Single(f => f.GibObjektartname() == "Abschnitt"), sp = Objekte(geladen).Single(f => f.GibObjektartname() == "Strassenpunkt");
			Assert.Equal(1500, a.Gib("Laenge").Gib<int>());
			Assert.Equal("LINESTRING (362000 5610000 100, 362100.5 5610050 101)", a.Gib("Liniengeometrie").Gib<Geometrie>().GibWKT());
			Assert.Equal(123.25, sp.Gib("Station").Gib<double>());
			Assert.Equal("POINT (362010 5610005 100.5)", sp.Gib("Punktgeometrie").Gib<Geometrie>().GibWKT());
			Assert.Same(a, sp.Gib("auf_Abschnitt_oder_Ast").Gib<Fachobjekt>());
			Fachobjekt p = Objekte(geladen).Single(f => f.GibObjektartname() == "Pruefung");
			Assert.Equal("H", p.Gib("Art_Pruefung").Gib<Fachobjekt>().Gib("Kennung").GibText());
			Assert.Equal("2024-05-06", p.Gib("Pruefdatum").GibText());
		}

		[Fact]
		public void ExportMitProfilLässtNichtZugelasseneObjektartenAus()
		{
			Psql("DROP SCHEMA IF EXISTS t_profilexport CASCADE; CREATE SCHEMA t_profilexport");
			string meldungen = Batch(tool => { tool.Bestand = Beispielbestand(); tool.BatchDbExport(Steuerung("t_profilexport") + "\nprofil=true", Beispielprofil(), null); });
			Assert.Contains("Objektart Verwaltungsbezirk ist im Profil nicht unterstützt", meldungen);
			Assert.Equal("netzknoten\nnullpunkt", Psql("SELECT table_name FROM information_schema.tables WHERE table_schema='t_profilexport' AND table_name IN ('netzknoten','nullpunkt','verwaltungsbezirk') ORDER BY 1"));
		}

		[Fact]
		public void FalschesPasswortEndetMitMeldung()
		{
			Psql("DROP SCHEMA IF EXISTS t_passwort CASCADE; CREATE SCHEMA t_passwort");
			string meldungen = Batch(tool => { tool.Bestand = Beispielbestand(); tool.BatchDbExport(Steuerung("t_passwort", pass: "falsch"), null, null); });
			Assert.Contains("password authentication failed", meldungen);
			Assert.Contains("Fehler bei Verbindung mit der Datenbank.", meldungen);
			Assert.Equal("0", Psql("SELECT count(*) FROM information_schema.tables WHERE table_schema='t_passwort'"));
		}

		[Fact]
		public void GestoppterServerEndetMitMeldung()
		{
			Datenbestand geladen = null;
			string meldungen = Batch(tool => { tool.BatchDbImport(Steuerung("public", port: "1"), null, null); geladen = tool.Bestand; });
			Assert.Contains("Verbindung mit der Datenbank 'okstra' auf localhost ist fehlgeschlagen", meldungen);
			Assert.Contains("Fehler bei Verbindung mit der Datenbank.", meldungen);
			Assert.Null(geladen);
		}

		/// <summary>
		/// Ruft den Menüeintrag eines Datenbank-Plugins auf und bedient dabei die
		/// Dialoge wie ein Benutzer: Anmeldung (DBParameter), Einstellungen (DBAuswahl), Rückfrage (Ja), Dateiauswahl (steuerdatei).
		/// </summary>
		static string PluginImMenü(string eintrag, string schema, string steuerdatei = null, Datenbestand bestand = null, Action<OKSTRAWerkzeug> danach = null)
		{
			Sammler s = new Sammler();
			Umgebung.Registriere(s);
			var timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += (o, a) =>
			{
				foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
				{
					Type t = f.GetType();
					if (t.Name == "DBParameter")
					{
						s.Melde(0, "Anmeldedialog", eMeldTyp.Hinweis);
						foreach (var w in new[] { Tuple.Create("Server", (object)"localhost"), Tuple.Create("Datenbank", (object)Db), Tuple.Create("Schema", (object)schema),
							Tuple.Create("Portnummer", (object)int.Parse(Port)), Tuple.Create("Benutzername", (object)User), Tuple.Create("Passwort", (object)Pass) })
							t.GetProperty(w.Item1).SetValue(f, w.Item2);
						Rufe(f, "buttonOK_Click", f, EventArgs.Empty);
					}
					else if (t.Name == "DBAuswahl") Rufe(f, "buttonSchliessen_Click", f, EventArgs.Empty);
					else if (t.Name == "DialogForm") WähleDatei(f, steuerdatei);  // Dateiauswahl (Steuerdatei)
					else if (t.Name == "MessageBoxForm")
					{
						var text = t.GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
						s.Melde(0, f.Text + ": " + (text != null ? text.GetValue(f) : ""), eMeldTyp.Hinweis);
						f.DialogResult = System.Windows.Forms.DialogResult.Yes;
					}
				}
			};
			try
			{
				timer.Start();
				using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
				{
					// Einstellungen > Profile... > Beispielprofil
					tool.LiesProfile();
					tool.Bestand = bestand;
					tool.GewähltesProfil = Menüeinträge(tool.Controls.OfType<System.Windows.Forms.MenuStrip>().Single().Items)
						.Select(i => i.Tag as Profil).First(p => p != null && p.GibName() == "Beispielprofil");
					var item = Menüeinträge(tool.Controls.OfType<System.Windows.Forms.MenuStrip>().Single().Items).Single(i => i.Text == eintrag);
					Rufe(tool, "WählePlugin", item, EventArgs.Empty);
					if (danach != null) danach(tool);
					// wie Datei > Beenden: gibt das Programmprotokoll frei
					Beende(tool);
				}
			}
			finally { timer.Dispose(); s.Vernichte(); }
			return s.Text.ToString();
		}

		static System.Collections.Generic.IEnumerable<System.Windows.Forms.ToolStripMenuItem> Menüeinträge(System.Windows.Forms.ToolStripItemCollection items)
		{
			foreach (var i in items.OfType<System.Windows.Forms.ToolStripMenuItem>())
			{
				yield return i;
				foreach (var u in Menüeinträge(i.DropDownItems)) yield return u;
			}
		}

		[Fact]
		public void ProfilTabellenWerdenErstellt()
		{
			Psql("DROP SCHEMA IF EXISTS t_profil CASCADE; CREATE SCHEMA t_profil");
			string meldungen = PluginImMenü("Tabellen für Profil erstellen (alle Eigenschaften)", "t_profil");
			Assert.Contains("Beende Erzeugung der Datenbanktabellen für Profil \"Beispielprofil\"", meldungen);
			Assert.Equal("art_pruefung\nstrassenpunkt", Psql("SELECT table_name FROM information_schema.tables WHERE table_schema='t_profil' AND table_name IN ('art_pruefung','strassenpunkt','verwaltungsbezirk') ORDER BY 1"));
		}

		[Fact]
		public void ImportÜberAnmeldedialog()
		{
			Exportiere("t_dialog");
			string kennung = null;
			// Datei > Daten laden > Datenbank > laden > in Bestand (vor dem Schließen gelesen: dabei wird der Bestand freigegeben)
			string meldungen = PluginImMenü("in Bestand", "t_dialog",
				danach: tool => kennung = Objekte(tool.Bestand).Single(f => f.GibObjektartname() == "Netzknoten").Gib("Kennung").GibText());
			Assert.Contains("Anmeldedialog", meldungen);
			Assert.Equal("NK1", kennung);
		}

		[Fact]
		public void SteuerdateiTreibtExportOhneAnmeldedialog()
		{
			Psql("DROP SCHEMA IF EXISTS t_steuer CASCADE; CREATE SCHEMA t_steuer");
			string datei = Path.Combine(Path.GetTempPath(), "t_steuer.settings");
			string sql = Path.Combine(Path.GetTempPath(), "t_steuer.sql");
			File.WriteAllText(datei, "# Datenbank-Export mit SQL-Protokoll\n" + Steuerung("t_steuer") + "\nprotokoll=" + sql);
			string meldungen = PluginImMenü("in Datenbank, Steuerdatei lesen", null, datei, Beispielbestand());
			Assert.DoesNotContain("Anmeldedialog", meldungen);
			Assert.Equal("NK1", Psql("SELECT kennung FROM t_steuer.netzknoten"));
			Assert.Contains("netzknoten", File.ReadAllText(sql));
		}

		[Fact]
		public void PrüfungMeldetNichtZugelasseneTabelle()
		{
			Exportiere("t_pruefung");
			string meldungen = PluginImMenü("vorhandene Tabellen gegen Profil prüfen", "t_pruefung");
			Assert.Contains("Objektart verwaltungsbezirk ist nicht zugelassen", meldungen);
			Assert.DoesNotContain("Objektart netzknoten ist nicht zugelassen", meldungen);
		}
	}
}
