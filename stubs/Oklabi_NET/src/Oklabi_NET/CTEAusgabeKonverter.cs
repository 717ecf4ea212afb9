// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>Writes the stand-in's CTE format (see CTEEingabeKonverter and the README), ending in the checksum line.</summary>
    public partial class CTEAusgabeKonverter
    {
        public static AusgabeKonverter Erzeuge(DateiAusgabe datei) { return new Schreiber { Ausgabe = datei }; }

        internal class Schreiber : AusgabeKonverter
        {
            internal override void Schreibe(Inhalt inh)
            {
                Version v = inh.Bestand.GibVersion();
                var b = new StringBuilder();
                b.Append(CTEEingabeKonverter.Kennung + " " + v.GibFachdatenmodell().GibName() + " " + v.GibText() + "\n");
                FblVersion fbl = FblFuer(inh.Bestand);
                if (fbl != null) b.Append("FACHBEDEUTUNGEN " + fbl.GibText() + "\n");
                if (inh.Profil != null) b.Append("PROFIL " + inh.Profil.GibName() + "\n");
                string gen;
                if (Metadaten.TryGetValue(eMetadaten.GENERATOR, out gen)) b.Append("GENERATOR " + gen + "\n");
                int n = 0;
                bool fremd = Umgebung.GibEinstellung<bool>(eEinstellung.fremdDatenVerpacken);
                foreach (var p in inh.Objekte)
                {
                    if (++n % 100 == 0) { Umgebung.Fortschritt(n, inh.Objekte.Count); if (Umgebung.IstAbgebrochen()) throw new Ausnahme("Das Entladen wurde vom Benutzer abgebrochen.", eMeldTyp.Warnung); }
                    b.Append("OBJEKT " + p.Key.GibObjektartname() + " " + p.Value + "\n");
                    foreach (var w in Werte(inh, p.Key))
                        foreach (object o in w.Value)
                        {
                            b.Append("  " + w.Key.GibName());
                            if (o is Fachobjekt z)
                            {
                                var r = Verweis(inh, z);
                                b.Append(r.Key ? " -> " + r.Value : " = " + CTEEingabeKonverter.Verschluessele(r.Value));
                            }
                            else if (o is Geometrie g)
                            {
                                string srs = Dateiformat.SrsText(g);
                                b.Append(" = " + (srs.Length > 0 ? srs + ";" : "") + g.GibWKT());
                            }
                            else b.Append(" = " + CTEEingabeKonverter.Verschluessele(Dateiformat.WertText(o)));
                            b.Append("\n");
                        }
                    // "Fremddaten verpacken": the linked objects of a neighbouring standard (README)
                    if (fremd)
                        foreach (Fremdobjekt fo in p.Key.Fremdobjekte)
                        {
                            b.Append("  FREMDOBJEKT " + fo.Art + "\n");
                            foreach (var w in fo.Werte) b.Append("    " + w.Key + " = " + CTEEingabeKonverter.Verschluessele(w.Value) + "\n");
                        }
                }
                Dateiformat.SchreibeMitPruefsumme(Ausgabe, b.ToString(), "", "");
            }
        }
    }
}
