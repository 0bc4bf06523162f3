namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines the unique id of a part attribute group.
    /// </summary>
    internal interface IPartAttributeGroup
    {
        /// <summary>
        /// Get/Set unique id.
        /// </summary>
        int UId { get; set; }
    }
}
