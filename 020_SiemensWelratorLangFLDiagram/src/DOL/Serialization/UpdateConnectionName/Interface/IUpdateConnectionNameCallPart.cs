namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface
{
    /// <summary>
    /// Interface for Call boxes
    /// </summary>
    internal interface IUpdateConnectionNameCallPart : IUpdateConnectionNameBox
    {
        /// <summary>
        /// Ident reference of the called block's interface.
        /// </summary>
        int BlockInterfaceInfoRefId { get; }
    }
}
