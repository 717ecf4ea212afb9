/*
 * Collects the parameters for generating test data. The user picks a schema, then an object type
 * in it, marks object types as start types, can narrow the count interval of each property, and
 * chooses a data size. Choosing a schema fills the object type list, which is cached in
 * objtypeMap. Choosing an object type fills the property list, cached in propertyMap, and seeds
 * cardMap with default intervals. Choosing a property shows its type and current interval. After
 * the dialog closes, callers read the choices through GibObjektarten, GibDatenumfang and the
 * GibUmfang overloads, which merge the profile's cardinalities with cardMap and the size and then
 * draw random values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Oklabi_NET;
using Version = Oklabi_NET.Version;
using OKSTRAWerkzeug;

namespace Testdaten
{
    public partial class DatenParameter : NavigatorForm
    {
        // Die zugerhörigen Listen zur Comboboxenauswertung
        SortedDictionary<string, List<Objektart>> objtypeMap = new SortedDictionary<string, List<Objektart>>(); //Objektarten zum Schema
        /// <summary>
        /// Keyed by object type name. Filled once per type in
        /// comboBoxObjektart_SelectedIndexChanged, with only those properties that may occur at
        /// least once; an association also needs its target, or a flagged subclass of it, to be
        /// allowed by the profile.
        /// </summary>
        SortedDictionary<string, List<Eigenschaft>> propertyMap = new SortedDictionary<string, List<Eigenschaft>>(); //Eigenschaften zur Objektart

        // Die für den Start der Listen relevante Werte
        List<string> startList = new List<string>(); //zu den Startobjektarten
        /// <summary>
        /// Static, so it outlives this form. The schema handler and Load write it, and a later Load
        /// reads it back to reselect the previous schema.
        /// </summary>
        static string schemaname = ""; //Schema
        /// <summary>
        /// Static. Holds the last selected object type name without the "* " marker. The schema
        /// handler matches it with Contains, so any listed name that is a substring of it counts as
        /// a match and the last such match wins, e.g. both "A" and "AB" match a stored "AB".
        /// </summary>
        static string startoa = ""; //Startobjektart
        /// <summary>
        /// Static version text stored by the first Load. A later Load restores the previous
        /// selection only if the current version's GibText(true) equals it.
        /// </summary>
        static string startversion = ""; //Version

        // Die Festlegungen für Anzahlen der Objekte, ..komplexe-/Datenelemente, Array-Längen, Anzahlbeziehungen, Repräsentationen
        SortedDictionary<string, List<int>> cardMap = new SortedDictionary<string, List<int>>(); //Werte für Eigenschaften 
        /// <summary>
        /// Maps the comboBoxSize item texts to the caps 3, 10 and 30. The keys equal the item texts
        /// exactly, so lookups by SelectedItem find them. The object type handler uses the caps to
        /// limit the maxima it seeds into cardMap, and GibUmfang(Eigenschaft) uses them to cap
        /// property counts.
        /// </summary>
        Hashtable mapSize = new Hashtable();
        /// <summary>
        /// One generator shared by all draws, so repeated calls during the dialog's lifetime give
        /// varying values.
        /// </summary>
        Random random = new Random();

        /// <summary>
        /// Set before BrichAb or Schließe runs, so the FormClosing those calls cause does not run
        /// the cancel path a second time.
        /// </summary>
        private bool schließt = false;

        //Hier hineinziehen, um den Reset steuern zu können
        Profil profile = null;
        /// <summary>
        /// Owned by this form: Reset and the cancel handler call Vernichte on it and drop it. On
        /// create it stays alive for GibObjektarten.
        /// </summary>
        Version version = null;
        /// <summary>
        /// Set by the object type and property handlers; the Leave handlers store an edited
        /// interval only when both this and property are non-null.
        /// </summary>
        Objektart objtype = null;
        Eigenschaft property = null;
        
        

        //optische Komponenten
        public DatenParameter(Profil profil)
        {
            // Must come before Reset, because Reset clears the combo boxes that
            // InitializeComponent creates.
            InitializeComponent();

            // Reset sets profile to null and disposes any version, so it has to run before the
            // profile is assigned; calling it afterwards would throw away the version fetched
            // below.
            this.Reset();

            this.profile = profil;

            // With a null profile, version stays null, so Load and the selection handlers do
            // nothing and GibObjektarten returns an empty list.
            if (this.profile != null)
            {
                this.version = this.profile.GibVersion();
            }
            // The keys must match the comboBoxSize items "klein", "mittel" and "groß"; the values
            // are the caps described at mapSize.
            mapSize.Add("klein", 3);
            mapSize.Add("mittel", 10);
            mapSize.Add("groß", 30);
        }

        //GetterSetter

        /// <summary>
        /// Fragt den Datenumfang ab
        /// </summary>
        /// <returns></returns>
        public Datenumfang GibDatenumfang()
        {
            // Requires a selected item, which Load provides by selecting index 0. Any item other
            // than "klein" or "mittel" maps to groß.
            if (comboBoxSize.SelectedItem.Equals("klein")) return Datenumfang.klein;
            if (comboBoxSize.SelectedItem.Equals("mittel")) return Datenumfang.mittel;
            else return Datenumfang.groß;
        }

        /// <summary>
        /// Fragt die ausgewählten Startobjektarten ab
        /// </summary>
        /// <returns></returns>
        public List<Objektart> GibObjektarten()
        {
            // The capacity is only a hint. The list holds just those start types that resolve to
            // configured object types of the version, so it may be shorter than startList; with no
            // version it is empty.
            List<Objektart> oalist = new List<Objektart>((version == null ? 0 : this.startList.Count));
            if (version != null)
            {
                foreach (string oaname in this.startList)                {
                    // startList stores names without the "* " display marker, so they resolve
                    // directly.
                    Objektart oa = Objektart.Gib(oaname, version);
                    if (oa.IstKonfiguriert())
                    {
                        oalist.Add(oa);
                    }
                }
            }
            return oalist;
        }

        /// <summary>
        /// Fragt und errechet den Umfang für Objekte der Objektart ab 
        /// </summary>
        /// <param name="oa">Betrachtete Objektart</param>
        /// <returns></returns>
        public int GibUmfang(Objektart oa)
        {
            // Stays 0 for a null object type.
            int St = 0;
            if (oa != null)
            {
                // Sentinels meaning "no bound from the profile"; the switch below replaces them
                // with defaults that depend on the size.
                int wertMin = int.MinValue;
                int wertMax = int.MaxValue;

                if (profile != null)
                {
                    // The profile gives the cardinality as [min, max]; with fewer than two entries
                    // the sentinels stay.
                    ArrayList range = profile.GibKardinalitaet(oa);
                    if (range != null && range.Count > 1)
                    {
                        wertMin = (int)range[0];
                        wertMax = (int)range[1];

                        // When nothing can be drawn, the maximum is returned directly, e.g. [2, 2]
                        // returns 2 and [0, 0] returns 0.
                        if (wertMax.Equals(0) || wertMin >= wertMax)
                        {
                            return wertMax;
                        }
                        else if (wertMin.Equals(0))
                        {
                            // A minimum of 0 becomes 1 so that at least one object is drawn, e.g.
                            // [0, 5] becomes [1, 5].
                            wertMin++;
                        }
                    }
                }

                // Random.Next excludes its upper argument. Without profile bounds, klein draws 1
                // to 3, mittel 3 to 10 and groß 7 to 29. A profile range [1, 5] draws 1 to 4 for
                // every size. A range [2, int.MaxValue] under klein draws from Next(2, Max(4, 3)),
                // that is 2 or 3.
                switch (this.GibDatenumfang())
                {
                    case Datenumfang.klein:
                        St = this.random.Next(wertMin == int.MinValue ? 1 : wertMin, wertMax == int.MaxValue ? Math.Max(4, wertMin + 1) : wertMax);
                        break;

                    case Datenumfang.mittel:
                        St = this.random.Next(wertMin == int.MinValue ? 3 : wertMin, wertMax == int.MaxValue ? Math.Max(11, wertMin + 1) : wertMax);
                        break;

                    case Datenumfang.groß:
                        St = this.random.Next(wertMin == int.MinValue ? 7 : wertMin, wertMax == int.MaxValue ? Math.Max(30, wertMin + 1) : wertMax);
                        break;
                }
            }
            return St;
        }

        /// <summary>
        /// Fragt und erstellt den Umfang für die Belegung für Eigenschaften ab
        /// </summary>
        /// <param name="property">Betrachtete Eigenschaft</param>
        /// <param name="eigList">Liste der Eigenschaften der Objektart, die schon belegt wurden</param>
        /// <returns></returns>
        public List<int> GibUmfang(Eigenschaft property, List<Eigenschaft> eigList)
        {
            // Built as [lower, upper], the count interval for the property.
            List<int> list = new List<int>(2);
            int St = -1;
            // Cardinality of an association's target type. For other properties these stay at the
            // extremes, so the clipping at the end changes nothing.
            int bMin = int.MinValue, bMax = int.MaxValue;

            if (property != null && profile != null)
            {
                // For an association whose target has a fixed cardinality n, not unbounded, [n, n]
                // is returned at once, ignoring cardMap and the size.
                if (property.GibTyp().Equals(eTyp.Assoziation))
                {
                    ArrayList subrange = profile.GibKardinalitaet(property.GibAssoziation());
                    if (subrange != null && subrange.Count > 1)
                    {
                        bMin = (int)subrange[0];
                        bMax = (int)subrange[1];
                        if (bMax == bMin && bMax != int.MaxValue)
                        {
                            list.Add(bMin);
                            list.Add(bMax);
                            return list;
                        }
                    }
                }
            }

            // St becomes the size cap: 3, 10 or 30.
            switch (this.GibDatenumfang())
            {
                case Datenumfang.klein:
                    St = (int)mapSize["klein"];
                    break;
                case Datenumfang.mittel:
                    St = (int)mapSize["mittel"];
                    break;
                case Datenumfang.groß:
                    St = (int)mapSize["groß"];
                    break;
            }
            // Without a property the interval is simply [0, cap], e.g. [0, 10] for mittel.
            if (property == null)
            {
                list.Add(0);
                list.Add(St);
            }
            else
            {
                Eigenschaft last;
                // same picks the profile cardinality used below: the overload taking the
                // enumerator when the property is found in it for eigList, otherwise the overload
                // taking the property.
                Enumerator it = Testdaten.GibEigenschaftsEnumerator(eigList, profile, out last);
                bool same = Navigator.IstInEnumerator(it, property, eigList);
                // Same "Objektart:Eigenschaft" key as in the selection and Leave handlers, so
                // intervals entered by the user apply here.
                string key = property.GibObjektart().GibName() + ":" + property.GibName();
                // Without a cardMap entry, min 0 and max int.MaxValue never replace the profile
                // bounds except when they coincide with them.
                int min = 0;
                int max = int.MaxValue;
                if (this.cardMap.ContainsKey(key))
                {
                    min = this.cardMap[key][0];
                    max = this.cardMap[key][1];
                }
                // Requires range to have at least two entries; this path has no count check,
                // unlike the object type overload.
                ArrayList range = same ? this.profile.GibKardinalitaet(it) : this.profile.GibKardinalitaet(property);

                list.Add((int)range[0]);
                // The user minimum replaces the profile minimum only if it lies inside the profile
                // range.
                if (min >= list[0] && min <= (int)range[1])
                {
                    list[0] = min;
                }

                list.Add((int)range[1]);
                // The user maximum replaces the profile maximum only if it is at least the user
                // minimum and the current lower bound and does not exceed the profile maximum. A
                // maximum entered below the minimum is therefore ignored here.
                if (max >= min && max >= list[0] && max <= list[1])
                {
                    list[1] = max;
                }
                // A unique property gets an upper bound of 1. Otherwise the size cap replaces the
                // upper bound if it fits, e.g. profile [0, *] under mittel gives [0, 10], while
                // profile [0, 5] under groß keeps [0, 5], since 30 exceeds 5.
                if (property.IstEindeutig())
                {
                    list[1] = 1;
                }
                else if (St >= list[0] && St <= list[1])
                {
                    list[1] = St;
                }

                // Überlappung des OKSTRA-Kardinalität-und-Testdaten-Intervalles?
                if (list[1] > bMax)
                {
                    list[1] = bMax;
                }
                if (list[0] < bMin)
                {
                    if (bMin <= list[1])
                    {
                        list[0] = bMin;
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Erstellt einen (zufälligen) Wert für eine Eigenschaft
        /// </summary>
        /// <param name="interval">integer-Intervall des Wertebereichs</param>
        /// <returns></returns>
        public int Zufallswert(List<int> interval)
        {
            // Makes the upper bound inclusive by passing max + 1, e.g. [1, 3] draws 1, 2 or 3. At
            // int.MaxValue, + 1 would overflow, so that value itself is excluded.
            return random.Next(interval[0], (interval[1].Equals(int.MaxValue) ? interval[1] : interval[1] + 1));
        }
        /// <summary>
        /// Erstellt einen (zufälligen) Wert für eine Eigenschaft
        /// </summary>
        /// <param name="interval">double-Intervall des Wertebereichs</param>
        /// <returns></returns>
        public double Zufallswert(List<double> interval)
        {
            // An interval narrower than the epsilon setting returns its first bound. Otherwise the
            // draw is uniform in [lower, lower + diff), whichever order the bounds come in, e.g.
            // [5.0, 2.0] draws from [2.0, 5.0).
            if (Math.Abs(interval[1] - interval[0]) < Umgebung.GibEinstellung<double>(eEinstellung.epsilonUnicode))
            {
                return interval[0];
            }
            else
            {
                // evt. variieren
                double rnd = random.NextDouble();
                double diff = interval[1] > interval[0] ? interval[1] - interval[0] : interval[0] - interval[1];
                return (interval[0] < interval[1] ? interval[0] : interval[1]) + (diff * rnd);
            }
        }
        /// <summary>
        /// Erstellt einen (zufälligen) Wert für eine Eigenschaft
        /// </summary>
        /// <param name="interval">float-Intervall des Wertebereichs</param>
        /// <returns></returns>
        public float Zufallswert(List<float> interval)
        {
            // Same scheme as the double overload; the width is compared against the epsilon as a
            // double.
            if (Math.Abs(interval[1] - interval[0]) < Umgebung.GibEinstellung<double>(eEinstellung.epsilonUnicode))
            {
                return interval[0];
            }
            else
            {
                // evt. variieren
                float rnd = (float)random.NextDouble();
                float diff = interval[1] > interval[0] ? interval[1] - interval[0] : interval[0] - interval[1];
                return (interval[0] < interval[1] ? interval[0] : interval[1]) + (diff * rnd);
            }
        }

        /// <summary>
        /// Erstellt einen (zufälligen) Wert für eine Eigenschaft
        /// </summary>
        /// <param name="interval">ulong-Intervall des Wertebereichs</param>
        /// <returns></returns>
        public ulong Zufallswert(List<ulong> interval)
        {
            if (interval[0] == interval[1])
            {
                return interval[0];
            }
            else
            {
                // evt. variieren
                ulong diff = interval[1] > interval[0] ? interval[1] - interval[0] : interval[0] - interval[1];
                random.NextDouble(); //dummy
                return (interval[1] > interval[0] ? interval[0] : interval[1]) + diff;
            }
        }

        /// <summary>
        /// Resetmethode für die Steuerung im Hauptprogramm
        /// </summary>
        public void Reset()
        {
            // Clears selection state and caches but leaves the static schema, start type and
            // version strings, so a later Load can still restore the previous choice. Afterwards
            // profile and version are null, and the handlers and accessors that test them do
            // nothing.
            this.schließt = false;
            this.profile = null;
            if (this.version != null)
            {
                // The form owns the version, so it is released with Vernichte before the reference
                // is dropped.
                this.version.Vernichte(); this.version = null;
            }
            this.objtype = null;
            this.property = null;

            // Auswahlelemente der Forms leeren
            this.comboBoxSchema.Items.Clear();
            this.comboBoxObjektart.Items.Clear();
            this.comboBoxEigenschaft.Items.Clear();

            // Emptying the caches makes the handlers rebuild their lists from the profile on the
            // next selection; cardMap loses any intervals the user entered.
            this.objtypeMap.Clear();
            this.propertyMap.Clear();
            this.startList.Clear();
            this.cardMap.Clear();

        }
        /// <summary>
        /// Formanzeige
        /// </summary>
        private void DatenParameter_Load(object sender, EventArgs e)
        {
            // Selecting "klein" ensures GibDatenumfang has an item and that the object type
            // handler can look up a cap when seeding cardMap.
            comboBoxSize.SelectedIndex = 0;

            if (version != null)
            {
                //Den letzten Zustand aufrufen, wenn die Version gleich geblieben ist
                string scheme = schemaname;
                string oaname = startoa;

                this.objtypeMap.Clear();

                // Liste Schema einfügen
                SortedDictionary<string, string> list = new SortedDictionary<string, string>();

                // Schemas go into a sorted dictionary so they are listed alphabetically, minus the
                // base, data type, key table and geometry schemas. Add throws if the enumerator
                // yields a name twice.
                Oklabi_NET.Enumerator enumerator = version.GibSchemaEnumerator();
                while (enumerator.MoveNext())
                {
                    string element = (string)enumerator.Current;

                    if (element != "Basis" &&
                        element != "Datentypen" &&
                        element != "S_Datentypen" &&
                        element != "Schluesseltabellen" &&
                        element != "Schlüsseltabellen" &&
                        element != "S_Geometrieschema")
                        list.Add(element, element);
                }

                SortedDictionary<string, string>.Enumerator enumerator2 = list.GetEnumerator();

                while (enumerator2.MoveNext())
                {
                    comboBoxSchema.Items.Add(enumerator2.Current.Key);
                }

                if (comboBoxSchema.Items.Count > 0)
                {
                     // Setting the index runs comboBoxSchema_SelectedIndexChanged. That fills the
                     // object type list and, through its own selection, the property list.
                     comboBoxSchema.SelectedIndex = 0;
                }

                // Erzeugen stays disabled until buttonWahl_Click marks at least one start type.
                this.buttonCreate.Enabled = false;

                // Restores only when the version text equals the stored one and both a schema and
                // a start type were recorded.
                if (startversion.Equals(version.GibText(true)) && !scheme.Length.Equals(0) && oaname.Length > 0)
                {
                    comboBoxSchema.SelectedItem = scheme;
                    System.Threading.Thread.Sleep(10);
                    comboBoxObjektart.SelectedItem = oaname;

                    //Verhindern, dass alle Wahlen wieder entfernt werden, wieso weiss ich auch nicht
                    System.Threading.Thread.Sleep(10);
                    // The instance was created with an empty startList, so this toggle marks the
                    // restored type as the only start type and enables Erzeugen.
                    buttonWahl_Click(sender, e);
                }
                else
                {
                    // Otherwise records the current version and the defaults the handlers
                    // selected, so the next dialog can restore them.
                    startversion = version.GibText(true);

                    //Dirty fix AUsfüllung aller Schema-haltigen Elementen
                    System.Threading.Thread.Sleep(5);
                    schemaname = (string)this.comboBoxSchema.SelectedItem;
                    System.Threading.Thread.Sleep(10);
                    startoa = (string)this.comboBoxObjektart.SelectedItem;
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The button click and the FormClosing it can cause both land here; the flag lets the
            // body run only once.
            if (!this.schließt)
            {
                this.schließt = true;

                // The version is released on cancel only. On create it stays alive, because
                // GibObjektarten resolves start types through it.
                if (this.version != null)
                {
                    this.version.Vernichte();
                    this.version = null;
                }

                BrichAb(sender, e);
            }
        }

        private void buttonCreate_Click(object sender, EventArgs e)
        {
            if (!this.schließt)
            {
                // Set before Schließe so that the FormClosing handler does not treat this close as
                // a cancel.
                this.schließt = true;
                Schließe(sender, e);
            }
        }

        private void DatenParameter_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window any other way, e.g. from the title bar, counts as cancel and
            // releases the version.
            if (!this.schließt)
            {
                this.buttonCancel_Click(sender, e);
            }
        }

        #region Schema, Objektart, Eigenschaft

        /// <summary>
        /// Die Objekte abfragen, wenn das Schema gewechselt wurde
        /// </summary>
        private void comboBoxSchema_SelectedIndexChanged(object sender, EventArgs e)
        { //Parameter eintauchen
            if (version != null)
            {

                // This local hides the static field; the static is assigned through
                // DatenParameter.schemaname below.
                string schemaname = (string)this.comboBoxSchema.SelectedItem;
                if (schemaname != null && schemaname.Trim().Length > 0)
                {
                    List<Objektart> list = null;
                    // The first time a schema is chosen, its list is built from all object types
                    // of the version that are instantiable, in this schema, not conceptual, not
                    // key tables and allowed by the profile. Later choices reuse the cached list.
                    if (!this.objtypeMap.ContainsKey(schemaname))
                    {
                        list = new List<Objektart>();
                        this.objtypeMap.Add(schemaname, list);

                        Oklabi_NET.Enumerator enumerator = Objektart.GibEnumerator(this.version);
                        while (enumerator.MoveNext())
                        {
                            Objektart oatype = (Objektart)enumerator.Current;
                            if (oatype.IstInstanzierbar() && oatype.GibSchemaname().Equals(schemaname) && !oatype.IstKonzeptionell()
                                 && !oatype.IstSchluesseltabelle() && this.profile.IstZugelassen<Objektart>(oatype))
                            {
                                list.Add(oatype);
                            }
                        }
                    }
                    else
                    {
                        list = this.objtypeMap[schemaname];
                    }
                    DatenParameter.schemaname = schemaname;

                    //Neubelegung
                    comboBoxObjektart.Items.Clear();
                    comboBoxEigenschaft.Items.Clear();
                    textBoxTyp.Text = "";
                    textBoxMin.Text = "";
                    textBoxMax.Text = "";

                    // Index of the previously chosen start type, so it can be reselected after the
                    // list is rebuilt.
                    int start = -1;

                    foreach (Objektart oatype in list)
                    {
                        string name = oatype.GibName();
                        if (DatenParameter.startoa.Contains(name))
                        {
                            start = this.comboBoxObjektart.Items.Count;
                        }
                        // Types already in startList are shown with a "* " prefix; the object type
                        // handler and buttonWahl_Click strip it again.
                        if (this.startList.Contains(name))
                        {
                            name = "* " + name;
                        }

                        comboBoxObjektart.Items.Add(name);

                        // Selecting the first entry runs the object type handler, so the property
                        // list follows the first type unless start overrides it below.
                        if (this.comboBoxObjektart.Items.Count == 1)
                        {
                            this.comboBoxObjektart.SelectedIndex = 0;
                        }
                    }

                    // An empty schema gets a single blank entry so the box still has a selection,
                    // and startoa is cleared so no stale type is restored.
                    if (comboBoxObjektart.Items.Count == 0)
                    {
                        comboBoxObjektart.Items.Add(" ");
                        comboBoxObjektart.SelectedIndex = 0;
                        startoa = "";
                        return;
                    }
                    else if (start != -1)
                    {
                        this.comboBoxObjektart.SelectedIndex = start;
                    }
                }
            }
        }

        /// <summary>
        /// Die Eigenschaften abfragen, wenn die Objektart gewechselt wurde
        /// </summary>
        private void comboBoxObjektart_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Parameter einlesen
            if (version != null)
            {
                string objektklasse = (string)this.comboBoxObjektart.SelectedItem;
                // Strips the marker and sets the caption: Abwählen for a marked type, Wählen
                // otherwise.
                if (objektklasse != null && objektklasse.StartsWith("* "))
                {
                    objektklasse = objektklasse.Substring(2);
                    buttonWahl.Text = "Abwählen";
                }
                else
                {
                    buttonWahl.Text = "Wählen";
                }
                buttonWahl.Enabled = true;
                if (objektklasse != null && objektklasse.Trim().Length > 0)
                {
                    startoa = objektklasse;
                    Objektart type = Objektart.Gib(objektklasse, this.version);
                    objtype = type;
                    List<Eigenschaft> list = null;
                    // Built once per type: keeps properties that are neither implicit nor
                    // artificial and whose profile maximum is above 0 after unique properties are
                    // capped at 1.
                    if (!this.propertyMap.ContainsKey(objektklasse))
                    {
                        list = new List<Eigenschaft>();
                        this.propertyMap.Add(objektklasse, list);

                        IEnumerator enumerator = type.GibEigenschaften(true).GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            Eigenschaft property = (Eigenschaft)enumerator.Current;
                            if (!property.IstImplizit() && !property.IstKuenstlich())
                            {
                                // Mindestens einmal zulässig?
                                ArrayList range = this.profile.GibKardinalitaet(property);

                                // A unique property holds at most one value, so its maximum is
                                // treated as 1.
                                if (property.IstEindeutig() && ((int)range[1]) > 1) { range[1] = 1; }

                                if ((int)range[1] > 0)
                                {
                                    // Initialisiere Kardinalität
                                    string kkey = objektklasse + ":" + property.GibName();
                                    // Seeds each key once with [profile min, min(profile max, size
                                    // cap)] for the size selected at that moment, e.g. profile [0,
                                    // *] under klein seeds [0, 3]. Changing the size later leaves
                                    // existing entries unchanged.
                                    if (!this.cardMap.ContainsKey(kkey))
                                    {
                                        int max = (int)range[1];

                                        // Begrenzt?
                                        if (mapSize.ContainsKey(this.comboBoxSize.SelectedItem))
                                        {
                                            max = System.Math.Min(max, (int)mapSize[this.comboBoxSize.SelectedItem]);
                                        }

                                        List<int> init = new List<int>(2);
                                        init.Add((int)range[0]);
                                        init.Add(max);
                                        this.cardMap.Add(kkey, init);
                                    }

                                    // Assoziation?
                                    if (property.GibTyp().Equals(eTyp.Assoziation))
                                    {
                                        Objektart oa = property.GibAssoziation();
                                        if (oa != null)
                                        {
                                            bool found = this.profile.IstZugelassen<Objektart>(oa);
                                            if (!found)
                                            {
                                                SortedList specialization = new SortedList();
                                                Navigator.GibSubklassen(oa, ref specialization);

                                                System.Collections.IDictionaryEnumerator enumo = specialization.GetEnumerator();
                                                while (enumo.MoveNext())
                                                {
                                                    // Each entry carries the subclass at index 0 and a
                                                    // flag at index 1.
                                                    object[] arg = (object[])enumo.Value;

                                                    // Falls die Generalisierung zulässig ist
                                                    if ((bool)arg[1])
                                                    {
                                                        Objektart subOa = arg[0] as Objektart;

                                                        if (this.profile.IstZugelassen<Objektart>(subOa))
                                                        {
                                                            found = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            if (found)
                                            {
                                                list.Add(property);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        list.Add(property);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        list = this.propertyMap[objektklasse];
                    }
                    // Refilling and selecting the first property runs the property handler, which
                    // shows that property's type and bounds.
                    comboBoxEigenschaft.Items.Clear();
                    textBoxTyp.Text = "";
                    textBoxMin.Text = "";
                    textBoxMax.Text = "";
                    foreach (Eigenschaft eig in list)
                    {
                        comboBoxEigenschaft.Items.Add(eig.GibName());

                        if (this.comboBoxEigenschaft.Items.Count == 1)
                        {
                            this.comboBoxEigenschaft.SelectedIndex = 0;
                        }
                    }

                    // leere Liste
                    if (comboBoxEigenschaft.Items.Count == 0)
                    {
                        // A blank entry keeps a selection when no property qualifies; the property
                        // handler ignores it and sets property to null.
                        comboBoxEigenschaft.Items.Add(" ");
                        comboBoxEigenschaft.SelectedIndex = 0;
                        return;
                    }
                }
            }
            else
            {
                // Without a version nothing can be chosen, so the current type and property are
                // dropped and Wählen is disabled.
                objtype = null; property = null;
                buttonWahl.Text = "Wählen";
                buttonWahl.Enabled = false;
            }
        }

        /// <summary>
        /// Den Typ und die aktuellen Grenzen der Eigenschaft anzeigen, wenn sie gewechselt wird
        /// </summary>
        private void comboBoxEigenschaft_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so the fields stay empty when no property can be resolved.
            textBoxTyp.Text = "";
            textBoxMin.Text = "";
            textBoxMax.Text = "";
            if (this.objtype != null)
            {
                string eigname = (string)this.comboBoxEigenschaft.SelectedItem;
                if (eigname != null && eigname.Trim().Length > 0)
                {
                    this.property = Eigenschaft.Gib(eigname, this.objtype);

                    // Zeige Typ
                    string type = Umgebung.GibTextZuWert(eAufzaehlungen.Typ, (int)property.GibTyp());
                    if (property.IstMehrwertig())
                    {
                        type += " (" + (property.IstGeordnet() ? "Liste" : "Menge") + ")";
                    }

                    textBoxTyp.Text = type;

                    // Zeige mögliche Grenzen
                    string schluessel = property.GibObjektart().GibName() + ":" + eigname;
                    // Shows the cardMap interval when one is seeded, with int.MaxValue shown as
                    // "*". Otherwise it shows the profile range, with unique properties capped at
                    // 1.
                    if (this.cardMap.ContainsKey(schluessel))
                    {
                        this.textBoxMin.Text = this.cardMap[schluessel][0].ToString();
                        this.textBoxMax.Text = !(this.cardMap[schluessel][1]).Equals(int.MaxValue) ? this.cardMap[schluessel][1].ToString() : "*";
                    }
                    else
                    {
                        ArrayList range = this.profile.GibKardinalitaet(this.property);

                        if (property.IstEindeutig() && ((int)range[1]) > 1) { range[1] = 1; }

                        this.textBoxMin.Text = range[0].ToString();
                        this.textBoxMax.Text = (range[1]).Equals(int.MaxValue) ? "*" : range[1].ToString();
                    }
                }
                else
                {
                    this.property = null;
                }
            }
            else
            {
                this.property = null;
            }
        }
        #endregion

        //Buttons
        private void buttonWahl_Click(object sender, EventArgs e)
        {
            if (version != null)
            {
                string objektklasse = (string)this.comboBoxObjektart.SelectedItem;
                // Toggles the start-type mark: removes the type from startList or adds it, and
                // rewrites the shown item with or without the "* " prefix.
                if (objektklasse.Trim().Length > 0)
                {
                    if (objektklasse.StartsWith("* "))
                    {
                        objektklasse = objektklasse.Substring(2);
                    }
                    if (this.startList.Contains(objektklasse))
                    {
                        this.startList.Remove(objektklasse);
                        this.comboBoxObjektart.Items[this.comboBoxObjektart.SelectedIndex] = objektklasse;
                    }
                    else
                    {
                        this.startList.Add(objektklasse);
                        this.comboBoxObjektart.Items[this.comboBoxObjektart.SelectedIndex] = "* "+ objektklasse;
                    }
                }
            }
            // Erzeugen is enabled only while at least one start type is marked; focus moves to
            // Erzeugen if it is enabled, otherwise to Abbrechen.
            this.buttonCreate.Enabled = (this.startList.Count > 0);
            if (this.buttonCreate.Enabled)
            {
                this.buttonCreate.Select();
            }
            else
            {
                this.buttonCancel.Select();
            }
        }

        // Eingabe des Intervalls für die Kardinalität für die neuen Daten
        private void textBoxMax_Leave(object sender, EventArgs e)
        {
            try
            {
                if (profile != null && objtype != null && property != null)
                {
                    // "*" means unbounded and is stored as int.MaxValue.
                    bool stern = textBoxMax.Text.Equals("*");
                    int val = stern ? int.MaxValue : 0;
                    string keystr = objtype.GibName() + ":" + property.GibName();
                    if (stern || int.TryParse(textBoxMax.Text, out val))
                    {
                        // Only existing cardMap entries are edited; the object type handler seeds
                        // them for every listed property.
                        if (this.cardMap.ContainsKey(keystr))
                        {
                            ArrayList range = this.profile.GibKardinalitaet(this.property);

                            if (property.IstEindeutig() && ((int)range[1]) > 1) { range[1] = 1; }

                            int autMin = (int)range[0];
                            // A new maximum is stored only if it lies inside the profile interval,
                            // with unique properties capped at 1. With profile [0, 5], entering 4
                            // stores 4 and entering 9 keeps the old value. The box then shows the
                            // stored value.
                            if (((int)range[1]) >= val && autMin <= val)
                            {
                                this.cardMap[keystr][1] = val;
                            }
                            this.textBoxMax.Text = this.cardMap[keystr][1].ToString();
                        }
                    }
                    else if (this.cardMap.ContainsKey(keystr))
                    {
                        textBoxMax.Text = this.cardMap[keystr][1].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                string trash = ex.Message;
            }
        }

        // Eingabe des Intervalls für die Kardinalität für die neuen Daten
        private void textBoxMin_Leave(object sender, EventArgs e)
        {
            try
            {
                if (profile != null && objtype != null && property != null)
                {
                    int val = 0;
                    string keystr = objtype.GibName() + ":" + property.GibName();
                    if (int.TryParse(textBoxMin.Text, out val))
                    {
                        if (this.cardMap.ContainsKey(keystr))
                        {
                            ArrayList range = this.profile.GibKardinalitaet(this.property);

                            if (property.IstEindeutig() && ((int)range[1]) > 1) { range[1] = 1; }

                            int autMax = (int)range[1];
                            // The new minimum is checked against the profile interval only, not
                            // against the stored maximum; GibUmfang(Eigenschaft) later ignores a
                            // stored maximum that lies below the minimum.
                            if (autMax >= val && ((int)range[0]) <= val)
                            {
                                this.cardMap[keystr][0] = val;
                            }
                            this.textBoxMin.Text = this.cardMap[keystr][0].ToString();
                        }
                    }
                    else if (this.cardMap.ContainsKey(keystr))
                    {
                        textBoxMin.Text = this.cardMap[keystr][0].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                string trash = ex.Message;
            }
        }
    }
}
