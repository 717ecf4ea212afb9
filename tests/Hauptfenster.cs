using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Start des GUI-Programms: das Hauptfenster wird wie in Tools.Main erzeugt.
	/// </summary>
	public class Hauptfenster
	{
		[Fact]
		public void MenüleisteWirdAufgebaut()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				tool.Show();
				MenuStrip menü = tool.Controls.OfType<MenuStrip>().Single();
				string[] texte = menü.Items.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray();
				Assert.Equal(new[] { "Datei", "Bearbeiten", "Einstellungen", "?" }, texte);
				Assert.True(menü.Items.OfType<ToolStripMenuItem>().All(i => i.DropDownItems.Count > 0));
				// Datei > Beenden gibt das Programmprotokoll frei
				tool.Schließe();
			}
		}
	}
}
