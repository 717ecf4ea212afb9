using System;
using System.Collections;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Datenquelle - Name und Datenbestand
	/// </summary>
	public class Datenquelle
	{
		/// <summary>
		/// Empty unless the three-argument constructor is used.
		/// </summary>
		private Datenbestand m_Bestand=null;
		private string m_Name="";
		private string m_Basename="";

		/// <summary>
		/// Konstruktor mit Bestand für Arbeit mir Listen von Bestand
		/// </summary>
		public Datenquelle(Datenbestand bestand,string name)
		{
			m_Bestand = bestand;
			m_Name = name;
		}

		/// <summary>
		/// Konstruktor mit Bestand und Basisname
		/// </summary>
		public Datenquelle(Datenbestand bestand,string name,string basename)
		{
			m_Bestand = bestand;
			m_Name = name;
			m_Basename = basename;
		}

		/// <summary>
		/// Name der Eintragung als String
		/// </summary>
		public string Name
		{
			get {return m_Name;}
			set	{m_Name = value;}
		}

		/// <summary>
		/// Geoperskop-Basename
		/// </summary>
		public string Basename
		{
			get {return m_Basename;}
			set	{m_Basename = value;}
		}

		/// <summary>
		/// Datenbestand der Eintragung
		/// </summary>
		public Datenbestand Bestand
		{
			get {return m_Bestand;}
		}

		/// <summary>
		/// Wert des Eintrags wird als Version zusammengesetzt
		/// </summary>
		public string Version
		{
			// A missing Bestand gives an empty string. Example: version text "X" with 12 objects
			// gives "Version: X, 12 Objekte".
			get{
				if (m_Bestand==null) return "";
				Oklabi_NET.Version dversion = m_Bestand.GibVersion();
				string info = "Version: "+dversion.GibText(true)+", "+m_Bestand.GibAnzahl().ToString()+" Objekte";
				// Released only after its text has been read into info.
				dversion.Vernichte();
				return info;
			}
		}

		/// <summary>
		/// gesamte Beschriftung, die angezeigt wird
		/// </summary>
		public string Beschriftung
		{
			get {
				string werttext = "";
				// A space follows the name only when the name is not blank. A Datenquelle with
				// neither name nor Bestand gives an empty string.
				if (m_Name!=null && m_Name.Trim().Length>0)
					werttext = m_Name+" ";
				if (m_Bestand!=null)
					werttext += this.Version;
				return werttext;
			}
		}

		/// <summary>
		/// prüft die Liste, ob der Datenbestand schon vorhanden ist
		/// </summary>
		/// <param name="liste">zu prüfende Liste</param>
		/// <param name="bestand">zu suchender Datenbestand</param>
		/// <returns>Flag: true=vorhanden</returns>
		public static bool Contains(ArrayList liste,Datenbestand bestand)
		{
			if (liste!=null && bestand!=null)
			{
				foreach (object obj in liste)
				{
					if (NavigatorObjekt.PrüfeTyp(obj,typeof(Datenquelle)))
					{
						// Matches on Datenbestand.CompareTo returning 0, not on reference
						// identity.
						if (bestand.CompareTo(((Datenquelle)obj).Bestand)==0)
							return true;
					}
				}
			}
			return false;
		} // Contains()

		/// <summary>
		/// sucht den Datenbestand in der Liste
		/// </summary>
		/// <param name="liste">zu prüfende Liste</param>
		/// <param name="bestand">zu suchender Datenbestand</param>
		/// <returns>Position in der Liste, -1=nicht vorhanden</returns>
		public static int IndexOf(ArrayList liste,Datenbestand bestand)
		{
			if (liste!=null && bestand!=null)
			{
				// The index counts every entry, including skipped non-Datenquelle ones, so the
				// result is a position in the original list.
				int index = -1;
				foreach (object obj in liste)
				{
					index++;
					if (NavigatorObjekt.PrüfeTyp(obj,typeof(Datenquelle)))
					{
						if (bestand.CompareTo(((Datenquelle)obj).Bestand)==0)
							return index;
					}
				}
			}
			return -1;
		} // IndexOf()

		/// <summary>
		/// Remove remove suche nach Datenbestand zum löschen
		/// </summary>
		/// <param name="liste">zu durchsuchende Liste</param>
		/// <param name="bestand">zu löschender Bestand</param>
		public static void Remove(ArrayList liste,Datenbestand bestand)
		{
			// The match is remembered and removed after the loop, because changing an ArrayList
			// during foreach throws. Only the first match is removed.
			Datenquelle headDel = null;
			if (liste!=null && bestand!=null)
			{
				foreach (object obj in liste)
				{
					if (NavigatorObjekt.PrüfeTyp(obj,typeof(Datenquelle)))
					{
						if (bestand.CompareTo(((Datenquelle)obj).Bestand)==0)
						{
							headDel = (Datenquelle)obj;
							break;
						}
					}
				}
			}
			if (headDel!=null)
				liste.Remove(headDel);
		} // Remove()

		/// <summary>
		/// BestandListe retourniert die Liste von Bestand in der Liste der Datenquellen
		/// </summary>
		/// <param name="liste"></param>
		/// <returns>liste</returns>
		public static ArrayList BestandListe(ArrayList liste)
		{
			ArrayList result = new ArrayList();
			if (liste!=null)
			{
				foreach (object obj in liste)
				{
					// Accepts both Datenquelle and Datenbestand entries and drops everything else.
					// A Datenquelle without a Bestand adds null.
					if (NavigatorObjekt.PrüfeTyp(obj,typeof(Datenquelle)))
					{
						result.Add(((Datenquelle)obj).Bestand);
					}
					else if (NavigatorObjekt.PrüfeTyp(obj,typeof(Datenbestand)))
					{
						result.Add((Datenbestand)obj);
					} // if else
				}
			}
			return result;
		}
	}
}
