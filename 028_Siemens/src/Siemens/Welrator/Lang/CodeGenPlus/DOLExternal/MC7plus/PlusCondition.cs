namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The condition of an MC7plus instruction, by its code (0 to 32; see Module1.ToUmCondition).
    /// </summary>
    public enum PlusCondition
    {
    // Members the PLC languages name that this copy lacked (values follow the last one).
    CC_UC = 0,
    AA2 = 1,
    AA3 = 2,
    AA4 = 3,
    AA5 = 4,
    AA6 = 5,
    AA7 = 6,
    BA = 7,
    BA1 = 8,
    BA2 = 9,
    IA1 = 10,
    IA2 = 11,
    IA3 = 12,
    IA4 = 13,
    IA5 = 14,
    IA6 = 15,
    IA7 = 16,
    DE = 17,
    DE1 = 18,
    DE2 = 19,
    DE3 = 20,
    DE4 = 21,
    DE5 = 22,
    DE6 = 23,
    DE7 = 24,
    DS = 25,
    DS1 = 26,
    DS2 = 27,
    DS3 = 28,
    DS4 = 29,
    DS5 = 30,
    DS6 = 31,
    DS7 = 32,
    AA1 = 33,
    }
}
