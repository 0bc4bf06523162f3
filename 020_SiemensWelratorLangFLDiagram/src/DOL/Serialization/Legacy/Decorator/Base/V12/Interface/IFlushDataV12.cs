namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface
{
    /// <summary>
    /// An algorithm to flush the data from the intern decorators to the "user" defined decorators.
    /// 
    /// </summary>
    interface IFlushDataV12
    {
        /// <summary>
        /// A method to flush the data from the intern decorators to the "user" defined decorators.
        /// </summary>
        /// <returns>
        /// True if successful, false if an error occurs.
        /// </returns>
        bool FlushData();
    }
}
