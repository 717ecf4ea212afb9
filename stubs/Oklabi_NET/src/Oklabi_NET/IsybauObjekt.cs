// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Xml;

namespace Oklabi_NET
{
    public partial class IsybauObjekt
    {
        /// <summary>Reads an ISYBAU XML file (format in README.md): every element with a child
        /// Objektbezeichnung is one Fremdobjekt, found by that text.</summary>
        public static Fremddatenbestand Importiere(DateiEingabe datei)
        {
            var doc = new XmlDocument();
            doc.LoadXml(datei.LiesText());
            var b = new Fremddatenbestand();
            foreach (XmlElement e in doc.SelectNodes("//*[*[local-name()='Objektbezeichnung']]"))
            {
                var f = new Fremdobjekt { Art = e.LocalName };
                foreach (XmlNode k in e.ChildNodes)
                    if (k is XmlElement w && w.ChildNodes.Count == 1 && w.FirstChild is XmlText) f.Werte[w.LocalName] = w.InnerText.Trim();
                f.Kennung = f.Werte["Objektbezeichnung"];
                if (b.Objekte.ContainsKey(f.Kennung)) throw Fehler.Neu("ISYBAU-Objekt " + f.Kennung + " ist doppelt");
                b.Objekte[f.Kennung] = f;
            }
            return b;
        }
    }
}
