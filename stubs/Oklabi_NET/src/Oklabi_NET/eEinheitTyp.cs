// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public enum eEinheitTyp
    {
        BFLAECHE,
        BKOERPER,
        BLINIE,
        BPUNKT,
        DATENSATZ,
        DATUM,
        EINZELMASS,
        EKOERPER,
        ETY_FLAECHE,
        ETY_GEOFLAECHE,
        ETY_GEOPUNKT,
        ETY_GEOSTRECKE,
        ETY_PUNKT,
        ETY_STRECKE,
        FLAECHE,
        Flaeche_2D,
        Flaeche_3D,
        GEOMETRIE_2_5D,
        GEOMETRIE_2D,
        GEOMETRIE_3D,
        LINIE,
        Linie_2D,
        Linie_3D,
        PUNKT,
        Punktgeometrie_2D,
        Punktgeometrie_3D,
        Volumen_3D,
        Volumen_4D,
        ZEIT,
        // the single geometry units are the geometry units (the database import asks for both names)
        EFLAECHE = FLAECHE,
        ELINIE = LINIE,
        EPUNKT = PUNKT,
        // the date unit: the database export asks for it under these names
        eDatum = DATUM,
        EBArbeitszeit_DatumZeitwert = DATUM
    }
}
