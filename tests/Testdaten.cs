using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Bearbeiten > Plugins... > Testdaten > Erzeugen: der modale Dialog "Parameterauswahl" wird, sobald er
	/// steht, über seine eigenen Elemente bedient (Schema, Start-Objektart wählen, Datenumfang, Erzeugen/Abbrechen).
	/// </summary>
	public class Testdaten : IDisposable
	{
		readonly List<string> meldungen = new List<string>();
		readonly Timer uhr;
		readonly OKSTRAWerkzeug tool;

		/// <summary>Hauptfenster wie im GUI-Programm; Meldungsboxen werden mit OK beantwortet und gesammelt.</summary>
		public Testdaten() { uhr = Meldungen(meldungen); tool = new OKSTRAWerkzeug(false); }

		public void Dispose() { Beende(tool); tool.Dispose(); uhr.Dispose(); }

		/// <summary>Klickt Erzeugen im Menü; sobald der Dialog sichtbar ist, bedient ihn aktion.</summary>
		void Erzeuge(Action<Form> aktion)
		{
			using (Beantworte(f => f.Name == "DatenParameter", aktion))
				Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Plugins...", "Testdaten", "Erzeugen").PerformClick();
		}

		/// <summary>Erzeugt im Dialog Testdaten im Schema Strassennetz mit der Start-Objektart Strassenpunkt und dem Umfang.</summary>
		void ErzeugeAbStrassenpunkt(string umfang)
		{
			Erzeuge(dialog =>
			{
				Element<ComboBox>(dialog, "comboBoxSchema").SelectedItem = "Strassennetz";
				ComboBox art = Element<ComboBox>(dialog, "comboBoxObjektart");
				art.SelectedItem = art.Items.Cast<string>().Single(a => a.TrimStart('*', ' ') == "Strassenpunkt");
				// Wählen schaltet die Start-Objektart um; der Dialog merkt sich die letzte Wahl ("* ").
				if (!((string)art.SelectedItem).StartsWith("* "))
					Element<Button>(dialog, "buttonWahl").PerformClick();
				Element<ComboBox>(dialog, "comboBoxSize").SelectedItem = umfang;
				Element<Button>(dialog, "buttonCreate").PerformClick();
			});
		}

		[Fact]
		public void ErzeugtObjekteDerProfilartenJeNachUmfang()
		{
			WähleBeispielprofil(tool);
			Profil profil = tool.GewähltesProfil;
			var erlaubt = new List<string>();
			Enumerator arten = profil.GibObjektarten();
			while (arten.MoveNext()) erlaubt.Add(((Objektart)arten.Current).GibName());
			// Start-Objektart Strassenpunkt (im Profil 0..*): je Umfang 1 bis 3, 10 oder 29 Objekte
			foreach (var umfang in new Dictionary<string, int> { { "klein", 3 }, { "mittel", 10 }, { "groß", 29 } })
				for (int i = 0; i < 8; i++)
				{
					ErzeugeAbStrassenpunkt(umfang.Key);
					Datenbestand bestand = tool.Bestand;
					Assert.Equal(profil.GibVersion().GibText(true), bestand.GibVersion().GibText(true));
					Assert.Subset(new HashSet<string>(erlaubt), new HashSet<string>(bestand.GibObjektarten().Cast<string>()));
					Enumerator e = bestand.GibEnumerator(Objektartfilter.Erzeuge(new System.Collections.ArrayList { "Strassenpunkt" }));
					while (e.MoveNext())
					{
						Fachobjekt punkt = (Fachobjekt)e.Current;
						Assert.False(punkt.Gib("auf_Abschnitt_oder_Ast").IstUnbelegt());
						GeoPunkt g = punkt.Gib("Punktgeometrie").Gib<GeoPunkt>();
						Assert.True(g == null || g.X() >= 355500 && g.X() <= 384600 && g.Y() >= 5603500 && g.Y() <= 5630000);
					}
					Assert.InRange(bestand.GibAnzahlObjekte("Strassenpunkt"), 1, umfang.Value);
				}
			Assert.Empty(meldungen);
		}

		[Fact]
		public void MindestanzahlÜberDemUmfangOhneHöchstanzahl()
		{
			// eine Kopie des Beispielprofils verlangt mindestens 5 Strassenpunkte, ohne Höchstanzahl; "klein" erzeugte sonst höchstens 3
			string d = Path.Combine(Path.GetTempPath(), "Mindestprofil.xml");
			File.WriteAllText(d, File.ReadAllText(Path.Combine("oklabi", "profile", "Beispielprofil.xml")).Replace(
				"<objektart name=\"Nullpunktort\" weg=\"1\"/>", "<objektart name=\"Nullpunktort\" weg=\"1\"/><objektart name=\"Strassenpunkt\" min=\"5\"/>"));
			Profil.SetzeProfildatei(d);
			WähleBeispielprofil(tool, "Mindestprofil.xml");
			ErzeugeAbStrassenpunkt("klein");
			Assert.Empty(meldungen);
			Assert.True(tool.Bestand.GibAnzahlObjekte("Strassenpunkt") >= 5);
		}

		[Fact]
		public void AbbrechenErzeugtNichts()
		{
			string protokoll = Path.GetTempFileName();
			KopierProtokollant mithörer = new KopierProtokollant(protokoll);
			WähleBeispielprofil(tool);
			try { Erzeuge(dialog => Element<Button>(dialog, "buttonCancel").PerformClick()); }
			finally { mithörer.Vernichte(); }
			Assert.Null(tool.Bestand);
			Assert.Contains("Herstellung von Testdaten wurde abgebrochen.", File.ReadAllText(protokoll));
			File.Delete(protokoll);
		}

		[Fact]
		public void OhneProfilMeldung()
		{
			Erzeuge(dialog => dialog.Close());
			Assert.Null(tool.Bestand);
			Assert.Contains("Information Es wird ein Profil benötigt. Der Vorgang wird abgebrochen.", meldungen);
		}
	}
}
