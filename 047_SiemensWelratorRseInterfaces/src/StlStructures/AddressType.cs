namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    public enum AddressType
    {
        /// <summary>
        /// AdrNull is -1 and AdrEmpty is 2; neither is a real input or output.
        /// </summary>
        AdrNull = -1,
        AdrInput = 0,
        AdrOutput = 1,
        AdrEmpty = 2
    }
}
