using System.Collections;
using Oklabi_NET;

namespace OKSTRAPlugin
{
	/// <summary>
	/// Schnittstelle der Plugins: der PluginFinder sucht Typen, die sie implementieren, und das
	/// OKSTRA-Werkzeug baut aus Kategorie, Gruppe, Beschreibung und Untergruppen die Menüeinträge.
	/// </summary>
	public interface IPlugin
	{
		/// <summary>Führt das Plugin auf dem Datenbestand aus; parms[0] ist der gewählte Menütext.</summary>
		ArrayList FuehreAus(Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel);
		/// <summary>Sollen die zurückgegebenen Fachobjekte im Navigator angezeigt werden?</summary>
		bool Anzeige { get; }
		/// <summary>Menütext des Plugins.</summary>
		string Beschreibung { get; }
		/// <summary>Ergebnis der Ausführung, z. B. ein neuer Datenbestand an erster Stelle.</summary>
		object[] Ergebnis { get; }
		/// <summary>Untermenü, in das das Plugin eingehängt wird.</summary>
		string Gruppe { get; }
		/// <summary>Kategorie (z. B. "Datenbank", "Gitterdatei").</summary>
		string Kategorie { get; }
		/// <summary>Parameter vom Werkzeug: Suchtext, Bestände, Profil, Werkzeug, Basisname.</summary>
		object[] Parameter { get; set; }
		/// <summary>Ist der Menüeintrag sichtbar?</summary>
		bool Sichtbarkeit { get; }
		/// <summary>Untereinträge des Menüeintrags.</summary>
		string[] Untergruppen { get; }
	}
}
