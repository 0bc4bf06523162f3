namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    using global::Siemens.Welrator.Safety.Interface;
    using global::Siemens.Welrator.Safety.Interface.FOM;
    using global::Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Base class for recognize the correct Signature-reader classes
    /// </summary>
    internal abstract class OnlineSignatureReaderBase : ISignature
    {
        /// <summary>
        /// The block
        /// </summary>
        protected readonly IOfflineBlockBase m_Block;

        /// <summary>
        /// Read the Signature
        /// </summary>
        public abstract string Signature { get; }

        /// <summary>
        /// Gets or sets the failsafe online service.
        /// </summary>
        /// <value>
        /// The failsafe online service.
        /// </value>
        protected IFailsafeOnlineService FailsafeOnlineService { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineSignatureReaderBase"/> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="failsafeOnlineService">An IFailsafeOnlineService object connected to the device owning the passed block.</param>
        protected OnlineSignatureReaderBase(IOfflineBlockBase block, IFailsafeOnlineService failsafeOnlineService)
        {
            m_Block = block;
            FailsafeOnlineService = failsafeOnlineService;
        }
    }
}
