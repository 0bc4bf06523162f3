using System;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Library based call wrapper.
    /// </summary>
    internal class LibCallIdentWrapper : CallIdentWrapper, ILibCallIdentWrapper
    {
        /// <summary>
        /// The library block object
        /// </summary>
        private readonly IFLibraryBlock m_IfLibraryBlock;


        /// <summary>
        /// Initializes a new instance of the <see cref="LibCallIdentWrapper"/> class.
        /// </summary>
        /// <param name="block">The callBlock.</param>
        /// <param name="versionGUID">The version GUID.</param>
        public LibCallIdentWrapper(IFBlock block, Guid versionGUID)
            : base(block)
        {
            // The extension is looked up from the block, so if the block has none HasCodeBlock
            // reports false.
            this.m_IfLibraryBlock = block.GetFBlockExtension<IFLibraryBlock>();
            this.VersionGuid = versionGUID;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibCallIdentWrapper"/> class.
        /// </summary>
        /// <param name="block">The FB block.</param>
        public LibCallIdentWrapper(IFLibraryBlock block)
            : base(block.FBlock)
        {
            this.m_IfLibraryBlock = block;
            // This constructor takes the version from the library block, whereas the other takes
            // it from the caller.
            this.VersionGuid = block.VersionGuid;
        }

        /// <summary>
        /// Gets the version GUID.
        /// </summary>
        /// <value>The version GUID.</value>
        public Guid VersionGuid { get; }


        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        /// <value>The name of the variable.</value>
        public override string VariableName => this.m_IfLibraryBlock?.LibraryPartDisplayName;

        /// <summary>
        /// Gets a value indicating whether this instance contains the block object this operands points to
        /// </summary>
        /// <value><c>true</c> if this instance has block; otherwise, <c>false</c>.</value>
        public override bool HasCodeBlock
            => this.m_IfLibraryBlock != null;

        /// <summary>
        /// Pre-Set the called code block. This is used by the telemetry signature creation process for temp. copies of the lib blocks.
        /// </summary>
        /// <param name="block">The temp. code block clone.</param>
        void ILibBlockCallWrapper.PreSetCalledCodeBlock(IFCodeBlock block)
        {
        }
    }
}
