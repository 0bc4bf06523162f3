namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data
{
    /// <summary>
    /// T structure for the general attributes of an Interface
    /// </summary>
    internal sealed class GeneralAttributesT
    {

        /// <summary>
        /// The block helper structure
        /// </summary>
        public GeneralBlockAttributesT Block { get; set; }

        /// <summary>
        /// The datatype helper structure
        /// </summary>
        public GeneralDatatypeAttributesT Datatype { get; set; }
        
        /// <summary>
        /// Indicaltor whether or not to use the fixed memberreference algorithm
        /// </summary>
        public bool UseFixedMRefHandling { get; set; }
    }


}
