namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Implements a service facade for getting breakpoint location 
    /// using just the CPU code located stored in DLLs and the classic debug infos.
    /// </summary>
    internal class DebugBlockBreakPointServiceFacadeClassic : DebugBlockBreakPointServiceFacadeBase
    {
        #region Constructor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="debugBlockSupplierFacadeBase"></param>
        public DebugBlockBreakPointServiceFacadeClassic(DebugBlockSupplierFacadeBase debugBlockSupplierFacadeBase) :
            base(debugBlockSupplierFacadeBase)
        { }
        #endregion
    }
}
