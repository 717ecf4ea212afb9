/*
 * Writes a plain-text structure report of an object type as the given profile restricts it, and
 * handles the navigator's tree, register list and context menu. Verarbeite walks the properties of
 * an object type and keeps eigList as a stack of the properties being expanded. For each property
 * it calls a handler by data type, and each handler writes one line to the StreamWriter.
 * VerarbeiteRelation also lists the admitted target types and recurses into conceptual ones
 * through Verarbeite with a deeper indent. The handlers ask the profile either through the
 * enumerator that GibEigenschaftsEnumerator derives from the outermost property in eigList, or
 * through the property itself. KontextMenüPopup first hides every menu entry, then shows entries
 * according to focus, edited profile and the tags of the selection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Oklabi_NET;

namespace OKSTRAWerkzeug {
	/// <summary>Zusammenfassung für Navigator.</summary>
	public partial class Navigator : ExplorerDialog {
		/// <summary>
		/// Reports every non-artificial, non-implicit property of oArt and returns false when a
		/// handler fails. oaList holds the object types on the current recursion path. oArt is
		/// added before its properties are handled and removed afterwards, so a type reached again
		/// through its own relations is skipped, while the same type under a sibling branch is
		/// reported again.
		/// </summary>
		private static bool Verarbeite(Profil profil, Objektart oArt,
			System.Collections.Generic.List<Eigenschaft> eigList,
			System.Collections.Generic.List<Objektart> oaList,
			bool bKompakt, bool bVerbose,
			StreamWriter sw, String indent, String indent2) {
			bool ok = true;
			// Überprüfe, ob Objektart schon bearbeitet wurde
			if (PrüfeObjektart(oaList, oArt)) {
				// The type is already being expanded higher up the path, so returning here stops
				// endless recursion through cyclic relations.
				return true;
			} else {
				oaList.Add(oArt);
			}
			// Verarbeitung aller Eigenschaften der Objektart
			System.Collections.ArrayList eigenschaften = oArt.GibEigenschaften(true);
			foreach (Eigenschaft prop in eigenschaften) {
				if (prop.IstKuenstlich()) continue;
				if (prop.IstImplizit()) continue;
				eTyp typ = prop.GibTyp();
				// Inserting at the front keeps the outermost property at the end of eigList, which
				// GibEigenschaftsEnumerator uses as root. Example: the top-level call starts with
				// [] and property P gives [P]; if P leads into a conceptual type with property Q,
				// the list becomes [Q, P] and the root stays P.
				eigList.Insert(0, prop);
				// Property types not listed here write nothing and leave ok unchanged.
				switch (typ) {
					case eTyp.Datentyp_Zeichenkette:
					case eTyp.Datentyp_Ganzzahl:
					case eTyp.Datentyp_Gleitkommazahl:
					case eTyp.Datentyp_Vorkommastellen:
					case eTyp.Datentyp_Boolsch:
					case eTyp.Datentyp_Wertebereich:
					case eTyp.Datentyp_PositiveGanzzahl:
						ok = VerarbeiteBasisdatentyp(profil, oArt, prop, typ, eigList, bKompakt, bVerbose, sw, indent, indent2);
						break;
					case eTyp.Datentyp_Binaerdaten:
						ok = VerarbeiteBinaerdaten(profil, oArt, prop, eigList, oaList, bKompakt, bVerbose, sw, indent, indent2);
						break;
					case eTyp.Datentyp_Geometrie:
						ok = VerarbeiteGeometrie(profil, oArt, prop, eigList, oaList, bKompakt, bVerbose, sw, indent, indent2);
						break;
					case eTyp.Datentyp_Relation:
						ok = VerarbeiteRelation(profil, oArt, prop, eigList, oaList, bKompakt, bVerbose, sw, indent, indent2);
						break;
				} // switch
				// Pops the property pushed above, so the caller and the next property see eigList
				// as it was.
				eigList.RemoveAt(0);
			}
			oaList.Remove(oArt);
			return ok;
		}

		/// <summary>
		/// Writes the relation line with its cardinality, then in verbose mode one line per
		/// candidate target type marked as admitted or forbidden. It then expands the admitted key
		/// tables and conceptual types. Admitted ordinary object types get no further output.
		/// </summary>
		private static bool VerarbeiteRelation(Profil profil, Objektart oArt, Eigenschaft prop,
			System.Collections.Generic.List<Eigenschaft> eigList,
			System.Collections.Generic.List<Objektart> oArtList,
			bool bKompakt, bool bVerbose, StreamWriter sw, String indent, String indent2) {
			Oklabi_NET.Version vers = oArt.GibVersion();
			// In formal modelling only the non-inverse side of a relation is reported, so each
			// pair appears once.
			if (vers.GibModellierung() == eModellierung.Formal && prop.IstInvers()) {
				// Die Verarbeitung erfolgt von der komplementären Relation
				return (true);
			}
			Objektart assoziation = prop.GibAssoziation();
			if (vers.GibModellierung() == eModellierung.Fachlich && assoziation.GibSchemaname().Contains("Geometrieschema")) {
				// Hier gibt es keine Unterklassen
				return true;
			}
			Eigenschaft rootProperty;
			Enumerator eigEnum = GibEigenschaftsEnumerator(eigList, profil, out rootProperty);
			// When IstInEnumerator reports prop within the root enumerator, cardinality and
			// admission are asked of the profile in the context of the outer property; otherwise
			// they are asked for prop alone.
			bool relationInEnum = IstInEnumerator(eigEnum, prop, eigList);
			string propText = prop.GibName();
			ArrayList kard = relationInEnum ? profil.GibKardinalitaet(eigEnum) : profil.GibKardinalitaet(prop);
			// kard must hold exactly two entries, lower and upper, and an upper of int.MaxValue
			// prints as "*". Example: [0, int.MaxValue] gives "name  (0 : *)", and [1, 1] gives
			// "name  (1 : 1)". A null or differently sized list gives "(? : ?)".
			if (kard == null || kard.Count != 2) propText += "  (? : ?)";
			else propText += "  (" + kard[0].ToString() + " : " + ((int)kard[1] == int.MaxValue ? "*" : kard[1].ToString()) + ")";
			sw.WriteLine(indent + indent2 + propText);
			// Alle Unterklassen der Objektart zusammentragen
			System.Collections.Generic.List<Objektart> oaliste = new System.Collections.Generic.List<Objektart>();
			ArrayList alleUnterklassen = new ArrayList();
			// For this association the candidate list holds only prop.GibObjektart() instead of
			// the association's subclasses.
			if (object.Equals("historisches_Objekt", assoziation.GibName())) {
				// Das bedeutet, es kann jede beliebige Unterklasse erlaubt sein.
				alleUnterklassen.Add(prop.GibObjektart());
			} else {
				GibAlleUnterklassen(assoziation, ref alleUnterklassen);
			}
			// Unterscheidung nach Enum für diese Eigenschaft und ohne Kenntnis des Enums
			bool zugelassen = relationInEnum ? profil.IstZugelassen(assoziation, eigEnum) : profil.IstZugelassen(assoziation, prop);
			// The association itself goes to the front of the candidate list only when it is
			// admitted, so it is listed first. When it is not admitted, it is reported here in
			// verbose mode, and only if it is instantiable.
			if (zugelassen) {
				// Die Relation zu dieser Objektart ist zugelassen. Andere Relationen nicht im Profil
				alleUnterklassen.Insert(0, assoziation);
			} else if (bVerbose && assoziation.IstInstanzierbar()) {
				// Warnung, dass die Objektart nicht in einer Relation erlaubt ist
				string msg = "  verboten: " + (assoziation.IstSchluesseltabelle() ? "Schlüsseltabelle " : (assoziation.IstKonzeptionell() ? "komplexer Datentyp " : "Objektart ")) + assoziation.GibName();
				sw.WriteLine(indent + indent2 + msg);
			}
			// Each candidate is checked again for admission. Admitted ones are collected in
			// oaliste for expansion below.
			foreach (Objektart uklasse in alleUnterklassen) {
				string einleitung = null;
				zugelassen = relationInEnum ? profil.IstZugelassen(uklasse, eigEnum) : profil.IstZugelassen(uklasse, prop);
				if (zugelassen) {
					oaliste.Add(uklasse);
					einleitung = "  erlaubt:  ";
				} else if (bVerbose && uklasse.IstInstanzierbar()) {
					// Warnung, dass die Objektart nicht in einer Relation erlaubt ist
					einleitung = "  verboten: ";
				}
				// Lines are written only in verbose mode. A candidate that is neither admitted nor
				// instantiable has einleitung null and gets no line.
				if (bVerbose && (einleitung != null)) {
					string msg = einleitung + (uklasse.IstSchluesseltabelle() ? "Schlüsseltabelle " : (uklasse.IstKonzeptionell() ? "komplexer Datentyp " : "Objektart ")) + uklasse.GibName();
					sw.WriteLine(indent + indent2 + msg);
				}
			}
			// Expansion happens after all candidate lines, so the nested output follows the
			// complete admitted/forbidden list.
			foreach (Objektart obArt in oaliste) {
				if (obArt.IstSchluesseltabelle()) {
					if (!VerarbeiteSchlüsseltabelle(profil, obArt, prop, eigList, bKompakt, bVerbose, sw, indent, indent2)) return (false);
				} else {
					// Da für jede Objektart mindestens 1 Basisdatentyp definiert ist, ist eine Objektart auch ein zusammengesetzter Datentyp
					bool konzeptionell = obArt.IstKonzeptionell();
					// Only conceptual types are expanded. The expansion gets the same eigList, so
					// nested properties keep the outer root property, and a four-space deeper
					// indent. A false result from any nested call ends this relation with false.
					if (konzeptionell && !Verarbeite(profil, obArt,
						konzeptionell ? eigList : new System.Collections.Generic.List<Eigenschaft>(),
						oArtList, bKompakt, bVerbose, sw, indent + "    ", indent2))
						return (false);
				}
			}
			return true;
		}

		/// <summary>
		/// Writes the key values of key table oa through SchreibeSchlüssel with three extra spaces
		/// of indent. Either the property or the root enumerator is passed, never both, depending
		/// on whether prop lies in that enumerator. Always returns true.
		/// </summary>
		private static bool VerarbeiteSchlüsseltabelle(Profil profil, Objektart oa, Eigenschaft prop,
			System.Collections.Generic.List<Eigenschaft> eigList,
			bool bKompakt, bool bVerbose, StreamWriter sw, String indent, String indent2) {
			Eigenschaft rootProperty;
			Enumerator eigEnum = GibEigenschaftsEnumerator(eigList, profil, out rootProperty);
			bool propInEnum = IstInEnumerator(eigEnum, prop, eigList);
			SchreibeSchlüssel(bKompakt, bVerbose, profil, oa, propInEnum ? null : prop, propInEnum ? eigEnum : null, sw, indent + "   ");
			return (true);
		}

		/// <summary>
		/// Builds one line with name, cardinality and data type. Range, digits, length or pattern
		/// are added only where the profile's values differ from the property's own model values.
		/// Strings and booleans get no additions. An unhandled type returns false without writing.
		/// </summary>
		private static bool VerarbeiteBasisdatentyp(Profil profil, Objektart oa, Eigenschaft prop, eTyp typ,
			System.Collections.Generic.List<Eigenschaft> eigList,
			bool bKompakt, bool bVerbose, StreamWriter sw, String indent, String indent2) {
			Eigenschaft rootProperty;
			Enumerator eigEnum = GibEigenschaftsEnumerator(eigList, profil, out rootProperty);
			bool propInEnum = IstInEnumerator(eigEnum, prop, eigList);
			Objektart fachd = prop.GibFachdatentyp();
			System.Collections.Generic.List<string> werte = new System.Collections.Generic.List<string>(2);
			string a = "", b = "";
			string propText = prop.GibName();
			ArrayList kard = propInEnum ? profil.GibKardinalitaet(eigEnum) : profil.GibKardinalitaet(prop);
			if (kard == null || kard.Count != 2) propText += "  (? : ?)";
			else propText += "  (" + kard[0].ToString() + " : " + ((int)kard[1] == int.MaxValue ? "*" : kard[1].ToString()) + ")";
			propText += " Datentyp " + Umgebung.GibTextZuWert(eAufzaehlungen.tDatentyp, (int)typ);
			switch (typ) {
				case eTyp.Datentyp_Zeichenkette:
					break;
				case eTyp.Datentyp_Ganzzahl: {
						ArrayList uG = propInEnum ? profil.GibUntergrenze(eigEnum) : profil.GibUntergrenze(prop);
						ArrayList oG = propInEnum ? profil.GibObergrenze(eigEnum) : profil.GibObergrenze(prop);
						bool abweichend = false;
						ArrayList pUG = prop.GibUntergrenze();
						// A bound is a two-element list of value and a flag; a true flag prints a
						// round bracket, i.e. an excluded limit. Lower bounds are compared first.
						// Upper bounds are compared only when the lower bounds match, and any
						// difference sets abweichend.
						if (object.Equals(pUG[0], uG[0]) && object.Equals(pUG[1], uG[1])) {
							pUG = prop.GibObergrenze();
							if (!object.Equals(pUG[0], oG[0]) || !object.Equals(pUG[1], oG[1])) abweichend = true;
						} else abweichend = true;
						if (abweichend) {
							// int.MinValue and int.MaxValue mean unbounded and print as "*". For
							// the Fachdatentyp "Jahr" they print as 1900 and 2099 instead.
							// Example: lower [0, false] and upper [int.MaxValue, true] give "
							// Bereich: [0 : *)".
							bool unendlichUnten = object.Equals(uG[0], int.MinValue), unendlichOben = object.Equals(oG[0], int.MaxValue);
							a = (bool)uG[1] ? "(" : "["; b = (bool)oG[1] ? ")" : "]";
							if (unendlichUnten) {
								if (fachd != null && fachd.GibName().Equals("Jahr")) werte.Add("1900"); else werte.Add("*");
							} else werte.Add(uG[0].ToString());
							if (unendlichOben) {
								if (fachd != null && fachd.GibName().Equals("Jahr")) werte.Add("2099"); else werte.Add("*");
							} else werte.Add(oG[0].ToString());
							// Nothing is appended when both ends are "*".
							if (!object.Equals(werte[0], "*") || !object.Equals(werte[1], "*")) propText += " Bereich: " + a + werte[0] + " : " + werte[1] + b;
						}
						break;
					}
				case eTyp.Datentyp_PositiveGanzzahl: {
						ArrayList uG = propInEnum ? profil.GibUntergrenze(eigEnum) : profil.GibUntergrenze(prop);
						ArrayList oG = propInEnum ? profil.GibObergrenze(eigEnum) : profil.GibObergrenze(prop);
						bool abweichend = false;
						ArrayList pUG = prop.GibUntergrenze();
						if (object.Equals(pUG[0], uG[0]) && object.Equals(pUG[1], uG[1])) {
							pUG = prop.GibObergrenze();
							if (!object.Equals(pUG[0], oG[0]) || !object.Equals(pUG[1], oG[1])) abweichend = true;
						} else abweichend = true;
						if (abweichend) {
							// Here 0 and UInt64.MaxValue mark unbounded ends. object.Equals
							// matches only when the boxed bound is itself a UInt64.
							bool unendlichUnten = object.Equals(uG[0], (UInt64)0), unendlichOben = object.Equals(oG[0], UInt64.MaxValue);
							a = (bool)uG[1] ? "(" : "["; b = (bool)oG[1] ? ")" : "]";
							if (unendlichUnten) werte.Add("*"); else werte.Add(uG[0].ToString());
							if (unendlichOben) werte.Add("*"); else werte.Add(oG[0].ToString());
							if (!object.Equals(werte[0], "*") || !object.Equals(werte[1], "*")) propText += " Bereich: " + a + werte[0] + " : " + werte[1] + b;
						}
						break;
					}
				case eTyp.Datentyp_Gleitkommazahl: {
						ArrayList uG = propInEnum ? profil.GibUntergrenze(eigEnum) : profil.GibUntergrenze(prop);
						ArrayList oG = propInEnum ? profil.GibObergrenze(eigEnum) : profil.GibObergrenze(prop);
						int stellen = propInEnum ? profil.GibLaenge(eigEnum) : profil.GibLaenge(prop);
						// For floats the profile's digit count is compared first. The bounds are
						// compared only when the digit counts match.
						bool abweichend = (stellen != prop.GibLaenge());
						if (!abweichend) {
							ArrayList pUG = prop.GibUntergrenze();
							if (object.Equals(pUG[0], uG[0]) && object.Equals(pUG[1], uG[1])) {
								pUG = prop.GibObergrenze();
								if (!object.Equals(pUG[0], oG[0]) || !object.Equals(pUG[1], oG[1])) abweichend = true;
							} else abweichend = true;
						}
						if (abweichend) {
							// float.MinValue and float.MaxValue mark unbounded ends. The bounds
							// are unboxed as float, so the list must hold float values.
							bool unendlichUnten = object.Equals(uG[0], float.MinValue), unendlichOben = object.Equals(oG[0], float.MaxValue);
							a = (bool)uG[1] ? "(" : "["; b = (bool)oG[1] ? ")" : "]";
							// A digit count from 1 to 15 rounds with Math.Round and formats as
							// {0:Fn}. A count of 0 uses {0:F}, which takes the culture's default
							// decimals, and any other count uses {0}. Example: count 3 with lower
							// [0.5, false] and upper unbounded gives "[0.500 : *" plus the upper
							// bracket, with the separator taken from MyCultureInfo.
							bool gerundet = (stellen > 0 && stellen < 16);
							string fmt = "{0";
							if (gerundet) fmt += ":F" + stellen.ToString() + "}"; else if (stellen == 0) fmt += ":F}"; else fmt += "}";
							if (unendlichUnten) werte.Add("*"); else werte.Add(String.Format(MyCultureInfo, fmt, gerundet ? Math.Round((double)(float)uG[0], stellen) : (float)uG[0]));
							if (unendlichOben) werte.Add("*"); else werte.Add(String.Format(MyCultureInfo, fmt, gerundet ? Math.Round((double)(float)oG[0], stellen) : (float)oG[0]));
							// The digit count is printed only when it caused rounding.
							if (gerundet) propText += " Stellen: " + stellen.ToString();
							if (!object.Equals(werte[0], "*") || !object.Equals(werte[1], "*")) propText += " Bereich: " + a + werte[0] + " : " + werte[1] + b;
						}
						break;
					}
				// Same logic as the float case, but with double values and double.MinValue and
				// double.MaxValue as unbounded markers.
				case eTyp.Datentyp_Wertebereich: {
						ArrayList uG = propInEnum ? profil.GibUntergrenze(eigEnum) : profil.GibUntergrenze(prop);
						ArrayList oG = propInEnum ? profil.GibObergrenze(eigEnum) : profil.GibObergrenze(prop);
						int stellen = propInEnum ? profil.GibLaenge(eigEnum) : profil.GibLaenge(prop);
						bool abweichend = (stellen != prop.GibLaenge());
						if (!abweichend) {
							ArrayList pUG = prop.GibUntergrenze();
							if (object.Equals(pUG[0], uG[0]) && object.Equals(pUG[1], uG[1])) {
								pUG = prop.GibObergrenze();
								if (!object.Equals(pUG[0], oG[0]) || !object.Equals(pUG[1], oG[1])) abweichend = true;
							} else abweichend = true;
						}
						if (abweichend) {
							bool unendlichUnten = object.Equals(uG[0], double.MinValue), unendlichOben = object.Equals(oG[0], double.MaxValue);
							a = (bool)uG[1] ? "(" : "["; b = (bool)oG[1] ? ")" : "]";
							bool gerundet = (stellen > 0 && stellen < 16);
							string fmt = "{0";
							if (gerundet) fmt += ":F" + stellen.ToString() + "}"; else if (stellen == 0) fmt += ":F}"; else fmt += "}";
							if (unendlichUnten) werte.Add("*"); else werte.Add(String.Format(MyCultureInfo, fmt, gerundet ? Math.Round((double)uG[0], stellen) : (double)uG[0]));
							if (unendlichOben) werte.Add("*"); else werte.Add(String.Format(MyCultureInfo, fmt, gerundet ? Math.Round((double)oG[0], stellen) : (double)oG[0]));
							if (gerundet) propText += " Stellen: " + stellen.ToString();
							if (!object.Equals(werte[0], "*") || !object.Equals(werte[1], "*")) propText += " Bereich: " + a + werte[0] + " : " + werte[1] + b;
						}
						break;
					}
				case eTyp.Datentyp_Boolsch:
					break;
				// Length is reported when either the maximum or the minimum differs from the
				// model. A maximum of int.MaxValue or 0 prints as "*". Example: minimum 1 and
				// maximum 0 give " Länge: [1,*]".
				case eTyp.Datentyp_Vorkommastellen: {
						bool variableLänge = prop.HatVariableLaenge();
						int länge = propInEnum ? profil.GibLaenge(eigEnum) : profil.GibLaenge(prop);
						int längeMin = propInEnum ? profil.GibLaengeMin(eigEnum) : profil.GibLaengeMin(prop);
						string muster = propInEnum ? profil.GibMuster(eigEnum) : profil.GibMuster(prop);
						bool abweichend = (prop.GibLaenge() != länge);
						if (!abweichend) abweichend = (prop.GibLaengeMin() != längeMin);
						if (abweichend) {
							propText += " Länge: [" + längeMin.ToString() + "," + ((länge == int.MaxValue) || (länge == 0) ? "*" : länge.ToString()) + "]";
						}
						// String inequality compares content, so a pattern is added only when the
						// profile's text differs.
						if (muster != prop.GibMuster()) propText += " Muster: " + muster;
						break;
					}
				// Reached only for types that Verarbeite does not route here. No line is written.
				default:
					return (false);
			}
			sw.WriteLine(indent + indent2 + propText);
			return (true);
		}

		/// <summary>
		/// Writes name, cardinality and the text for the property's unit. eigList is used only to
		/// find the root enumerator for the cardinality. Always returns true.
		/// </summary>
		private static bool VerarbeiteGeometrie(Profil profil, Objektart oa, Eigenschaft prop, 
			System.Collections.Generic.List<Eigenschaft> eigList,
			System.Collections.Generic.List<Objektart> oArtList,
			bool bKompakt, bool bVerbose, StreamWriter sw, String indent, String indent2) {
			Eigenschaft rootProperty;
			Enumerator eigEnum = GibEigenschaftsEnumerator(eigList, profil, out rootProperty);
			bool propInEnum = IstInEnumerator(eigEnum, prop, eigList);
			System.Collections.Generic.List<string> werte = new System.Collections.Generic.List<string>(2);
			string propText = prop.GibName();
			eEinheitTyp einheit = prop.GibEinheit();
			ArrayList kard = propInEnum ? profil.GibKardinalitaet(eigEnum) : profil.GibKardinalitaet(prop);
			if (kard == null || kard.Count != 2) propText += "  (? : ?)";
			else propText += "  (" + kard[0].ToString() + " : " + ((int)kard[1] == int.MaxValue ? "*" : kard[1].ToString()) + ")";
			propText += " Datentyp Geometrie " + Umgebung.GibTextZuWert(eAufzaehlungen.tEinheit, (int)einheit);
			sw.WriteLine(indent + indent2 + propText);
			return (true);
		}

		/// <summary>
		/// Writes name, cardinality and the binary data type label in one line. Always returns
		/// true.
		/// </summary>
		private static bool VerarbeiteBinaerdaten(Profil profil, Objektart oa, Eigenschaft prop,
			System.Collections.Generic.List<Eigenschaft> eigList,
			System.Collections.Generic.List<Objektart> oArtList,
			bool bKompakt, bool bVerbose, StreamWriter sw, String indent, String indent2) {
			Eigenschaft rootProperty;
			Enumerator eigEnum = GibEigenschaftsEnumerator(eigList, profil, out rootProperty);
			bool propInEnum = IstInEnumerator(eigEnum, prop, eigList);
			System.Collections.Generic.List<string> werte = new System.Collections.Generic.List<string>(2);
			string propText = prop.GibName();
			ArrayList kard = propInEnum ? profil.GibKardinalitaet(eigEnum) : profil.GibKardinalitaet(prop);
			if (kard == null || kard.Count != 2) propText += "  (? : ?)";
			else propText += "  (" + kard[0].ToString() + " : " + ((int)kard[1] == int.MaxValue ? "*" : kard[1].ToString()) + ")";
			propText += " Datentyp Binaerdaten ";
			sw.WriteLine(indent + indent2 + propText);
			return (true);
		}

		/// <summary>
		/// Determines an enumerator for an enum-valued property.
		/// </summary>
		/// <param name="eigList">The list of 'incoming' properties. Only the last one is used
		/// as root property.</param>
		/// <param name="prof">A valid profile to determine the enumerator.</param>
		/// <param name="rootProperty">The root property the sought enumerator is attached to.</param>
		public static Enumerator GibEigenschaftsEnumerator(System.Collections.Generic.List<Eigenschaft> eigList, Profil prof, out Eigenschaft rootProperty) {
			rootProperty = null;
			// Returns null when either argument is null. With an empty list, rootProperty stays
			// null and the result is null.
			if (eigList == null || prof == null) return (null);
			Enumerator eigEnum = null;
			if (eigList.Count > 0) {
				// The last element is the earliest pushed property, because Verarbeite inserts at
				// the front.
				rootProperty = eigList[eigList.Count - 1];
			}
			if (rootProperty != null) {
				eigEnum = prof.GibEigenschaften(rootProperty);
			}
			return (eigEnum);
		}

		private void ErzeugeNeu(object sender, EventArgs e) {
			// Rebuilds the display from objektListe, with both further arguments null.
			InitialisiereDarstellung(objektListe, null, null);
		}

		private void ExplorerDialogBaumBeforeExpand(object sender, TreeViewCancelEventArgs e) {
			// Builds the next tree level only when a node is about to expand.
			ErstelleNächsteEbene(0, e.Node);
		}

		protected override void Editiere(object o, EventArgs a) {
			// Editing from the list therefore only selects the matching tree node.
			Zeige(o, a);
		}

		/// <summary>
		/// Wählt im Objektbaum den Knoten zu dem im Register gewählten Fachobjekt.
		/// </summary>
		protected override void Zeige(object o, EventArgs a) {
			// Acts only when the register list has focus and exactly one item is selected. Its tag
			// must be a Fachobjekt whose tree node can be found.
			if (explorerDialogRegister.Focused) {
				if (explorerDialogRegister.SelectedItems.Count == 1) {
					ListViewItem item = explorerDialogRegister.SelectedItems[0];
					if (item != null) {
						if (NavigatorObjekt.PrüfeTyp(item.Tag, typeof(Fachobjekt))) {
							// Zu diesem Fachobjekt den Knoten im Objektbaum finden
							TreeNode knoten = FindeKnoten(item.Tag);
							if (knoten != null) explorerDialogBaum.SelectedNode = knoten;
						}
					}
				}
			}
		}

		/// <summary>
		/// Liefert die selektierten Fachobjekte. Feldelemente ohne Fachobjekt sind null.
		/// Ist kein Fachobjekt selektiert, liefert diese Methode null.
		/// </summary>
		private Fachobjekt[] GibSelektierteFachobjekte() {
			// With the register focused, the array has one slot per selected item. The Fachobjekte
			// are packed at the front in selection order and nulls fill the rest. Example: three
			// items with the middle one not a Fachobjekt give [A, C, null]. With the tree focused
			// on a Fachobjekt node the array has one element. In every other case the result is
			// null.
			Fachobjekt[] result = null;
			if (explorerDialogRegister.Focused) {
				if (explorerDialogRegister.SelectedItems.Count > 0) {
					result = new Fachobjekt[explorerDialogRegister.SelectedItems.Count];
					int index = 0;
					foreach (ListViewItem item in explorerDialogRegister.SelectedItems) {
						if (NavigatorObjekt.PrüfeTyp(item.Tag, typeof(Fachobjekt))) {
							result[index++] = (Fachobjekt)item.Tag;
						}
					}
					while (index < explorerDialogRegister.SelectedItems.Count) {
						result[index++] = null;
					}
				}
			} else if (explorerDialogBaum.Focused && (explorerDialogBaum.SelectedNode != null)) {
				if (NavigatorObjekt.PrüfeTyp(explorerDialogBaum.SelectedNode.Tag, typeof(Fachobjekt))) {
					result = new Fachobjekt[] { (Fachobjekt)explorerDialogBaum.SelectedNode.Tag };
				}
			}
			return result;
		}

		#region Kontextmenü
		private void KontextMenüPopup(object sender, CancelEventArgs e) {
			// Equality with Shift|Control means any further modifier, such as Alt, keeps the area
			// entry hidden.
			bool neuFläche = (Control.ModifierKeys == (Keys.Shift | Keys.Control));
			Objektart oart = null;
			Eigenschaft prop = null;
			Fachobjekt fobj = null;
			Profil editProf = EditiertesProfil;
			targetNode = null;
			targetItem = null;
			targetObject = null;
			// Every menu entry is hidden before the checks below. The cast in foreach requires
			// each entry to be a ToolStripMenuItem.
			foreach (ToolStripMenuItem item in explorerDialogKontextMenü.Items)
				item.Available = false;
			kontextMenuNeuRelation.Available = false;
			kontextMenuNeuPunkt.Available = false;
			kontextMenuNeuLinie.Available = false;
			kontextMenuNeuRelation.Tag = null;
			kontextMenuNeuFläche.Available = false;
			int registerListItemCount = explorerDialogRegister.SelectedItems.Count;
			TreeNode selTreeNode = explorerDialogBaum.SelectedNode;
			object selBaumTag = selTreeNode != null ? selTreeNode.Tag : null;
			ProfilEintrag selBaumEintrag = null;
			EintragArt selBaumListeEintrag = EintragArt.Unbekannt;
			// A ProfilEintrag tag is unwrapped to its Eintrag for the type checks, and its Typ is
			// kept for the entry-kind checks. Only the first selected list item is examined this
			// way.
			if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(ProfilEintrag))) {
				selBaumEintrag = selBaumTag as ProfilEintrag;
				selBaumTag = selBaumEintrag.Eintrag;
				selBaumListeEintrag = selBaumEintrag.Typ;
			}
			ListViewItem selRegisterTag = (registerListItemCount > 0) ? explorerDialogRegister.SelectedItems[0] : null;
			object selListeTag = (selRegisterTag != null) ? selRegisterTag.Tag : null;
			ProfilEintrag selListeEintrag = null;
			EintragArt selListeListeEintrag = EintragArt.Unbekannt;
			if (NavigatorObjekt.PrüfeTyp(selListeTag, typeof(ProfilEintrag))) {
				selListeEintrag = selListeTag as ProfilEintrag;
				selListeTag = selListeEintrag.Eintrag;
				selListeListeEintrag = selListeEintrag.Typ;
			}
			if (explorerDialogRegister.Focused) {
				if (editProf == null) { // Anzeige welche Objekte und Relation geändert werden können
					// Tree on a Fachobjekt and one list property. A relation remembers the target
					// type for the new-relation entry at the end. A writable property with values
					// offers reset. Otherwise the mark toggle is offered.
					if ((registerListItemCount == 1) && NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(Fachobjekt)) && NavigatorObjekt.PrüfeTyp(selListeTag, typeof(Eigenschaft))) {
						fobj = (Fachobjekt)selBaumTag;
						prop = (Eigenschaft)selListeTag;
						eTyp typ = prop.GibTyp();
						if (typ == eTyp.Datentyp_Relation) {
							oart = prop.GibAssoziation();
						} else if (!prop.IstKuenstlich() && !prop.IstNurLesbar() && fobj.Gib(prop.GibName()).GibAnzahl() > 0) {
							kontextMenuSetzeZurück.Available = true;
							targetItem = selRegisterTag;
						} else if ((markiertItems == null) || !markiertItems.ContainsKey(fobj)) {
							kontextMenuExportiere.Available = bAllowAddOns;
							kontextMenuExportiere.Text = "Markiere";
							targetObject = fobj;
							targetNode = selTreeNode;
						} else if ((markiertItems != null) && markiertItems.ContainsKey(fobj)) {
							kontextMenuExportiere.Available = bAllowAddOns;
							kontextMenuExportiere.Text = "Entferne Markierung";
							targetObject = fobj;
							targetNode = selTreeNode;
						}
					} else if ((registerListItemCount > 0) && NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(Eigenschaft)) && NavigatorObjekt.PrüfeTyp(selListeTag, typeof(Fachobjekt))) {
						prop = (Eigenschaft)selBaumTag;
						fobj = (Fachobjekt)selListeTag;
						eTyp typ = prop.GibTyp();
						if (typ == eTyp.Datentyp_Relation) { // Editieren noch nicht in Sammlung möglich
							kontextMenuLöscheRelation.Available = true;
							targetItem = explorerDialogRegister.SelectedItems[0];
						}
					}
				} else { // Anzeige was geändert werden kann im Profil, nur bei einer Markierung
					// When a profile is being edited, the tree tag type and entry kind together
					// with the list tag type decide which toggle or remove entry is offered.
					if (registerListItemCount > 0) {
						if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(SortedList)) && NavigatorObjekt.PrüfeTyp(selListeTag, typeof(StatusListe))) {
							kontextMenuOaToggle.Available = bAllowProfileEdit;
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(ArrayList)) && (selBaumListeEintrag == EintragArt.KoordRefSys) && NavigatorObjekt.PrüfeTyp(selListeTag, typeof(eKoordRefSys))) {
							kontextMenuSrsRemove.Available = bAllowProfileEdit;
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(ArrayList)) && (selBaumListeEintrag == EintragArt.FblVersion) && NavigatorObjekt.PrüfeTyp(selListeTag, typeof(FblVersion))) {
							kontextMenuFbvRemove.Available = bAllowProfileEdit;
						}
					}
				}
			} else if (explorerDialogBaum.Focused) {
				if (explorerDialogBaum.SelectedNode != null) {
					if (editProf == null) { // Anzeige welche Objekte und Relation geändert werden können
						// A string tag is treated as an object ID. Each root subtree is searched
						// until SucheKnotenPerID finds a node, and "go there" is shown only on a
						// hit.
						if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(string))) {
							string id = (string)selBaumTag;
							// Knoten zur ID im Objektbaum suchen
							targetNode = null;
							foreach (TreeNode node in explorerDialogBaum.Nodes) {
								targetNode = SucheKnotenPerID(node, id);
								if (targetNode != null) {
									break;
								}
							}
							if (targetNode != null) kontextMenuGeheDorthin.Available = true;
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(Fachobjekt))) {
							fobj = (Fachobjekt)selBaumTag;
							targetNode = selTreeNode;
							targetObject = fobj;
							// Markierung hinzufügen/entfernen
							if ((markiertItems == null) || !markiertItems.ContainsKey(fobj)) {
								kontextMenuExportiere.Available = bAllowAddOns;
								kontextMenuExportiere.Text = "Markiere";
							} else if ((markiertItems != null) && markiertItems.ContainsKey(fobj)) {
								kontextMenuExportiere.Available = bAllowAddOns;
								kontextMenuExportiere.Text = "Entferne Markierung";
							}
							kontextMenuLöscheObjekt.Available = true;
						}
					} else { // Anzeige was geändert werden kann im Profil, nur bei einer Markierung
						if (selBaumListeEintrag == EintragArt.KannNeu) {
							kontextMenuKtAdd.Available = bAllowProfileEdit;
							kontextMenuKtClose.Available = bAllowProfileEdit;
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(Fachobjekt))) {
							Objektart sobArt = (selBaumTag as Fachobjekt).GibObjektart();
							if (sobArt.IstSchluesseltabelle()) {
								if (sobArt.IstErweiterbar()) {
									kontextMenuKtRemove.Available = bAllowProfileEdit;
								}
								kontextMenuKtToggle.Available = bAllowProfileEdit;
							}
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(SortedList))) {
							// && binds tighter than ||, so the toggle is offered when
							// bAllowProtected is set or the node text contains none of the three
							// substrings.
							if (bAllowProtected || (selTreeNode.Text.IndexOf("Datentypen") < 0) && (selTreeNode.Text.IndexOf("sseltabellen") < 0) && (selTreeNode.Text.IndexOf("Schema Basis") < 0))
								kontextMenuSchemaToggle.Available = bAllowProfileEdit;
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(Objektart))) {
							Objektart objektArt = (Objektart)selBaumTag;
							kontextMenuOaToggle.Available = bAllowProfileEdit;
							if (bAllowProfileEdit) {
								// Under a node whose tag wraps a property, the toggle is offered
								// only for non-conceptual object types that IstZugelassen admits.
								if (NavigatorObjekt.PrüfeTyp(selTreeNode.Parent.Tag, typeof(ProfilEintrag)) && NavigatorObjekt.PrüfeTyp((selTreeNode.Parent.Tag as ProfilEintrag).Eintrag, typeof(Eigenschaft))) {
									kontextMenuOaToggle.Available = (!objektArt.IstKonzeptionell() && IstZugelassen(objektArt));
								}
							}
							if (objektArt.IstSchluesseltabelle()) {
								if (objektArt.IstErweiterbar()) {
									kontextMenuKtAdd.Available = bAllowProfileEdit;
								}
							}
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(ArrayList)) && (selTreeNode.Text == "Koordinatenreferenzsystem")) {
							if ((Tool != null) && (bAllowProfileEdit)) {
								bool fehlt = true;
								// An entry added earlier is found by its text and shown again. It
								// is built by Tool only when missing, so repeated popups do not
								// add duplicates.
								foreach (ToolStripMenuItem item in explorerDialogKontextMenü.Items) {
									if (item.Text == "Koordinatenreferenzsystem...") {
										item.Available = true;
										fehlt = false;
										break;
									}
								}
								if (fehlt) explorerDialogKontextMenü.Items.Add(Tool.GibKoordRefSystemAuswahlmenü(sender, e));
							}
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(ArrayList)) && (selTreeNode.Text == "Fachbedeutungen")) {
							if ((Tool != null) && (bAllowProfileEdit)) {
								bool fehlt = true;
								foreach (ToolStripMenuItem item in explorerDialogKontextMenü.Items) {
									if (item.Text == "Fachbedeutungen...") {
										item.Available = true;
										fehlt = false;
										break;
									}
								}
								if (fehlt) explorerDialogKontextMenü.Items.Add(Tool.GibFblVersionAuswahlmenü(sender, e));
							}
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(eKoordRefSys))) {
							kontextMenuSrsRemove.Available = bAllowProfileEdit;
						} else if (NavigatorObjekt.PrüfeTyp(selBaumTag, typeof(FblVersion))) {
							kontextMenuFbvRemove.Available = bAllowProfileEdit;
						}
					}
				} else if (editProf == null) {
					// Ohne gewählten Knoten können neue Objekte angelegt werden
					if ((Tool != null) && (!Tool.IstProfilEditor)) {
						// With no node selected outside the profile editor, new objects can be
						// created. The area entry is shown only with Shift+Ctrl.
						kontextMenuNeu.Available = true;
						kontextMenuNeuPunkt.Available = true;
						kontextMenuNeuLinie.Available = true;
						kontextMenuNeuFläche.Available = neuFläche;
					}
				}
			}
			// Only the relation case of the register branch sets all three values. The Tag carries
			// object, property and target type for the click handler.
			if ((oart != null) && (fobj != null) && (prop != null) && (editProf == null)) {
				kontextMenuNeu.Available = true;
				kontextMenuNeuRelation.Tag = new object[] { fobj, prop, oart };
				kontextMenuNeuRelation.Available = true;
			}
			// The menu opens if any entry is visible. Otherwise the popup is cancelled, so an
			// empty menu never shows.
			foreach (ToolStripMenuItem item in explorerDialogKontextMenü.Items)
				if (item.Available) {
					e.Cancel = false;
					return;
				}
			e.Cancel = true;
		}
		#endregion
	} // class

} // namespace
