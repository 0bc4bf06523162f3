namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Define function to read the symbol t.
    /// </summary>
    interface ISymbolTInstanceTOpns
    {
        /// <summary>
        /// Get/Set the symbol t of tok instance.
        /// </summary>
        SymbolTInstanceTOpns SymbolTInstanceT { get; set; }
    }
}
