// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
// Reads data/schema.xml (format described at the top of that file) once, on first use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Oklabi_NET
{
    /// <summary>One version of a data model: its object types in file order.</summary>
    internal class VersionsDef
    {
        internal string Modell, Namensraum;
        internal int Haupt, Unter, Wartung;
        internal eModellierung Modellierung;
        internal readonly List<Objektart> Arten = new List<Objektart>();
        internal readonly Dictionary<string, Objektart> NachName = new Dictionary<string, Objektart>();
        internal readonly List<string> Schemata = new List<string>();
        internal Datenbestand Katalog; // holds the key-table entries
    }

    internal static class Schema
    {
        static List<VersionsDef> versionen;
        static readonly object sperre = new object();

        internal static List<VersionsDef> Versionen
        {
            get { lock (sperre) { if (versionen == null) versionen = Lade(Path.Combine(Umgebung.Datenordner, "schema.xml")); return versionen; } }
        }

        internal static VersionsDef Finde(string modell, int h, int u, int w)
        {
            foreach (VersionsDef v in Versionen)
                if (v.Modell == modell && v.Haupt == h && v.Unter == u && v.Wartung == w) return v;
            return null;
        }

        static List<VersionsDef> Lade(string datei)
        {
            var liste = new List<VersionsDef>();
            var doc = new XmlDocument();
            doc.Load(datei);
            int oid = 1;
            foreach (XmlElement m in doc.DocumentElement.SelectNodes("modell"))
                foreach (XmlElement ve in m.SelectNodes("version"))
                {
                    var v = new VersionsDef { Modell = m.GetAttribute("name"), Namensraum = ve.GetAttribute("namensraum") };
                    string[] n = ve.GetAttribute("nummer").Split('.');
                    v.Haupt = int.Parse(n[0]); v.Unter = int.Parse(n[1]); v.Wartung = n.Length > 2 ? int.Parse(n[2]) : 0;
                    v.Modellierung = (eModellierung)Enum.Parse(typeof(eModellierung), ve.GetAttribute("modellierung"));
                    // Raw definitions by name: inherited ones first (from erbt), then this version's own.
                    var roh = new List<KeyValuePair<string, XmlElement>>();
                    string erbt = ve.GetAttribute("erbt");
                    if (erbt.Length > 0)
                        foreach (XmlElement alt in m.SelectNodes("version[@nummer='" + erbt + "']/paket/*"))
                            roh.Add(new KeyValuePair<string, XmlElement>(((XmlElement)alt.ParentNode).GetAttribute("name"), alt));
                    foreach (XmlElement e in ve.SelectNodes("paket/*"))
                    {
                        int i = roh.FindIndex(p => p.Value.GetAttribute("name") == e.GetAttribute("name"));
                        var neu = new KeyValuePair<string, XmlElement>(((XmlElement)e.ParentNode).GetAttribute("name"), e);
                        if (i >= 0) roh[i] = neu; else roh.Add(neu);
                    }
                    foreach (XmlElement weg in ve.SelectNodes("entferne"))
                        roh.RemoveAll(p => p.Value.GetAttribute("name") == weg.GetAttribute("name"));
                    string wurzel = ve.GetAttribute("wurzel");
                    foreach (var p in roh)
                    {
                        var oa = Objektart.AusSchema(v, p.Key, p.Value, wurzel, oid++);
                        v.Arten.Add(oa);
                        v.NachName[oa.GibName()] = oa;
                        if (!v.Schemata.Contains(p.Key)) v.Schemata.Add(p.Key);
                        foreach (XmlElement ee in p.Value.SelectNodes("eigenschaft"))
                            oa.FuegeEigenschaftHinzu(Eigenschaft.AusSchema(oa, ee, oid++));
                    }
                    liste.Add(v);
                }
            // Key-table entries become objects of a catalogue data set per version.
            foreach (VersionsDef v in liste)
            {
                v.Katalog = Datenbestand.ErzeugeIntern(v);
                foreach (Objektart oa in v.Arten)
                    if (oa.Definition.Name == "schluesseltabelle")
                        foreach (XmlElement ein in oa.Definition.SelectNodes("eintrag"))
                        {
                            Fachobjekt fo = v.Katalog.FuegeHinzu(oa);
                            Eigenschaft k = Eigenschaft.Gib("Kennung", oa);
                            string s = ein.GetAttribute("kennung");
                            fo.Setze("Kennung", AnyType.Erzeuge(k.Art == Eigenschaft.Wertart.Ganzzahl ? (object)int.Parse(s) : s));
                            fo.Setze("Langtext", AnyType.Erzeuge(ein.GetAttribute("langtext")));
                        }
            }
            return liste;
        }
    }
}

namespace Oklabi_NET
{
    /// <summary>Builds the library's exception (Ausnahme) with severity Fehler.</summary>
    internal static class Fehler
    {
        internal static Exception Neu(string text, Exception ursache = null)
        {
            return new Ausnahme(text, eMeldTyp.Fehler, ursache);
        }

        /// <summary>Umgebung.Melde as a data message.</summary>
        internal static void Melde(string text, eMeldTyp typ)
        {
            Umgebung.Melde(-1, text, typ, eProtokollTyp.Daten);
        }
    }
}
