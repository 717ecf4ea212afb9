/*
 * Holds the settings of one profile entry: the described object, its kind, the property, the
 * cardinality bounds, value and length limits, a pattern, a diagnosis text and status flags. An
 * entry can point to an owning entry through Besitzer. Every constructor chains to the
 * five-argument one, which defaults to not modified with cardinality 0 to int.MaxValue. Setting
 * Modifiziert to true also marks the navigator's profile as changed while a profile is being
 * edited.
 */
using System.Collections;

namespace OKSTRAWerkzeug
{
/// <summary>
/// Zusammenfassende Beschreibung für ProfilEintrag.
/// </summary>
public class ProfilEintrag {
	private ProfilEintrag m_entry = null;
	private EintragArt m_ea = EintragArt.Unbekannt;
	private EigenschaftProperty m_eprop = EigenschaftProperty.Unbekannt;
	private object m_obj = null;
	private object m_wert = null;
	/// <summary>
	/// These -1 values are always overwritten, because every constructor ends in the five-argument
	/// one.
	/// </summary>
	private int m_kmin = -1;
	private int m_kmax = -1;
	private bool m_flag = false;
	private bool m_check = false;
	private string m_diag = "";
	private bool m_used = true;
	private ArrayList minimum = null;
	private ArrayList maximum = null;
	private string muster = "";
	/// <summary>
	/// Length limits start at -1, and no constructor sets them; only MinLaenge and MaxLaenge change
	/// them.
	/// </summary>
	private int m_minLng = -1;
	private int m_maxLng = -1;
	private Verweistyp m_fachid = Verweistyp.beides;

	public ProfilEintrag(object obj, EintragArt ea) : 
	  this(obj, ea, false, 0, int.MaxValue) {
	} // constructor

	/// <summary>
	/// The chained constructor may set Property from ea, but p is assigned afterwards, so here
	/// Property is always p, even for KardMin or KardMax.
	/// </summary>
	public ProfilEintrag(object obj, EintragArt ea, EigenschaftProperty p, ProfilEintrag entry) : 
	  this(obj, ea, false, 0, int.MaxValue) { 
		m_entry = entry; 
		m_eprop = p;
	} // constructor

	public ProfilEintrag(object obj, EintragArt ea, bool bFlag) : 
	  this(obj, ea, bFlag, 0, int.MaxValue) {
	} // constructor

	/// <summary>
	/// The bounds are not checked, so mi greater than ma is stored as given. bFlag goes straight
	/// into the field, so it does not mark the profile as changed.
	/// </summary>
	public ProfilEintrag(object obj, EintragArt ea, bool bFlag, int mi, int ma) {
		m_ea = ea; m_obj = obj; m_flag = bFlag; m_kmin = mi;  m_kmax = ma;
		// Kinds other than KardMax and KardMin keep Property at Unbekannt.
		if (ea == EintragArt.KardMax)	m_eprop = EigenschaftProperty.maxKard;
		else if (ea == EintragArt.KardMin)  m_eprop = EigenschaftProperty.minKard;
	} // constructor

	public ProfilEintrag Besitzer { 
		get { return m_entry; }
		set { m_entry = value; }
	} // Besitzer

	public EintragArt  Typ {
		get {return m_ea;}
		set {m_ea = value;}
	} // Typ

	public EigenschaftProperty  Property {
		get {return m_eprop;}
		set {m_eprop = value;}
	} // Property

	public object Eintrag {
		get { return m_obj; }
		set { m_obj = value; }
	} // get/set Eintrag

	public object Wert {
		get { return m_wert; }
		set { m_wert = value; }
	} // get/set Wert

	public int KardMin {
		get { return m_kmin; }
		set { m_kmin = value; }
	}  // get/set KardMin

	public int KardMax {
		get { return m_kmax; }
		set { m_kmax = value; }
	} // get/set KardMax

	public bool Modifiziert {
		get { return m_flag; }
		set { m_flag = value; 
			// Only true is passed on, so setting false never resets ProfilGeändert. Nothing is
			// passed on when no profile is being edited.
			if (m_flag && Navigator.EditiertesProfil != null) 
				Navigator.GibNavigator.ProfilGeändert = true;
			}
	} // get/set Modifiziert

	public bool ZuPrüfen {
		get { return m_check; }
		set { m_check = value; }
	}

	public string Diagnose {
		get { return m_diag; }
		set { m_diag = value; }
	} // get/set Diagnose

	public bool Benutzt {
		get { return m_used; }
		set { m_used = value; }
	}

	/// <summary>
	/// Both lists stay null until they are assigned.
	/// </summary>
	public ArrayList Minimum {
		get { return minimum; }
		set { minimum = value; }
	}

	public ArrayList Maximum {
		get { return maximum; }
		set { maximum = value; }
	}

	public string Muster {
		get { return muster; }
		set { muster = value; }
	}

	public int MaxLaenge {
		get { return m_maxLng; }
		set { m_maxLng = value; }
	}	// MaxLaenge

	public int MinLaenge {
		get { return m_minLng; }
		set { m_minLng = value; }
	}	// MinLaenge

	public Verweistyp Fachid {
		get { return m_fachid; }
		set { m_fachid = value; }
	} // get/set Fachid

} // class ProfilEintrag
} // namespace OKSTRAWerkzeug
