namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    /// <summary>
    ///   A factory for creating <see cref="IIdentWrapper" /> instances that use Program Idents for full compilation.
    /// </summary>
    internal class PlainIdentWrapperFactory : BaseIdentWrapperFactory
    {
        /// <summary>
        ///   Creates an instance of the <see cref="PlainIdentWrapperFactory" /> class.
        /// </summary>
        /// <param name="libElementguidExtractor">
        ///   A class that extracts the type GUIDs of the elements of a library block.
        /// </param>
        public PlainIdentWrapperFactory(ILibElementGuidExtractor libElementguidExtractor) : base(libElementguidExtractor)
        {
        }

        /// <summary>
        /// A library block counts as system relevant only if it comes from the safety system and is
        /// an interface or frame block. Blocks of any other origin or role are excluded.
        /// </summary>
        protected override bool IsSystemRelevantLibraryBlock(IFBlock block)
        {
            return block.FBlockExtension.Origin == BlockOrigin.SafetySystem &&
                   (block.FBlockExtension.Role == BlockMainRole.F_INTERFACE_BLOCK || block.FBlockExtension.Role == BlockMainRole.F_FRAME_BLOCK);
        }
    }
}
