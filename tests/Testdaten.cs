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
	public class Testdaten
	{


		/// <summary>Klickt Erzeugen im Menü; sobald der Dialog sichtbar ist, bedient ihn aktion.</summary>
		static void Erzeuge(OKSTRAWerkzeug tool, Action<Form> aktion)
		{
			EventHandler bediene = null;
			bediene = (s, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "DatenParameter" && f.Visible);
				if (dialog == null) return;
				Application.Idle -= bediene;
				aktion(dialog);
			};
			Application.Idle += bediene;
			try { Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Plugins...", "Testdaten", "Erzeugen").PerformClick(); }
			finally { Application.Idle -= bediene; }
		}

		/// <summary>Hauptfenster im Batch-Modus (Meldungsboxen antworten ohne Box) mit dem Beispielprofil als gewähltem Profil.</summary>
		static OKSTRAWerkzeug MitBeispielprofil()
		{
			OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true);
			tool.GewähltesProfil = Beispielprofil();
			return tool;
		}

		[Fact]
		public void ErzeugtObjekteDerProfilartenJeNachUmfang()
		{
			using (OKSTRAWerkzeug tool = MitBeispielprofil())
			{
				Profil profil = tool.GewähltesProfil;
				var erlaubt = new List<string>();
				Enumerator arten = profil.GibObjektarten();
				while (arten.MoveNext()) erlaubt.Add(((Objektart)arten.Current).GibName());
				var größte = new Dictionary<string, int>();
				foreach (string umfang in new[] { "klein", "mittel", "groß" })
					for (int i = 0; i < 8; i++)
					{
						Erzeuge(tool, dialog =>
						{
							Element<ComboBox>(dialog, "comboBoxSchema").SelectedItem = "Strassennetz";
							// Wählen schaltet die Start-Objektart um; der Dialog merkt sich die letzte Wahl ("* ").
							if (!((string)Element<ComboBox>(dialog, "comboBoxObjektart").SelectedItem).StartsWith("* "))
								Element<Button>(dialog, "buttonWahl").PerformClick();
							Element<ComboBox>(dialog, "comboBoxSize").SelectedItem = umfang;
							Element<Button>(dialog, "buttonCreate").PerformClick();
						});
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
						größte[umfang] = Math.Max(größte.ContainsKey(umfang) ? größte[umfang] : 0, bestand.GibAnzahlObjekte("Strassenpunkt"));
					}
				Assert.InRange(größte["klein"], 1, 3);
				Assert.True(größte["klein"] < größte["mittel"] && größte["mittel"] < größte["groß"], string.Join(", ", größte));
			}
		}

		[Fact]
		public void AbbrechenErzeugtNichts()
		{
			string protokoll = Path.GetTempFileName();
			KopierProtokollant mithörer = new KopierProtokollant(protokoll);
			try
			{
				using (OKSTRAWerkzeug tool = MitBeispielprofil())
				{
					Erzeuge(tool, dialog => Element<Button>(dialog, "buttonCancel").PerformClick());
					Assert.Null(tool.Bestand);
				}
			}
			finally { mithörer.Vernichte(); }
			Assert.Contains("Herstellung von Testdaten wurde abgebrochen.", File.ReadAllText(protokoll));
			File.Delete(protokoll);
		}

		[Fact]
		public void OhneProfilMeldung()
		{
			var meldungen = new List<string>();
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				tool.Meldekanal = text => meldungen.Add(text);
				Erzeuge(tool, dialog => dialog.Close());
				Assert.Null(tool.Bestand);
			}
			Assert.Contains("Information Es wird ein Profil benötigt. Der Vorgang wird abgebrochen.", meldungen);
		}
	}
}
