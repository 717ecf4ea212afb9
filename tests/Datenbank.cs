using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Oklabi_NET;
using Xunit;
using Version = Oklabi_NET.Version;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Datenbank-Plugins (Okstra2Db, Db2Okstra, Profil2Db) gegen den PostgreSQL-Server auf localhost.
	/// </summary>
	public class Datenbank
	{
		static string Env(string name, string vorgabe) { string w = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(w) ? vorgabe : w; }
		static readonly string Port = Env("OKSTRA_PG_PORT", "5432"), Db = Env("OKSTRA_PG_DB", "okstra"),
			User = Env("OKSTRA_PG_USER", "okstra"), Pass = Env("OKSTRA_PG_PASSWORD", "okstra");

		static string Steuerung(string schema, string pass = null, string port = null)
		{
			return "server=localhost\ndatenbank=" + Db + "\nschema=" + schema + "\nport=" + (port ?? Port) + "\nuser=" + User +
				"\npassword=" + (pass ?? Pass) + "\nthreads=-1\nencoding=UTF8\ndimension=3\ncoordrefsys=25832\ngenericgeometry=false\nexpress=true\nreducegeometry=false";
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
			Assert.Equal("hat_Nullpunkt|netzknoten|nullpunkt", Psql("SELECT role, source, target FROM t_export.zwischentab"));
			Assert.Equal("OKSTRA-2.021", Psql("SELECT value FROM t_export._metadaten_ WHERE key = 'version'"));
		}

		[Fact]
		public void ImportLiestDenBestandZurück()
		{
			Exportiere("t_import");
			Datenbestand geladen = null;
			string meldungen = Batch(tool => { tool.BatchDbImport(Steuerung("t_import"), null, null); geladen = tool.Bestand; });
			Assert.NotNull(geladen);
			Assert.Equal(2, geladen.GibAnzahl());
			Fachobjekt k = Objekte(geladen).Single(f => f.GibObjektartname() == "Netzknoten");
			Fachobjekt n = Objekte(geladen).Single(f => f.GibObjektartname() == "Nullpunkt");
			Assert.Equal("NK1", k.Gib("Kennung").GibText());
			Assert.Equal("4711", k.Gib("ID").GibText());
			Assert.Equal("POINT (362000.5 5610000.25 101.5)", k.Gib("Punktgeometrie").Gib<Geometrie>().GibWKT());
			Assert.Equal("A", n.Gib("Kennung").GibText());
			Assert.Same(k, n.Gib("in_Netzknoten").Gib<Fachobjekt>());
		}
	}
}
