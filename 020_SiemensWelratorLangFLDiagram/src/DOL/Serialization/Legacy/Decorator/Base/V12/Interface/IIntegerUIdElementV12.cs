namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface
{
    /// <summary>
    /// Provides the interface for elements with a UId
    /// </summary>
    interface IIntegerUIdElementV12
    {
        /// <summary>
        /// The UId of the element.
        /// 
        /// Can only be set once, subsequent set calls are ignored.
        /// </summary>
        int? UId { get; }
    }
}
