namespace Siemens.Welrator.PlcLanguages.IdentManager
{
    /// <summary>
    /// The final block filter of the PLC languages (named by PSCollectionBase, PSConstants).
    /// </summary>
    public class FinalBlockFilter
    {
    }
}
