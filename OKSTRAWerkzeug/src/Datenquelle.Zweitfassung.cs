using System;
using System.Collections;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Datenquelle besteht aus einem Datenbestand und Reservedaten, welche bei der Darstellung verwendet werden.
	/// </summary>
	public partial class Datenquelle
	{
		private Datenbestand bestand;
		private String dateiname; // Dateiname, wie eingegeben
		private String kurzname; // Kurzname, falls vorhanden, sonst gleich Dateiname

		/// <summary>
		/// All three fields stay null; the cast selects the three-argument constructor.
		/// </summary>
		public Datenquelle() : this((Datenbestand)null, null, null) {}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="db">der Datenbestand</param>
		/// <param name="name1">der Dateiname</param>
		/// <param name="name2">ggf. ein Kurzname</param>
		public Datenquelle(Datenbestand db, String name1, String name2)
		{
			this.bestand  = db;
			this.dateiname = name1;
			this.kurzname = name2;
			// A file name or short name is derived only when no short name was passed. For
			// example, "C:\d\a.xml" gives Name "a.xml", and Beschriftung keeps the whole
			// "C:\d\a.xml".
			if (name2 == null && name1 != null) 
			{
				int index = name1.LastIndexOf((char) 92); // Backslash!
				// A slash is searched for only when the name has no backslash at all, so mixed
				// separators split at the last backslash.
				if (index < 0) index = name1.LastIndexOf((char) 47); // Slash!
				if (index > -1) dateiname  = name1.Substring(index+1);
				// When the name ends with KomprimierteEndung, everything from the last '.' on is
				// replaced by ".xml" in the short name. Name keeps the compressed ending.
				if (name1.EndsWith(KomprimierteEndung))
					name1 = name1.Substring(0, name1.LastIndexOf((char)46)) + ".xml";
				this.kurzname = name1;
			}
		}

		/// <summary>
		/// Property
		/// </summary>
		/// <returns>der Beschriftungstext</returns>
		public String Beschriftung
		{
			set 
			{
				kurzname = value;
			}
			get 
			{
				return kurzname;
			}
		}

		/// <summary>
		/// Property
		/// </summary>
		/// <returns>der Datenbestand</returns>
		public Datenbestand Bestand
		{
			set 
			{
				bestand = value;
			}
			get 
			{
				return bestand;
			}
		}

		/// <summary>
		/// Property
		/// </summary>
		/// <returns>der Name</returns>
		public String Name
		{
			set 
			{
				dateiname = value;
			}
			get 
			{
				return dateiname;
			}
		}

		/// <summary>
		/// Prüft, ob das gegebene Objekt vom Typ Datenquelle ist
		/// </summary>
		/// <param name="o">das gegebene Objekt</param>
		/// <returns>True, wenn o eine Datenquelle ist</returns>
		public static bool IstDatenquelle(object o)
		{
			return NavigatorObjekt.PrüfeTyp(o, typeof(Datenquelle));
		}

		/// <summary>
		/// gibt die zum gegebenen Datenbestand gehörende Datenquelle zurück. Der Datenbestand darf null sein.
		/// </summary>
		/// <param name="bestand">der gegebene Datenbestand</param>
		/// <param name="listeBestaende">die Liste der Datenbestände</param>
		/// <returns>Datenquelle oder null</returns>
		public static Datenquelle FindeDatenquelle(Datenbestand bestand, ArrayList listeBestaende)
		{
			if (listeBestaende != null)
				foreach (object o in listeBestaende)
				{
					if (!IstDatenquelle(o)) continue;
					Datenquelle d = (Datenquelle)o;
					// A null Datenbestand never matches, nor do entries without one. The first
					// match in list order is returned.
					if (bestand!=null && d.bestand != null && bestand.Equals(d.bestand)) return d;
				}
			return null;
		}

		/// <summary>
		/// entfernt die zum gegebenen Datenbestand gehörende Datenquelle aus der gegebenen Liste. Der Datenbestand darf null sein.
		/// </summary>
		/// <param name="listeBestaende">die gegebene Liste der Datenbestände</param>
		/// <param name="bestand">der gegebene Datenbestand</param>
		public static void Remove(ArrayList listeBestaende, Datenbestand bestand)
		{
			// Only the first matching Datenquelle is removed, and the Datenbestand itself is not
			// destroyed.
			Datenquelle d = FindeDatenquelle(bestand, listeBestaende);
			if (d != null) 
			{
				listeBestaende.Remove(d);
			}
		}

		/// <summary>
		/// gibt die zum gegebenen Datenbestand gehörenden Datenquelle zurück. Der Datenbestand darf null sein.
		/// </summary>
		/// <param name="bestand">der gegebene Datenbestand</param>
		/// <param name="listeBestaende">die Liste der Datenbestände</param>
		/// <returns>Datenquelle oder null</returns>
		public static Datenquelle GibDatenquelle(Datenbestand bestand, ArrayList listeBestaende)
		{
			Datenquelle d = FindeDatenquelle(bestand, listeBestaende);
			if (d != null) return d;
			// In batch mode, or for a null Datenbestand, no list entry is created on demand.
			if (bestand == null || OKSTRAWerkzeug.IstBatch) return null;
			String s = bestand.GibBeschreibung();
			// A new entry is made only when the description does not contain "<datenbestand>" in
			// any letter case.
			if (s != null && s.ToLower().IndexOf("<datenbestand>") < 0) // keine - typischerweise temporäre -  XML-Daten (von BIM2OKSTRA)
			{
				d = new Datenquelle(bestand, bestand.GibBeschreibung(), null);
				// The new entry goes to the front of the list, ahead of the data sets already
				// there.
				listeBestaende.Insert(0, d);
				return d;
			}
			return null;
		}

		/// <summary>
		/// vernichtet das gegebene Datenbestand. Der Datenbestand darf null sein.
		/// </summary>
		/// <param name="listeBestaende">die gegebene Liste der Datenbestände</param>
		/// <param name="bestand">der gegebene Datenbestand</param>
		public static void Vernichte(ArrayList listeBestaende, Datenbestand bestand)
		{
			// A Datenbestand that is not in the list is left alone and not destroyed.
			if (FindeDatenquelle(bestand, listeBestaende) != null)
			{
				// It is removed from the list before it is destroyed, so the list never holds a
				// destroyed data set.
				Remove(listeBestaende, bestand);
				bestand.Vernichte();
			}
		}

		/// <summary>
		/// gibt den Index des Objekts in der gegebenen Liste zurück, -1 wenn es nicht vorhanden ist.
		/// </summary>
		/// <param name="bestand">der gegebene Datenbestand</param>
		/// <param name="listeBestaende">die Liste der Datenbestände</param>
		/// <returns>der Index des Objekts, -1 wenn es nicht vorhanden ist.</returns>
		public static int IndexOf(ArrayList listeBestaende, Datenbestand bestand)
		{
			if (listeBestaende != null && bestand != null)
			{
				IEnumerator iter = listeBestaende.GetEnumerator();
				int i = -1;
				while (iter.MoveNext()) {
					i++;
					// Every entry must be a Datenquelle here, because any other entry throws on
					// the cast. FindeDatenquelle skips such entries instead.
					Datenquelle q = (Datenquelle) iter.Current;
					// object.Equals also covers entries whose Datenbestand is null.
					if (object.Equals(q.bestand, bestand)) return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// prüft ob das gegebene Objekt in der gegebenen Liste vorkommt.
		/// </summary>
		/// <param name="bestand">der gegebene Datenbestand</param>
		/// <param name="listeBestaende">die Liste der Datenbestände</param>
		/// <returns>true, wenn es vorhanden ist, sonst false.</returns>
		public static bool Contains(ArrayList listeBestaende, Datenbestand bestand)
		{
			return IndexOf(listeBestaende, bestand) >= 0;
		}

		/// <summary>
		/// findet einen Datenbestand in der gegebenen Liste mit einer gegebenen Kennung
		/// (wobei jocker = true die gegebene Kennung als Prefix wertet).
		/// </summary>
		/// <param name="kennung">die gesuchter Kennung</param>
		/// <param name="jocker">true, wenn die gegebene Kennung als Prefix gewertet wird</param>
		/// <param name="listeBestaende">die Liste der Datenbestände</param>
		/// <returns>der gesuchte Datenbestand, wenn er gefunden wird, sonst null.</returns>
		public static Datenbestand FindeBestandMitDateiname(String kennung, bool jocker, ArrayList listeBestaende)
		{
			// A null list, or a null or empty kennung, finds nothing.
			if (listeBestaende == null || kennung == null || kennung.Length < 1) return null;
			IEnumerator iter = listeBestaende.GetEnumerator();
			while (iter.MoveNext()) {
				if (!(iter.Current is Datenquelle)) continue;
				Datenquelle q = (Datenquelle) iter.Current;
				if (q.dateiname == null) continue;
				// The comparison is case-sensitive. With jocker, the first entry whose file name
				// starts with kennung wins, so list order decides. The returned Datenbestand can
				// be null.
				if (    jocker && q.dateiname.StartsWith(kennung) 
					 || !jocker && q.dateiname.Equals(kennung) 
				   )
				{
					return q.bestand;
				}
			}
			return null;
		}
		
	}
}
