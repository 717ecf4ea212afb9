/*
 * Loads the program assembly from the test directory and invokes its non-public static Tools.Main
 * by reflection. A handler registered beforehand records the texts of the main window's top-level
 * menus that have entries, then clicks Datei > Beenden so that Main returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Start des GUI-Programms über Tools.Main: das Hauptfenster erscheint mit seinen Menüs, Datei > Beenden beendet es.
	/// </summary>
	public class Hauptfenster
	{
		[Fact]
		public void ProgrammstartZeigtHauptfensterMitMenüs()
		{
			string[] texte = null;
			MethodInfo main = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OKSTRA-Werkzeug.exe"))
				.GetType("OKSTRAWerkzeug.Tools").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			using (Hilfen.Beantworte(f => f is OKSTRAWerkzeug, f =>
			{
				texte = f.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Where(i => i.DropDownItems.Count > 0).Select(i => i.Text).ToArray();
				Hilfen.Menü(f.MainMenuStrip.Items, "Datei", "Beenden").PerformClick();
			}))
				main.Invoke(null, null);
			// texte stays null if the main window never appeared, and the comparison then fails.
			Assert.Equal(new[] { "Datei", "Bearbeiten", "Einstellungen", "?" }, texte);
		}
	}
}
