/*
 * Generates random test values for the properties of a Fachobjekt, inside a plugin that the host
 * lists in its plugin menu under the Testdaten group. VerarbeiteBasisdatentyp draws a scalar value
 * from the bounds, lengths and decimal places that the profil field gives. It asks for them either
 * for the property itself or, when the property belongs to the enumerator that
 * GibEigenschaftsEnumerator derives from eigList, for that enumerator. VerarbeiteDatum fills year,
 * day and month of an ASB_Datum object, and VerarbeiteGeometrie builds points, five-point lines
 * and closed rings through nextPoint. nextPoint walks randomly inside the window x1 to x2, y1 to
 * y2, keeping its position in the shared fields lastx and lasty between calls until pointCount
 * passes 100 and the walk restarts. Every random number comes from prms.Zufallswert, which is
 * handed a list holding the bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oklabi_NET;
using OKSTRAPlugin;
using OKSTRAWerkzeug;

namespace Testdaten
{
    public partial class Testdaten : OKSTRAPlugin.IPlugin
    {
        #region Implement interface

        #region Overrides
        // Erscheint im Plugin-Menü als Unterpunkt von der Gruppe
        public string Kategorie { get { return "Testdaten"; } }

        // Wird im Plugin-Menü, Unterpunkt von der Gruppe im Haupt-Plugin-Menü angezeigt
        public string Beschreibung { get { return "Erzeugen"; } }

        // Erscheint im Plugin-Menü als Hauptpunkt
        public string Gruppe { get { return "Testdaten"; } }

        // Erscheint im Plugin-Menü als Unterpunkte unterhalb von Gruppe
        public string[] Untergruppen { get { return new string[] { }; } }

        // Erlaubt das Plugin mehrfach aufzurufen
        public bool Multibestand { get { return true; } }

        /// <summary>
        /// Passed straight through to the parameter field with no copy or check on set; Ergebnis,
        /// Anzeige and Sichtbarkeit below work the same way with their own fields.
        /// </summary>
        public object[] Parameter { get { return parameter; } set { parameter = value; } }

        public object[] Ergebnis { get { return ergebnis; } set { ergebnis = value; } }

        public bool Anzeige { get { return anzeige; } set { anzeige = value; } }

        public bool Sichtbarkeit { get { return sichtbarkeit; } set { sichtbarkeit =value; } }

        #endregion

        #endregion

        #region Additional methods
        /// <summary>
        /// Draws one random value for the scalar property prop according to typ, adds it to fObj
        /// under the property's name and returns true. For any type not handled below it returns
        /// false and leaves fObj unchanged.
        /// </summary>
        bool VerarbeiteBasisdatentyp(Fachobjekt fObj, Eigenschaft prop, eTyp typ, List<Eigenschaft> eigList)
        {
            Eigenschaft rootProperty;
            // Only the enumerator is used here. It is null when eigList or profil is null or
            // eigList is empty, and then isInEnumerator decides between the two sources.
            Enumerator enumerator = GibEigenschaftsEnumerator(eigList, profil, out rootProperty);

            // Decides for every case below whether bounds, lengths and patterns are asked from
            // profil for the enumerator or for prop itself.
            bool isInEnumerator = Navigator.IstInEnumerator(enumerator, prop, eigList);
            AnyType value = null;

            string eigName = prop.GibName();
            // May be null; every special case keyed on its name (Jahr, ASB_Datum, ClockTime)
            // checks for null first.
            Objektart propObjektart = prop.GibFachdatentyp();

            switch (typ)
            {
                case eTyp.BOOLEAN:
                    
                    // Bounds 0 and 1 turn the random integer into a coin toss, where a drawn 1
                    // becomes true and 0 becomes false.
                    List<int> vBoolBounds = new List<int>(2);
                    vBoolBounds.Add(0);
                    vBoolBounds.Add(1);
                    // Created with true only to get a boolean AnyType; the drawn value overwrites
                    // it on the next line.
                    value = AnyType.Erzeuge(true);
                    value.Setze(prms.Zufallswert(vBoolBounds) == 1);
                    break;

                case eTyp.INTEGER:

                    List<int> vIntegerBounds = new List<int>(2);

                    // Each band is an ArrayList whose item 0 is the limit and item 1 a bool. When
                    // that bool is true the limit itself is excluded and the bound is moved inward
                    // by borderOffset.
                    ArrayList lowerBand = isInEnumerator ? profil.GibUntergrenze(enumerator) : profil.GibUntergrenze(prop);
                    ArrayList upperBand = isInEnumerator ? profil.GibObergrenze(enumerator) : profil.GibObergrenze(prop);
                    // A limit equal to int.MinValue or int.MaxValue counts as open, and a finite
                    // bound is chosen in its place.
                    bool infLower = object.Equals(lowerBand[0], int.MinValue);
                    bool infUpper = object.Equals(upperBand[0], int.MaxValue);
                    int borderOffset = 1;
                    if (infLower)
                    {
                        //Seonderbhandlung für Jahreszahlen
                        if (propObjektart != null &&
                            propObjektart.GibName().Equals("Jahr"))
                        {
                            // An open lower limit on a property whose Fachdatentyp is Jahr starts
                            // at 1900, so the years stay plausible.
                            vIntegerBounds.Add(1900);
                        }
                        else
                        {
                            // Otherwise the range starts 4711 below the upper limit, or at -4711
                            // when both limits are open, giving -4711 to 4711 in that case.
                            vIntegerBounds.Add((infUpper ? 0 : (int)upperBand[0]) - 4711);
                        }
                    }
                    else
                    {
                        // Example: a lower limit of 5 marked as excluded gives 6; marked as
                        // included it gives 5.
                        vIntegerBounds.Add(
                            (bool)lowerBand[1] ?
                                (int)lowerBand[0] + borderOffset :
                                (int)lowerBand[0]);
                    }
                    // Keeps the start inside the profile's limits. Example: Jahr with an open
                    // lower limit and an upper limit of 1850 would start at 1900 and is lowered to
                    // 1850.
                    if (vIntegerBounds[0] < (int)lowerBand[0])
                    {
                        vIntegerBounds[0] = (int)lowerBand[0];
                    }
                    else if (vIntegerBounds[0] > (int)upperBand[0])
                    {
                        vIntegerBounds[0] = (int)upperBand[0];
                    }
                    if (infUpper)
                    {
                        //Seonderbhandlung für Jahreszahlen
                        if (propObjektart != null &&
                            propObjektart.GibName().Equals("Jahr"))
                        {
                            // An open upper limit for Jahr ends at the current year.
                            vIntegerBounds.Add(DateTime.Now.Year);
                        }
                        else
                        {
                            // Example: a lower limit of 10 with an open upper limit gives an upper
                            // bound of 4721.
                            vIntegerBounds.Add((infLower ? 0 : (int)lowerBand[0]) + 4711);
                        }
                    }
                    else
                    {
                        // Example: an excluded upper limit of 100 becomes 99.
                        vIntegerBounds.Add(
                            (bool)upperBand[1] ?
                                (int)upperBand[0] - borderOffset :
                                (int)upperBand[0]);
                    }
                    // Clamps the end into the limits. Example: Jahr with lower limit 3000 and an
                    // open upper limit would end at the current year, below 3000, and is raised to
                    // 3000. Both bounds are then equal, so 3000 is used without a draw.
                    if (vIntegerBounds[1] > (int)upperBand[0])
                    {
                        vIntegerBounds[1] = (int)upperBand[0];
                    }
                    else if (vIntegerBounds[1] < (int)lowerBand[0])
                    {
                        vIntegerBounds[1] = (int)lowerBand[0];
                    }
                    // Einfach mal probieren,
                    // aber auf keinen Fall übstimmende Grenzen zulassen, da es sonst Fehler gibt
                    value = AnyType.Erzeuge(
                        vIntegerBounds[0] == vIntegerBounds[1] ?
                            vIntegerBounds[0] :
                            prms.Zufallswert(vIntegerBounds));
                    break;

                case eTyp.UNSIGNED_INTEGER:

                    List<ulong> vUnsignedBounds = new List<ulong>(2);

                    lowerBand = isInEnumerator ? profil.GibUntergrenze(enumerator) : profil.GibUntergrenze(prop);
                    upperBand = isInEnumerator ? profil.GibObergrenze(enumerator) : profil.GibObergrenze(prop);
                    // For unsigned values 0 counts as an open lower limit and ulong.MaxValue as an
                    // open upper one, so a real lower limit of 0 also takes the open path.
                    infLower = object.Equals(lowerBand[0], unchecked((ulong)0));
                    infUpper = object.Equals(upperBand[0], ulong.MaxValue);
                    ulong uborderOffset = 1;
                    if (infLower)
                    {
                        // Subtracting 4711 only from a finite upper limit of at least 4711 keeps
                        // the ulong from wrapping around. Example: upper 10000 gives 5289, while
                        // upper 3000 gives 0.
                        vUnsignedBounds.Add((infUpper || (ulong)upperBand[0] < 4711) ? 0 : (ulong)upperBand[0] - 4711);
                    }
                    else
                    {
                        // An excluded lower limit is moved up by one, as in the integer case.
                        vUnsignedBounds.Add(
                            (bool)lowerBand[1] ?
                                (ulong)lowerBand[0] + uborderOffset :
                                (ulong)lowerBand[0]);
                    }
                    if (vUnsignedBounds[0] < (ulong)lowerBand[0])
                    {
                        vUnsignedBounds[0] = (ulong)lowerBand[0];
                    }
                    else if (vUnsignedBounds[0] > (ulong)upperBand[0])
                    {
                        vUnsignedBounds[0] = (ulong)upperBand[0];
                    }
                    if (infUpper)
                    {
                        // Example: both limits open gives 0 to 4711, and a lower limit of 20 gives
                        // 20 to 4731.
                        vUnsignedBounds.Add((infLower ? 0 : (ulong)lowerBand[0]) + 4711);
                    }
                    else
                    {
                        // An excluded upper limit is moved down by one.
                        vUnsignedBounds.Add(
                            (bool)upperBand[1] ?
                                (ulong)upperBand[0] - uborderOffset :
                                (ulong)upperBand[0]);
                    }
                    if (vUnsignedBounds[1] > (ulong)upperBand[0])
                    {
                        vUnsignedBounds[1] = (ulong)upperBand[0];
                    }
                    else if (vUnsignedBounds[1] < (ulong)lowerBand[0])
                    {
                        vUnsignedBounds[1] = (ulong)lowerBand[0];
                    }
                    // Einfach mal probieren,
                    // aber auf keinen Fall übstimmende Grenzen zulassen, da es sonst Fehler gibt
                    value = AnyType.Erzeuge(
                        vUnsignedBounds[0] == vUnsignedBounds[1] ?
                            vUnsignedBounds[0] :
                            prms.Zufallswert(vUnsignedBounds));
                    break;

                case eTyp.FLOAT:

                    List<float> vFloatBounds = new List<float>(2);

                    lowerBand = isInEnumerator ? profil.GibUntergrenze(enumerator) : profil.GibUntergrenze(prop);
                    upperBand = isInEnumerator ? profil.GibObergrenze(enumerator) : profil.GibObergrenze(prop);
                    // GibLaenge and GibLaengeMin serve here as the number of decimal places; when
                    // both are 0, five places are used.
                    int fNachkommazahlen = isInEnumerator ? profil.GibLaenge(enumerator) : profil.GibLaenge(prop);
                    int fNachkommazahlenMin = isInEnumerator ?
                        profil.GibLaengeMin(enumerator) :
                        profil.GibLaengeMin(prop);
                    if (fNachkommazahlen == 0 && fNachkommazahlenMin == 0)
                    {
                        fNachkommazahlen = 5;
                    }
                    // offset starts as one unit of the last decimal place, 10^-n. Math.Round
                    // accepts at most 15 digits, so from 16 places on a fixed 0.00001 is used and
                    // no rounding happens.
                    float offset = fNachkommazahlen < 16 ? (float)Math.Pow(10, -fNachkommazahlen) : 0.00001f;
                    infLower = object.Equals(lowerBand[0], float.MinValue);
                    infUpper = object.Equals(upperBand[0], float.MaxValue);
                    // The step is scaled to the size of the range: by the lower limit when only
                    // the upper is open, by the upper limit when only the lower is open, and by
                    // the width when both are finite; with both open it stays unscaled. Example:
                    // limits 0 and 10 with two places give 0.01 * 10 = 0.1.
                    if (infUpper)
                    {
                        if (!infLower)
                        {
                            offset *= (float)lowerBand[0];
                        }
                    }
                    else if (infLower)
                    {
                        offset *= (float)upperBand[0];
                    }
                    else
                    {
                        offset *=
                            (float)upperBand[0] -
                            (float)lowerBand[0];
                    }
                    if (fNachkommazahlen < 16)
                    {
                        // Rounded to the profile's places, so the margin at an excluded limit is
                        // itself a representable value; 0.1 from the example stays 0.1.
                        offset = (float)Math.Round(offset, fNachkommazahlen);
                    }
                    if (infLower)
                    {
                        // An open lower limit lies e below the upper limit, or at -e when both are
                        // open.
                        vFloatBounds.Add((infUpper ? 0 : (float)upperBand[0]) - (float)Math.E);
                    }
                    else
                    {
                        // Example with offset 0.1: an excluded lower limit of 0 gives 0.1, an
                        // included one gives 0.
                        vFloatBounds.Add(
                            (bool)lowerBand[1] ?
                                (float)lowerBand[0] + offset :
                                (float)lowerBand[0]);
                    }
                    // Clamping adds the offset again for an excluded limit, so a clamped bound
                    // does not land exactly on that limit.
                    if (vFloatBounds[0] < (float)lowerBand[0])
                    {
                        vFloatBounds[0] = (float)lowerBand[0] +
                            ((bool)lowerBand[1] ? offset : 0.0f);
                    }
                    else if (vFloatBounds[0] > (float)upperBand[0])
                    {
                        vFloatBounds[0] = (float)upperBand[0] -
                            ((bool)upperBand[1] ? offset : 0.0f);
                    }
                    if (infUpper)
                    {
                        // An open upper limit lies e above the lower limit, or at +e when both are
                        // open.
                        vFloatBounds.Add((infLower ? 0 : (float)lowerBand[0]) + (float)Math.E);
                    }
                    else
                    {
                        vFloatBounds.Add(
                            (bool)upperBand[1] ?
                                (float)upperBand[0] - offset :
                                (float)upperBand[0]);
                    }
                    if (vFloatBounds[1] > (float)upperBand[0])
                    {
                        vFloatBounds[1] = (float)upperBand[0] -
                            ((bool)upperBand[1] ?
                                offset :
                                0.0f);
                    }
                    else if (vFloatBounds[1] < (float)lowerBand[0])
                    {
                        vFloatBounds[1] = (float)lowerBand[0] +
                            ((bool)lowerBand[1] ?
                                offset :
                                0.0f);
                    }
                    // When the bounds lie closer together than the comparison precision from
                    // Umgebung, the lower bound is used without a draw. This matches the equality
                    // check in the integer cases.
                    float fvalue = Math.Abs(vFloatBounds[1] - vFloatBounds[0]) < Umgebung.GibVergleichsgenauigkeit() ?
                        vFloatBounds[0] :
                        prms.Zufallswert(vFloatBounds);
                    if (fNachkommazahlen < 16)
                    {
                        // Cuts the result to the profile's decimal places. Example: limits 0
                        // excluded and 10 included with two places give bounds 0.1 and 10, and a
                        // draw of 3.14159 becomes 3.14.
                        fvalue = (float)Math.Round(fvalue, fNachkommazahlen);
                    }
                    value = AnyType.Erzeuge(fvalue);
                    break;

                case eTyp.DOUBLE:

                    List<double> vDoubleBounds = new List<double>(2);

                    lowerBand = isInEnumerator ? profil.GibUntergrenze(enumerator) : profil.GibUntergrenze(prop);
                    upperBand = isInEnumerator ? profil.GibObergrenze(enumerator) : profil.GibObergrenze(prop);
                    int dNachkommazahlen = isInEnumerator ?
                        profil.GibLaenge(enumerator) :
                        profil.GibLaenge(prop);
                    int dNachkommazahlenMin = isInEnumerator ?
                        profil.GibLaengeMin(enumerator) :
                        profil.GibLaengeMin(prop);
                    if (dNachkommazahlen == 0 && dNachkommazahlenMin == 0)
                    {
                        // Doubles default to eight decimal places when the profile gives no
                        // length; otherwise the steps mirror the float case.
                        dNachkommazahlen = 8;
                    }
                    // Below 16 places, the margin is one unit of the last decimal place. From 16
                    // on a fixed 1e-8 is used and, as for floats, no rounding happens.
                    double doffset = dNachkommazahlen < 16 ?
                        Math.Pow(10, -dNachkommazahlen) :
                        0.00000001;
                    infLower = object.Equals(lowerBand[0], double.MinValue);
                    infUpper = object.Equals(upperBand[0], double.MaxValue);
                    if (infUpper)
                    {
                        if (!infLower)
                        {
                            doffset *= (double)lowerBand[0];
                        }
                    }
                    else if (infLower)
                    {
                        doffset *= (double)upperBand[0];
                    }
                    else
                    {
                        doffset *=
                            (double)upperBand[0] -
                            (double)lowerBand[0];
                    }
                    if (dNachkommazahlen < 16)
                    {
                        doffset = Math.Round(doffset, dNachkommazahlen);
                    }
                    if (infLower)
                    {
                        // Open limits are replaced by bounds pi away from the other limit, or by
                        // -pi and +pi when both are open.
                        vDoubleBounds.Add((infUpper ? 0 : (double)upperBand[0]) - Math.PI);
                    }
                    else
                    {
                        vDoubleBounds.Add(
                            (bool)lowerBand[1] ?
                                (double)lowerBand[0] + doffset :
                                (double)lowerBand[0]);
                    }
                    if (vDoubleBounds[0] < (double)lowerBand[0])
                    {
                        vDoubleBounds[0] = (double)lowerBand[0] +
                            ((bool)lowerBand[1] ? doffset : 0.0f);
                    }
                    else if (vDoubleBounds[0] > (double)upperBand[0])
                    {
                        vDoubleBounds[0] = (double)upperBand[0] -
                            ((bool)upperBand[1] ? doffset : 0.0f);
                    }
                    if (infUpper)
                    {
                        // Example: a lower limit of 2 with an open upper limit gives an upper
                        // bound of about 5.14.
                        vDoubleBounds.Add((infLower ? 0 : (double)lowerBand[0]) + Math.PI);
                    }
                    else
                    {
                        vDoubleBounds.Add(
                            (bool)upperBand[1] ?
                                (double)upperBand[0] - doffset :
                                (double)upperBand[0]);
                    }
                    if (vDoubleBounds[1] > (double)upperBand[0])
                    {
                        vDoubleBounds[1] = (double)upperBand[0] -
                            ((bool)upperBand[1] ?
                                doffset :
                                0.0f);
                    }
                    else if (vDoubleBounds[1] < (double)lowerBand[0])
                    {
                        vDoubleBounds[1] = (double)lowerBand[0] +
                            ((bool)lowerBand[1] ?
                                doffset :
                                0.0f);
                    }
                    double dvalue = Math.Abs(vDoubleBounds[1] - vDoubleBounds[0]) < Umgebung.GibVergleichsgenauigkeit() ?
                        vDoubleBounds[0] :
                        prms.Zufallswert(vDoubleBounds);
                    if (dNachkommazahlen < 16)
                    {
                        dvalue = Math.Round(dvalue, dNachkommazahlen);
                    }
                    value = AnyType.Erzeuge(dvalue);
                    break;

                case eTyp.STRING:

                    // Variable-length strings get a random target length between the bounds below;
                    // fixed-length strings use the profile length.
                    bool variablelength = prop.HatVariableLaenge();
                    int stringLength = isInEnumerator ? profil.GibLaenge(enumerator) : profil.GibLaenge(prop);
                    int stringLengthMin = isInEnumerator ? profil.GibLaengeMin(enumerator) : profil.GibLaengeMin(prop);
                    int stringLength0 = stringLength;
                    List<int> grenzen = new List<int>(2);
                    if (variablelength)
                    {
                        // The minimum is LaengeMin plus one, unless the property is optional and
                        // the Objektart returned by GibObjektart is not a key table; in that case
                        // it stays at LaengeMin.
                        grenzen.Add(stringLengthMin + ((prop.IstOptional() && !prop.GibObjektart().IstSchluesseltabelle()) ? 0 : 1));
                        stringLengthMin = grenzen[0];
                        // If the profile maximum is below that minimum, the maximum becomes the
                        // minimum plus 32. Example: a mandatory property with LaengeMin 0 and
                        // Laenge 0 gets bounds 1 and 33.
                        grenzen.Add(stringLength < stringLengthMin ? stringLengthMin + 32 : stringLength);
                        stringLength = grenzen[1];
                        // stringLength0 is the drawn target length, and every result below,
                        // special cases included, is cut to it.
                        stringLength0 = prms.Zufallswert(grenzen);
                    }
                    else
                    {
                        // For a fixed length, minimum, maximum and target all equal the profile's
                        // Laenge.
                        stringLengthMin = stringLength;
                    }
                    string muster = isInEnumerator ?
                        profil.GibMuster(enumerator) :
                        profil.GibMuster(prop);
                    // Fixed filler text from which ordinary string values are cut.
                    string testString = "Sed ut perspiciatis, unde omnis iste natus error sit voluptatem accusantium doloremque laudantium, " +
                    "totam rem aperiam eaque ipsa, quae ab illo inventore veritatis et quasi architecto beatae vitae dicta sunt, explicabo. " +
                    "Nemo enim ipsam voluptatem, quia voluptas sit, aspernatur aut odit aut fugit, sed quia consequuntur magni dolores eos, " +
                    "qui ratione voluptatem sequi nesciunt, neque porro quisquam est, qui dolorem ipsum, quia dolor sit amet consectetur " +
                    "adipisci velit, sed quia non-numquam eius modi tempora incidunt, ut labore et dolore magnam aliquam quaerat voluptatem. " +
                    "Ut enim ad minima veniam, quis nostrum exercitationem ullam corporis suscipit laboriosam, nisi ut aliquid ex ea commodi " +
                    "consequatur? Quis autem vel eum iure reprehenderit, qui in ea voluptate velit esse, quam nihil molestiae consequatur, " +
                    "vel illum, qui dolorem eum fugiat, quo voluptas nulla pariatur?";
                    string sValue;
                    //Sonderbehandlung Beschreibende_Attribute
                    if (eigName == "OKSTRA_ID")
                    {
                        // A new Guid without hyphens, 32 hexadecimal characters; like every
                        // special case it is still cut to stringLength0 afterwards.
                        sValue = Guid.NewGuid().ToString().Replace("-", "");
                    }
                    // Sonderbehandlung ASB_Datum
                    else
                    if (propObjektart != null && propObjektart.GibName().Equals("ASB_Datum"))
                    {
                        // Builds a text date in the form MM.YYYY with a zero-padded month.
                        // Example: month 3 and year 1987 give 03.1987.
                        grenzen.Clear();
                        grenzen.Add(1900);
                        grenzen.Add(DateTime.Now.Year);
                        int year = prms.Zufallswert(grenzen);
                        grenzen.Clear();
                        grenzen.Add(1);
                        grenzen.Add(12);
                        int month = prms.Zufallswert(grenzen);
                        sValue = (month < 10 ? "0" : "") + month.ToString()
                            + "." + year.ToString();
                    }
                    else
                    // Sonderbehandlungen
                    if (fObj.GibObjektartname().Equals("Netzknoten") &&
                        (eigName.Equals("Numerierungsbezirk") ||
                        eigName.Equals("Nummer")))
                    {
                        // Netzknoten numbers become zero-padded decimal strings: Nummer from 0 to
                        // 999 with three digits, Numerierungsbezirk from 0 to 9999 with four.
                        // Example: 42 becomes 042 or 0042.
                        grenzen.Clear();
                        grenzen.Add(0);
                        grenzen.Add(eigName.Equals("Nummer") ? 999 : 9999);
                        int nummer = prms.Zufallswert(grenzen);
                        sValue = nummer.ToString(eigName.Equals("Nummer") ? "D3" : "D4");
                    }
                    else
                    // allgemeiner Fall
                    {
                        // The start index is drawn between the minimum length and the text length,
                        // and the rest of the filler text from there becomes the value. A start
                        // near the end yields a short value that the loop below lengthens.
                        grenzen.Clear();
                        grenzen.Add(stringLengthMin);
                        grenzen.Add(testString.Length);
                        int start = prms.Zufallswert(grenzen);
                        sValue = testString.Substring(start);
                    }
                    // Appends the whole filler text until the minimum is reached. It stops early
                    // once the target length is exceeded or after three rounds.
                    int fail = 3;
                    while (sValue.Length < stringLengthMin)
                    {
                        sValue += testString;
                        if (sValue.Length > stringLength0)
                        {
                            break;
                        }
                        if (--fail == 0)
                        {
                            break;
                        }
                    }
                    // After this cut a value is never longer than stringLength0; it can stay below
                    // stringLengthMin only if three additions were not enough.
                    if (sValue.Length > stringLength0)
                    {
                        sValue = sValue.Substring(0, stringLength0);
                    }
                    value = AnyType.Erzeuge(sValue);
                    break;

                case eTyp.DATE:

                    // A ClockTime gets today's date with a random hour from 0 to 23 and minute and
                    // second from 0 to 59.
                    if (propObjektart != null && propObjektart.GibName() == "ClockTime")
                    {
                        List<int> border = new List<int>(2);
                        border.Add(0);
                        border.Add(23);
                        int hour = prms.Zufallswert(border);
                        border.Clear();
                        border.Add(0);
                        border.Add(59);
                        int minutes = prms.Zufallswert(border);
                        border.Clear();
                        border.Add(0);
                        border.Add(59);
                        int sekunden = prms.Zufallswert(border);
                        DateTime now = DateTime.Now;
                        value = AnyType.Erzeuge(Datum.Erzeuge(
                            now.Year, now.Month, now.Day,
                            hour, minutes, sekunden, 0));
                    }
                    else
                    {
                        // Other dates get a year from 1900 to the current year and a month from 1
                        // to 12. The day's upper bound comes from DateTime.DaysInMonth, so no day
                        // past the month's end is offered; February 2020, for example, allows up
                        // to 29.
                        List<int> dateBorder = new List<int>(2);
                        dateBorder.Add(1900);
                        dateBorder.Add(DateTime.Now.Year);
                        int year = prms.Zufallswert(dateBorder);
                        dateBorder.Clear();
                        dateBorder.Add(1);
                        dateBorder.Add(12);
                        int month = prms.Zufallswert(dateBorder);
                        dateBorder.Clear();
                        dateBorder.Add(1);
                        dateBorder.Add(DateTime.DaysInMonth(year, month));
                        int day = prms.Zufallswert(dateBorder);
                        value = AnyType.Erzeuge(Datum.Erzeuge(year, month, day));
                    }
                    break;

                default:
                    // Unhandled types return here, before anything is added to fObj or any AnyType
                    // is created.
                    return false;
            }
            // Adds the value to fObj and then releases the local AnyType with Vernichte; every
            // handled case reaches this point with a non-null value.
            fObj.FuegeHinzu(eigName, value);
            value.Vernichte();
            return true;
        }

        /// <summary>
        /// Belegt ein ASB_Datum mit einem zufälligen Datum
        /// </summary>
        /// <param name="fObj">zu belegendes Fachobjekt</param>
        bool VerarbeiteDatum(Fachobjekt fObj)
        {
            // Only objects whose Objektart is ASB_Datum are filled; any other object is left as it
            // is, and true is returned in either case.
            if (fObj.GibObjektartname().Equals("ASB_Datum"))
            {
                List<int> borderConditions = new List<int>(2);
                borderConditions.Add(1900);
                borderConditions.Add(DateTime.Now.Year);
                // Year, month and day are drawn as in the date case of VerarbeiteBasisdatentyp,
                // with the day bounded by the length of the drawn month.
                int year = prms.Zufallswert(borderConditions);
                borderConditions.Clear();
                borderConditions.Add(1);
                borderConditions.Add(12);
                int month = prms.Zufallswert(borderConditions);
                borderConditions.Clear();
                borderConditions.Add(1);
                borderConditions.Add(DateTime.DaysInMonth(year, month));
                int day = prms.Zufallswert(borderConditions);
                // One AnyType first holds the year for Jahr and is then set to the day for Tag.
                AnyType value = AnyType.Erzeuge(year);
                fObj.Setze("Jahr", value);
                value.Setze(day);
                fObj.Setze("Tag", value);
                // Monat is filled with a reference to an entry of the Monat table of the same
                // version, chosen by its Kennung.
                Enumerator enumerator = Objektart.Gib("Monat", fObj.GibVersion()).GibEintraege().GibEnumerator();
                Fachobjekt firstObj = null;
                Fachobjekt corrObj = null;
                while (enumerator.MoveNext())
                {
                    Fachobjekt eintrag = enumerator.GibObjekt<Fachobjekt>();
                    if (firstObj == null)
                    {
                        firstObj = eintrag;
                    }
                    AnyType keyVal = eintrag.Gib("Kennung");
                    // An integer Kennung is compared with the month number, and a mismatch skips
                    // to the next entry without trying the string comparison.
                    if (keyVal.GibTyp().Equals(eTyp.INTEGER))
                    {
                        if (!month.Equals(keyVal.Gib<int>()))
                        {
                            continue;
                        }
                        else
                        {
                            corrObj = eintrag;
                            break;
                        }
                    }
                    // Any other Kennung is compared as a string with the month's plain digits, so
                    // month 3 matches "3" but not "03".
                    if (month.ToString().Equals(keyVal.Gib<string>()))
                    {
                        corrObj = eintrag;
                        break;
                    }
                }
                // Without a match the first entry is taken; with an empty table Monat stays unset.
                if (corrObj == null)
                {
                    corrObj = firstObj;
                }
                if (corrObj != null)
                {
                    // A copy of the table entry is moved into fObj's Datenbestand and then
                    // referenced, so fObj never points at the table entry itself.
                    Fachobjekt copyObj = corrObj.Kopiere();
                    fObj.GibDatenbestand().Verschiebe(copyObj);
                    fObj.Setze("Monat", AnyType.Erzeuge(copyObj));
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the next point of a random walk in the window x1 to x2, y1 to y2 as an
        /// ETRS89/UTM32 GeoPunkt. x and y are passed by reference and carry the position on to the
        /// next call.
        /// </summary>
        GeoPunkt nextPoint(ref double x, ref double y, int dir)
        {
            // The previous position is saved before any change; -1 in it marks that there is none.
            double lx = x;
            double ly = y;
            List<double> border = new List<double>();
            // A negative coordinate, such as -1 after a reset, gets a fresh random start inside
            // the window.
            if (x < 0)
            {
                border.Add(x1);
                border.Add(x2);
                x = prms.Zufallswert(border);
                border.Clear();
            }
            if (y < 0)
            {
                border.Add(y1);
                border.Add(y2);
                y = prms.Zufallswert(border);
                border.Clear();
            }
            // dir picks the rectangle the new point is drawn from: 1 between the point and (x2,
            // y2), 2 x1 to x with y to y2, 3 between (x1, y1) and the point, 4 x to x2 with y1 to
            // y. Any other value keeps the point.
            switch (dir)
            {
                case 1:
                    border.Add(x); border.Add(x2);
                    x = prms.Zufallswert(border);
                    border.Clear();
                    border.Add(y); border.Add(y2);
                    y = prms.Zufallswert(border);
                    break;
                case 2:
                    border.Add(x1); border.Add(x);
                    x = prms.Zufallswert(border);
                    border.Clear();
                    border.Add(y); border.Add(y2);
                    y = prms.Zufallswert(border);
                    break;
                case 3:
                    border.Add(x1); border.Add(x);
                    x = prms.Zufallswert(border);
                    border.Clear();
                    border.Add(y1); border.Add(y);
                    y = prms.Zufallswert(border);
                    break;
                case 4:
                    border.Add(x); border.Add(x2);
                    x = prms.Zufallswert(border);
                    border.Clear();
                    border.Add(y1); border.Add(y);
                    y = prms.Zufallswert(border);
                    break;
            }
            // Runs on every call except the first after a reset. The new point is pulled back
            // toward the previous point, with separate random factors for x and y, at most the
            // whole step, so it stays between the previous and the drawn point inside the window.
            // Example: previous (100,200), drawn (160,280), so l = 100; with factors 50 and 20,
            // x = 100 + 50*60/100 = 130 and y = 200 + 20*80/100 = 216.
            if (lx != -1)
            {
                double dx = x - lx;
                double dy = y - ly;
                double l = Math.Sqrt(dx * dx + dy * dy);
                border.Clear();
                border.Add(0.0);
                border.Add(97.0);
                double msfak = prms.Zufallswert(border);
                x = lx + Math.Min(msfak, l) * dx / l;
                border.Add(0.0);
                border.Add(97.0);
                msfak = prms.Zufallswert(border);
                y = ly + Math.Min(msfak, l) * dy / l;
            }
            // The coordinates are used as they are, without rounding, in the fixed reference
            // system ETRS89_UTM32.
            return GeoPunkt.Erzeuge(Koordinate.Erzeuge(x, y, eKoordRefSys.ETRS89_UTM32));
        }

        bool VerarbeiteGeometrie(Fachobjekt fObj, Eigenschaft prop, List<Eigenschaft> eigList)
        {
            AnyType value = null;

            eEinheitTyp geoTyp = prop.GibEinheit();
            List<int> geomBound = new List<int>();
            geomBound.Add(0);
            geomBound.Add(3);
            // geomMod sets the starting direction, and each ++geomMod % 3 + 1 below steps it on,
            // yielding only directions 1 to 3. Example: a draw of 0 gives 2, 3, 1, 2, 3 for five
            // points.
            int geomMod = prms.Zufallswert(geomBound);

            GeoPunkt gp = null;
            
            // After more than 100 points the walk restarts: lastx and lasty of -1 make nextPoint
            // draw a new start and skip the pull-back toward the old point.
            if (pointCount > 100)
            {
                pointCount = 0;
                lastx = -1;
                lasty = -1;
            }
            switch(geoTyp)
            {
                //punkt
                case eEinheitTyp.PUNKT:
                // A single walk point, counted in pointCount so the restart check sees it.
                case eEinheitTyp.GEOMETRIE_2D:
                    value = AnyType.Erzeuge(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    pointCount++;
                    fObj.Setze(prop.GibName(), value);
                    break;
                
                //linie
                case eEinheitTyp.LINIE:
                case eEinheitTyp.GEOMETRIE_2_5D:
                    // A line of five successive walk points, each drawn from the one before.
                    GeoLinie gl = GeoLinie.Erzeuge(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    pointCount += 5;
                    value = AnyType.Erzeuge(gl);
                    fObj.Setze(prop.GibName(), value);
                    break;

                //flaeche
                case eEinheitTyp.FLAECHE:
                case eEinheitTyp.GEOMETRIE_3D:
                    // The first point is kept so the ring can be closed with its coordinates.
                    gp = nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1);
                    GeoLinie gl_ = GeoLinie.Erzeuge(gp);
                    gl_.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl_.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl_.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    gl_.FuegeHinzu(nextPoint(
                            ref lastx, ref lasty,
                            ++geomMod % 3 + 1));
                    // The closing point is a new GeoPunkt with the first point's coordinates and
                    // reference system, giving a ring of six points of which five are distinct.
                    gl_.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(gp.X(), gp.Y(), ((Geometrie)gp).GibKoordRefSys())));
                    pointCount += 6;
                    value = AnyType.Erzeuge(GeoFlaeche.Erzeuge(gl_));
                    fObj.Setze(prop.GibName(), value);
                    break;

                //nicht unterstützte einheiten
                case eEinheitTyp.EINZELMASS:
                case eEinheitTyp.DATENSATZ:
                // Unsupported units leave value null, so nothing is set on fObj and nothing is
                // released below, yet true is still returned.
                default:
                    break;
            }
            if (value != null)
            {
                value.Vernichte();
            }
            return true;
        }

        /// <summary>
        /// Binary data gets no value: fObj is left unchanged and true is returned.
        /// </summary>
        bool VerarbeiteBinaerdaten(Fachobjekt fObj, Eigenschaft prop, List<Eigenschaft> eigList)
        {
            return true;
        }

        /// <summary>
        /// Gibt den Enumerator ausgehend vom Wurzelelement an.
        /// Das Wurzelelement wird in rootProperty gespeichert.
        /// </summary>
        /// <param name="eigList">Eigenschaftsliste</param>
        /// <param name="prof">zugehöriges Profil</param>
        /// <param name="rootProperty">erstes Element des Enumerator</param>
        /// <returns>Enumerator der zum eigList gehört</returns>
        public static Enumerator GibEigenschaftsEnumerator(List<Eigenschaft> eigList, Profil prof, out Eigenschaft rootProperty)
        {
            rootProperty = null;
            // A null list or profile gives null, with rootProperty also null.
            if (eigList == null || prof == null)
            {
                return null;
            }
            Enumerator enumerator = null;
            if (eigList.Count > 0)
            {
                // The root is the last entry of eigList; an empty list leaves both the root and
                // the enumerator null.
                rootProperty = eigList[eigList.Count - 1];
            }
            if (rootProperty != null)
            {
                enumerator = prof.GibEigenschaften(rootProperty);
            }
            return enumerator;
        }
        #endregion
    }
}
