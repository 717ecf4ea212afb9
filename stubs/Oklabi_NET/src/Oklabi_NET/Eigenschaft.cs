// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Eigenschaft
    {
        public int CompareTo(Eigenschaft p1) { throw new NotImplementedException(); }
        public static Eigenschaft Gib(string p1, Objektart p2) { throw new NotImplementedException(); }
        public ArrayList GibAggregatKardinalitaet() { throw new NotImplementedException(); }
        public Objektart GibAssoziation() { throw new NotImplementedException(); }
        public eEinheitTyp GibEinheit() { throw new NotImplementedException(); }
        public Objektart GibFachdatentyp() { throw new NotImplementedException(); }
        public Objektart GibHerkunft() { throw new NotImplementedException(); }
        public string GibInverse() { throw new NotImplementedException(); }
        public ArrayList GibKardinalitaet() { throw new NotImplementedException(); }
        public int GibLaenge() { throw new NotImplementedException(); }
        public int GibLaengeMin() { throw new NotImplementedException(); }
        public string GibMuster() { throw new NotImplementedException(); }
        public string GibName() { throw new NotImplementedException(); }
        public ArrayList GibObergrenze() { throw new NotImplementedException(); }
        public Objektart GibObjektart() { throw new NotImplementedException(); }
        public int GibOID() { throw new NotImplementedException(); }
        public AnyType GibTabellenwert(int p1) { throw new NotImplementedException(); }
        public AnyType GibTabellenwert(string p1) { throw new NotImplementedException(); }
        public AnyType GibTabellenwerte() { throw new NotImplementedException(); }
        public eTyp GibTyp() { throw new NotImplementedException(); }
        public ArrayList GibUntergrenze() { throw new NotImplementedException(); }
        public Version GibVersion() { throw new NotImplementedException(); }
        public bool HatFachbedeutung() { throw new NotImplementedException(); }
        public bool HatVariableLaenge() { throw new NotImplementedException(); }
        public bool IstAggregatGeordnet() { throw new NotImplementedException(); }
        public bool IstAggregatMehrwertig() { throw new NotImplementedException(); }
        public bool IstEindeutig() { throw new NotImplementedException(); }
        public bool IstGeordnet() { throw new NotImplementedException(); }
        public bool IstImplizit() { throw new NotImplementedException(); }
        public bool IstInvers() { throw new NotImplementedException(); }
        public bool IstKennung() { throw new NotImplementedException(); }
        public bool IstKuenstlich() { throw new NotImplementedException(); }
        public bool IstLangtext() { throw new NotImplementedException(); }
        public bool IstMehrwertig() { throw new NotImplementedException(); }
        public bool IstNurLesbar() { throw new NotImplementedException(); }
        public bool IstOptional() { throw new NotImplementedException(); }
        protected Eigenschaft() { }
    }
}
