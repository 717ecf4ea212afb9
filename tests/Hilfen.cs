using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Oklabi_NET;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Hilfen, die mehrere Testklassen brauchen.
	/// </summary>
	internal static class Hilfen
	{
		/// <summary>Wert der Umgebungsvariablen, ohne ihn die Vorgabe.</summary>
		public static string Env(string name, string vorgabe) { string w = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(w) ? vorgabe : w; }

		/// <summary>Das Beispielprofil aus dem Profilordner.</summary>
		public static Profil Beispielprofil()
		{
			Enumerator e = Profil.GibProfile();
			while (e.MoveNext()) if (((Profil)e.Current).GibName() == "Beispielprofil") return (Profil)e.Current;
			throw new InvalidOperationException("Beispielprofil fehlt");
		}

		/// <summary>Ein neues Objekt der Objektart mit den Werten (Eigenschaft, Wert, Eigenschaft, Wert ...).</summary>
		public static Fachobjekt Neu(Datenbestand b, string art, params object[] werte)
		{
			Fachobjekt f = b.FuegeHinzu(Objektart.Gib(art, b.GibVersion()));
			for (int i = 0; i < werte.Length; i += 2) f.Setze((string)werte[i], AnyType.Erzeuge(werte[i + 1]));
			return f;
		}

		/// <summary>Der Menüeintrag auf dem Pfad der Texte (oder Tags); jedes Menü auf dem Weg wird wie beim Aufklappen geöffnet.</summary>
		public static ToolStripMenuItem Menü(ToolStripItemCollection items, params object[] pfad)
		{
			ToolStripMenuItem item = null;
			foreach (object p in pfad)
			{
				if (item != null)
					foreach (string ereignis in new[] { "OnDropDownShow", "OnDropDownOpened" })
						typeof(ToolStripDropDownItem).GetMethod(ereignis, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty });
				item = items.OfType<ToolStripMenuItem>().Single(i => p is string ? i.Text == (string)p : p.Equals(i.Tag));
				items = item.DropDownItems;
			}
			return item;
		}

		/// <summary>Einstellungen > Profile... öffnen (liest die Profile), dann Profildatei Beispielprofil.xml (oder datei) ... > Beispielprofil.</summary>
		public static void WähleBeispielprofil(OKSTRAWerkzeug tool, string datei = "Beispielprofil.xml")
		{
			ToolStripMenuItem profile = Menü(tool.MainMenuStrip.Items, "Einstellungen", "Profile...");
			profile.ShowDropDown();
			Menü(profile.DropDownItems, "Profildatei " + datei + " ...", "Beispielprofil").PerformClick();
		}

		public static IEnumerable<Control> Alle(Control c) { foreach (Control k in c.Controls) { yield return k; foreach (Control x in Alle(k)) yield return x; } }
		public static T Element<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true).Single(); }

		/// <summary>Ruft die (auch private, auch geerbte) Methode mit so vielen Argumenten auf.</summary>
		public static object Rufe(object ziel, string name, params object[] args)
		{
			for (Type t = ziel.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				if (m != null) return m.Invoke(ziel, args);
			}
			throw new MissingMethodException(name);
		}

		/// <summary>Ein laufender Zeitgeber, der das nächste sichtbare Fenster, auf das passt zutrifft, mit tu
		/// beantwortet (auch modale Dialoge, die den Test sonst anhalten). Der Aufrufer gibt ihn frei.</summary>
		public static Timer Beantworte(Func<Form, bool> passt, Action<Form> tu)
		{
			Timer uhr = new Timer { Interval = 50 };
			uhr.Tick += (s, e) =>
			{
				Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && passt(x));
				if (f == null) return;
				uhr.Stop();
				tu(f);
			};
			uhr.Start();
			return uhr;
		}

		/// <summary>Beantwortet jede Meldungsbox mit antwort und sammelt ihren Titel und Text ("Titel Text").</summary>
		public static Timer Meldungen(List<string> meldungen, DialogResult antwort = DialogResult.OK)
		{
			Timer uhr = null;
			return uhr = Beantworte(f => f.GetType().Name == "MessageBoxForm", f => { meldungen.Add(f.Text + " " + Feld<string>(f, "msgbox_text")); f.DialogResult = antwort; uhr.Start(); });
		}

		/// <summary>Beantwortet Monos Datei-Dialog (Öffnen oder Speichern) mit der Datei, wie mit Klick auf Öffnen/Speichern.</summary>
		public static void WähleDatei(Form dialogFenster, string pfad)
		{
			BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
			object dialog = dialogFenster.GetType().GetField("owner", privat).GetValue(dialogFenster);
			typeof(FileDialog).GetField("fileNames", privat).SetValue(dialog, new[] { pfad });
			typeof(FileDialog).GetField("disable_form_closed_event", privat).SetValue(dialog, true);
			dialogFenster.DialogResult = DialogResult.OK;
		}

		/// <summary>Schließt das Fenster wie Datei > Beenden (gibt u. a. die Protokolldatei des Programms frei).</summary>
		public static void Beende(Form fenster) { Rufe(fenster, "form_Closing", fenster, new FormClosingEventArgs(CloseReason.UserClosing, false)); }

		/// <summary>Der Wert des (auch privaten, auch geerbten) Feldes.</summary>
		public static T Feld<T>(object ziel, string name)
		{
			for (Type t = ziel.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(ziel);
			}
			throw new MissingFieldException(name);
		}
	}
}
