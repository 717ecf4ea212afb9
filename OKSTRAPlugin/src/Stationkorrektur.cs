/*
 * Rescales station values of the objects in one data set by a factor picked from the sub-group
 * text: 0.001 for "m -> km", 1000 for "km -> m", and otherwise a number read from the first entry
 * of Parameter. FuehreAus first settles and checks the factor. It then branches on the name of the
 * data model behind the data set's version. For "OKSTRA" it rewrites the Station attribute of road
 * point objects; for "IDMVU" it rewrites a fixed list of station and length attributes for each
 * object type. Outcomes and errors are reported in message boxes, and the returned list stays
 * empty; the other members are fixed descriptors and plain stored values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using Oklabi_NET;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
	public class Stationkorrektur : IPlugin
	{
        private bool anzeige = false;
        private bool sichtbarkeit = true;
        /// <summary>
        /// Set from outside through Parameter; its first entry, cast to string, is the factor text
        /// used when the sub-group is neither fixed conversion.
        /// </summary>
        private object[] parameter = null;
        private object[] ergebnis = null;

        /// <summary>
        /// Assigns, through the properties, the same values the field initializers already give.
        /// </summary>
        public Stationkorrektur()
		{
            Sichtbarkeit = true;
            Anzeige = false;
        }

        /// <summary>
        /// Does nothing when bestand is null; in every case the list it returns is the empty one
        /// created here.
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            ArrayList resultat = new ArrayList();
            if (bestand != null)
            {
                // parms[0] carries the chosen sub-group text, compared case-insensitively through
                // ToLower.
                string par1 = (parms != null && parms.Length > 0 ? parms[0] : "");
                // An absent or empty text makes both flags true, so the first branch wins and the
                // factor becomes 0.001.
                bool bmtokm = ((par1 != null && par1.Length > 0) ? par1.ToLower().Equals("m -> km") : true);
                bool kmtom = ((par1 != null && par1.Length > 0) ? par1.ToLower().Equals("km -> m") : true);
                // The free factor comes from the Parameter property, not from parms.
                string par2 = (parameter != null && parameter.Length > 0 ? (string)parameter[0] : "");
                double corr = 1.0;
                if (bmtokm)
                {
                    corr = 0.001;
                }
                else if (kmtom)
                {
                    corr = 1000.0;
                }
                else
                {
                    try
                    {
                        // An empty factor text leaves corr at 1.0, so values are written back
                        // unchanged.
                        if (par2.Length > 0)
                        {
                            // The comma is turned into a point so that "2,5" and "2.5" both parse
                            // to 2.5 under the invariant culture.
                            corr = double.Parse(par2.Replace(",", "."), CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception exc)
                    {
                        // A factor that cannot be parsed stops the run before any data is read.
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Faktorumwandlung " + par2 + " Meldung lautet:\n" + exc.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
                        return resultat;
                    }
                }
                // Zero and negative factors are rejected, e.g. a factor text of "0" or "-1"; the
                // two fixed factors always pass.
                if (corr <= 0.0)
                {
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Faktor " + par2 + " kann nicht verarbeitet werden", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
                    return resultat;
                }
                try
                {
                    // A failure here or while fetching the model lands in the outermost catch.
                    Oklabi_NET.Version version = bestand.GibVersion();
                    Oklabi_NET.Fachmodell fachmodell = version.GibFachdatenmodell();
                    // Only these two model names lead to any change; for any other name nothing is
                    // written and no message appears.
                    if (fachmodell.GibName() == "OKSTRA")
                    {
                        try
                        {
                            Objektartfilter oafilter = new Objektartfilter();
                            oafilter.FuegeHinzu(Objektart.Gib("Strassenpunkt", version));
                            try
                            {
                                // Strassenelementpunkt is added only for major versions above 1
                                // and only if configured; an Oklabi exception from the lookup is
                                // swallowed, so the run goes on with Strassenpunkt alone.
                                if (version.GibHauptversion() > 1)
                                {
                                    Objektart oa = Objektart.Gib("Strassenelementpunkt", version);
                                    if (oa.IstKonfiguriert())
                                        oafilter.FuegeHinzu(oa);
                                }
                            }
                            catch (Oklabi_NET.Ausnahme) { }
                            Oklabi_NET.Enumerator oaur = bestand.GibEnumerator(oafilter);
                            // One value holder is created up front and reused: each pass
                            // overwrites it and hands it to Setze, and Vernichte releases it after
                            // the loop.
                            Oklabi_NET.AnyType corrVal = Oklabi_NET.AnyType.Erzeuge((object)corr);
                            int ctr = 0;
                            int totCtr = 0;
                            while (oaur.MoveNext())
                            {
                                // totCtr counts every enumerated object, ctr only those whose
                                // Station is rewritten.
                                ++totCtr;
                                Oklabi_NET.Fachobjekt of = (Oklabi_NET.Fachobjekt)oaur.Current;
                                AnyType feature = of.Gib("Station");
                                // Unset, multi-valued or non-EGS_FEST values are left alone and
                                // not counted.
                                if (feature.IstUnbelegt() || feature.IstMehrwertig() || feature.GibTyp() != eTyp.EGS_FEST)
                                    continue;
                                ++ctr;
                                // Example: a Station of 1234.5 with factor 0.001 is stored as
                                // 1.2345.
                                double dVal = feature.Gib<double>();
                                corrVal.Setze(corr * dVal);
                                of.Setze("Station", corrVal);
                            }
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Korrektur der Station an Strassenpunkten mit Faktor " + corr.ToString() + " für " + ctr.ToString() + " (von " + totCtr.ToString() + ") ausgeführt", 
                                "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                            corrVal.Vernichte();
                        }
                        catch (Exception exc)
                        {
                            // Reports the failure; the method still returns the empty list.
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Korrektur der Station an Strassenpunkten mit Faktor " + corr.ToString() + " Meldung lautet:\n" + exc.Message,
                                "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                        }
                    }
                    else if (fachmodell.GibName() == "IDMVU")
                    {
                        try
                        {
                            Objektartfilter oafilter = new Objektartfilter();
                            // The four object types whose attributes are rescaled in the IDMVU
                            // model.
                            oafilter.FuegeHinzu(Objektart.Gib("GleisStrecke", version));
                            oafilter.FuegeHinzu(Objektart.Gib("GleisStreckenAbschnitt", version));
                            oafilter.FuegeHinzu(Objektart.Gib("Netzbezug", version));
                            oafilter.FuegeHinzu(Objektart.Gib("Fehlstationierungspunkt", version));
                            Oklabi_NET.Enumerator oaur = bestand.GibEnumerator(oafilter);
                            Oklabi_NET.AnyType corrVal = Oklabi_NET.AnyType.Erzeuge((object)corr);
                            int ctr = 0;
                            int totCtr = 0;
                            while (oaur.MoveNext())
                            {
                                ++totCtr;
                                Oklabi_NET.Fachobjekt of = (Oklabi_NET.Fachobjekt)oaur.Current;
                                // The object type name selects its attribute list; a name outside
                                // the four leaves sattribs null and the object untouched.
                                string oaName = of.GibObjektartname();
                                string[] sattribs = null;
                                if (oaName == "GleisStrecke")
                                {
                                    sattribs = new string[] { "StationVon", "StationBis", "Länge" };
                                }
                                else if (oaName == "GleisStreckenAbschnitt")
                                {
                                    sattribs = new string[] { "StationAnfang", "StationEnde", "Länge" };
                                }
                                else if (oaName == "Netzbezug")
                                {
                                    sattribs = new string[] { "StationVon", "StationBis" };
                                }
                                else if (oaName == "Fehlstationierungspunkt")
                                {
                                    sattribs = new string[] { "OffsetFehlstationierungspunkt", "OffsetVeränderterBereich", "ankommendeStation", "SuffixAnkommendeStation", "abgehendeStation" };
                                }
                                if (sattribs != null)
                                {
                                    foreach (string attrib in sattribs)
                                    {
                                        AnyType feature = of.Gib(attrib);
                                        if (feature.IstUnbelegt() || feature.IstMehrwertig() || feature.GibTyp() != eTyp.EGS_FEST)
                                            continue;
                                        // ctr counts attributes, not objects: a GleisStrecke with
                                        // StationVon, StationBis and Länge all set adds 3, so the
                                        // reported cases can exceed the object count.
                                        ++ctr;
                                        double dVal = feature.Gib<double>();
                                        corrVal.Setze(corr * dVal);
                                        of.Setze(attrib, corrVal);
                                    }
                                }
                            }
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Korrektur der Stationierung mit Faktor " + corr.ToString() + " für " + ctr.ToString() +
                                " Fälle (bei " + totCtr.ToString() + " Fachobjekten) ausgeführt", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                            corrVal.Vernichte();
                        }
                        catch (Exception exc)
                        {
                            // For Oklabi exceptions the library's own message text is shown; for
                            // others the plain Message.
                            string msgtxt = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp(exc, typeof(Oklabi_NET.Ausnahme)) ? (exc as Oklabi_NET.Ausnahme).GibMeldungstext() : exc.Message;
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Korrektur der Stationswerte mit Faktor " + corr.ToString() + " Meldung lautet:\n" + msgtxt,
                                "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Catches errors from reading the version or model and anything the inner
                    // blocks let through.
                    string msgtxt = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp(exc, typeof(Oklabi_NET.Ausnahme)) ? (exc as Oklabi_NET.Ausnahme).GibMeldungstext() : exc.Message;
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Bestimmung der Bestandsversion, Meldung lautet:\n" + msgtxt, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
                }
            }
            return resultat;
        }

        /// <summary>
        /// Kategorie, Beschreibung and Gruppe are fixed texts under which the host lists this
        /// plugin.
        /// </summary>
        public string Kategorie
        {
            get
            {
                return "Plugins";
            }
        }

		public string Beschreibung
		{
            get
            {
                return "Stationierung korrigieren";
            }
		}

		public string Gruppe
		{
            get
            {
                return "Korrekturen";
            }
		}

        public string[] Untergruppen
        {
            get
            {
                // The first two entries match the fixed conversions in FuehreAus; "Faktor" matches
                // neither and so uses the factor from Parameter.
                return new string[] { "m -> km", "km -> m", "Faktor" };
            }
        }

        public bool Multibestand
        {
            get
            {
                // The plugin works on one data set at a time.
                return false;
            }
        }

        public bool Anzeige
        {
            get
            {
                return this.anzeige;
            }
            set
            {
                this.anzeige = value;
            }
        }

        public bool Sichtbarkeit
        {
            get
            {
                return this.sichtbarkeit;
            }
            set
            {
                this.sichtbarkeit = value;
            }
        }

        public object[] Parameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                this.parameter = value;
            }
        }

        /// <summary>
        /// Holds whatever is assigned; FuehreAus neither reads nor writes it.
        /// </summary>
        public object[] Ergebnis
        {
            get
            {
                return this.ergebnis;
            }
            set
            {
                this.ergebnis = value;
            }
        }
	}
}
