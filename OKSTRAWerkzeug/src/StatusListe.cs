using System.Collections;

namespace OKSTRAWerkzeug
{
    /// <summary>Statusliste zu einer Objektart.</summary>
    internal sealed class StatusListe
    {
		private System.Collections.SortedList m_liste = null;
		private Oklabi_NET.Objektart m_oa = null;
		private bool m_flag = false;
		/// <summary>
		/// Not set by the constructor; a new list is not extendable until Erweiterbar is assigned.
		/// </summary>
		private bool m_extend = false;
		/// <summary>
		/// Defaults describe an optional entry with no upper bound: minimum 0, maximum
		/// int.MaxValue.
		/// </summary>
		private int m_kmin = 0;
		private int m_kmax = 2147483647;

        /// <summary>Erzeugt ein <see cref="T:StatusListe"/>-Objekt.</summary>
        /// <param name="liste">Liste mit den Eintragsvarianten.</param>
        /// <param name="oa">Objektart der Statusliste.</param>
        /// <param name="flag">Flag zur Handhabung der Uebertragung.</param>
		public StatusListe (SortedList liste, Oklabi_NET.Objektart oa, bool flag)
		{
			// Keeps the caller's SortedList reference, so later changes by either side are seen by
			// both.
			m_liste = liste;
			m_oa = oa;
			m_flag = flag;
		}

		/// <summary>Stellt die Representierung von Liste als SortedList zur Verfügung.</summary>
		public SortedList Liste { 
            get { return m_liste; } 
            set { m_liste = value; } 
        }
        /// <summary>Stellt das Objektartobjekt zur Statusliste bereit.</summary>
		public Oklabi_NET.Objektart Objektart {
            get { return m_oa; } 
            set { m_oa = value; } 
        }
        /// <summary>Stellt den Schalter zur Handhabung der Uebertragung bereit.</summary>
		public bool Flagge {
            get { return m_flag; } 
            set { m_flag = value; } 
        }
        /// <summary>Zeigt an, ob die Liste erweiterbar ist.</summary>
		public bool Erweiterbar {
            get { return m_extend; } 
            set { m_extend = value; } 
        }
        /// <summary>Stellt den unteren Kardinalitätswert bereit.</summary>
		public int KardMin {
            get { return m_kmin; } 
            set { m_kmin = value; } 
        }
        /// <summary>Stellt den oberen Kardinalitätswert bereit.</summary>
		public int KardMax {
            get { return m_kmax; } 
            set { m_kmax = value; } 
        }
    }
}
