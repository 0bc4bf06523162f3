namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The older version's object type of a callee parameter's print data (IFParameterPrintData its attributes), of which
    /// the convert makes one entry of the block information's callee parameter print list.
    /// </summary>
    public static class FParameterPrintData
    {
    }
}
