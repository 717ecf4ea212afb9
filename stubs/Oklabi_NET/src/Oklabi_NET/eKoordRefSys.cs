// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Reference and height systems. A value is the system's EPSG code (the height systems
    /// DHHN92/DHHN_2016 keep the codes 160/170 that the batch program accepts); the named systems are
    /// aliases of their code, the first name of a line is the one shown. Values from 57344 on are
    /// the library's own: markers that stand for no single system, and ETRS89_UTM32, the form's
    /// placeholder target, which means the same system as UTM32N but must not share its value
    /// (the form treats it apart from the systems it lists).</summary>
    public enum eKoordRefSys
    {
        // Ohne Bezugssystem (Aliase von EPSG0)
        undefiniert = 0, EPSG0 = 0, Keine = 0, Ohne = 0, Unbekannt = 0, Undefiniert = 0, UNDEFINIERT = 0,
        // Höhensysteme
        DHHN92 = 160, EPSG160 = 160,
        DHHN_2016 = 170, EPSG170 = 170,
        // Pulkovo 1942(83), 3°-Gauß-Krüger-Zonen 3 bis 5
        Pulkovo42_3GK3 = 2397, SK42_3GK3 = 2397, Pulk42_83_og33 = 2397, EPSG2397 = 2397,
        Pulkovo42_3GK4 = 2398, SK42_3GK4 = 2398, Pulk42_83_og34 = 2398, EPSG2398 = 2398,
        Pulkovo42_3GK5 = 2399, SK42_3GK5 = 2399, Pulk42_83_og35 = 2399, EPSG2399 = 2399,
        // Geographische Systeme (x = Länge, y = Breite)
        ETRS89_LATLON = 4258, ETRS89Geo3Geogr2 = 4258,
        WGS84_LATLON = 4326, WGS84Geo3Geogr2 = 4326,
        ETRS89 = 4937, ETRS89_LATLONH = 4937, ETRS89Geo3GeogrH2 = 4937, EPSG4937 = 4937,
        WGS84 = 4979, WGS84_LATLONH = 4979, WGS84Geo3GeogrH2 = 4979, EPSG4979 = 4979,
        // ETRS89 / UTM
        ETRS89_UTM31 = 25831, ETRS89Geo3UTM31 = 25831,
        UTM32N = 25832, ETRS89Geo3UTM32 = 25832, EPSG25832 = 25832,
        UTM33N = 25833, ETRS89_UTM33 = 25833, ETRS89Geo3UTM33 = 25833, EPSG25833 = 25833,
        // Pulkovo 1942, 6°-Gauß-Krüger-Zonen 2 und 3
        SK42_6GK2 = 28462, Pulkovo42_6GK2 = 28462,
        SK42_6GK3 = 28463, Pulkovo42_6GK3 = 28463,
        // Amersfoort / RD New
        RD_AMERSFOORT = 28992,
        // DHDN, 3°-Gauß-Krüger-Zonen 2 bis 5
        GK2_DHDN = 31466, DHDN3GK2 = 31466, DHDN_3GK2 = 31466, gk2_dhdn = 31466, EPSG31466 = 31466,
        GK3_DHDN = 31467, DHDN3GK3 = 31467, DHDN_3GK3 = 31467, gk3_dhdn = 31467, EPSG31467 = 31467,
        GK4_DHDN = 31468, DHDN3GK4 = 31468, DHDN_3GK4 = 31468, gk4_dhdn = 31468, EPSG31468 = 31468,
        GK5_DHDN = 31469, DHDN3GK5 = 31469, DHDN_3GK5 = 31469, gk5_dhdn = 31469, EPSG31469 = 31469,
        // Eigene Werte ab 57344
        ETRS89_UTM32 = 57344 + 32,
        euref89_dhhn92 = 0xFFFD,
        egalbzw = 0xFFFE,
        Unbestimmt = 0xFFFF
    }
}
