namespace OKSTRAWerkzeug
{
	/// <summary>Art eines Profileintrags im Navigator.</summary>
	public enum EintragArt { Unbekannt, KardMin, KardMax, Eigenschaft, Objektart, Schema, Fachobjekt, FblVersion, KoordRefSys, KannNeu, Profil }

	/// <summary>Bearbeitbare Angabe einer Eigenschaft im Profil.</summary>
	public enum EigenschaftProperty { Unbekannt, maxKard, minKard, minLaenge, maxLaenge, Muster, fachid, Obergrenze, Untergrenze, UntergrenzeFlagge, ObergrenzeFlagge }

	/// <summary>Welche Verweise eine Relation im Profil zulässt.</summary>
	public enum Verweistyp { Unbekannt, beides, NurInstanzen, NurKennungen }

	/// <summary>Bildindex der Knoten im Baum des ExplorerDialogs.</summary>
	public enum Verzeichnisse { Geschlossen, Geöffnet }
}
