using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Drivers;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Interfaces;
using IInstanceDBCallIdentDataAccess = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IInstanceDBCallIdentDataAccess;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Signature data for a block call instruction. Most call-specific properties give false, an
    /// empty string or null when the instruction is not a call.
    /// </summary>
    internal class FCallInstructionInfo : FInstructionInfo
    {
        /// <summary>
        /// Stays null when the three-argument constructor is used, and CallHasInstanceDataBlock is
        /// then false.
        /// </summary>
        protected IIdentDataAccess m_InstanceDataBlockIdentDataAccess;

        private IGenericInstruction SourceInstruction => (IGenericInstruction)m_SourceElement;

        /// <summary>
        /// Constructor for FBs
        /// </summary>
        /// <param name="sourceElement"></param>
        /// <param name="fCIdentDataAccess"></param>
        /// <param name="dataTypeMapper"></param>
        public FCallInstructionInfo(IGenericInstruction sourceElement,
            IIdentDataAccess fCIdentDataAccess,
            IDataTypeMapper dataTypeMapper)
        : base(sourceElement, fCIdentDataAccess, dataTypeMapper)
        {
            // Intentionally empty
        }

        /// <summary>
        /// Constructor for FCs and FBs having an instance DB
        /// </summary>
        /// <param name="sourceElement"></param>
        /// <param name="fBIdentDataAccess"></param>
        /// <param name="dataTypeMapper"></param>
        /// <param name="dbIdentDataAccess"></param>
        public FCallInstructionInfo(IGenericInstruction sourceElement,
            IIdentDataAccess fBIdentDataAccess,
            IDataTypeMapper dataTypeMapper,
            IIdentDataAccess dbIdentDataAccess)
            : this(sourceElement, fBIdentDataAccess, dataTypeMapper)
        {
            // The block's own access goes to the base, while the instance DB access is kept
            // separately and exposed only through InstanceDataBlockIdentDataAccess.
            m_InstanceDataBlockIdentDataAccess = dbIdentDataAccess;
        }

        /// <summary>
        /// Gets the InstanceDBIdentDataAccess
        /// </summary>
        public override IIdentDataAccess InstanceDataBlockIdentDataAccess
        {
            get
            {
                // Gives null for anything but a plain FB call, even when an instance DB access was
                // passed in.
                return CallHasInstanceDataBlock ? m_InstanceDataBlockIdentDataAccess : null;
            }
        }

        /// <summary>
        /// Returns the name of the FC/FB, or "" if this is not an FC/FB-call instruction.
        /// </summary>
        public override string CalleeName
        {
            get
            {
                // For non-call instructions the empty string comes back without reading
                // CalledBlock.
                return IsCall ? ((IFObject)SourceInstruction.CalledBlock.CodedSystemBlock).Name : string.Empty;
            }
        }

        /// <summary>
        /// Determines if there is an instance DB associated with this FC call
        /// </summary>
        public override bool CallHasInstanceDataBlock => IsRealFBCall && m_InstanceDataBlockIdentDataAccess != null;

        /// <summary>
        /// Determines if the instance DB of this FB call is accessed as a multi-instance
        /// </summary>
        public override bool CallHasMultiInstance => CallHasInstanceDataBlock && ((IInstanceDBCallIdentDataAccess)m_InstanceDataBlockIdentDataAccess).IsMultiInstAccess;

        /// <summary>
        /// The called block itself
        /// </summary>
        public override IOfflineBlockBase CalledBlock => SourceInstruction.CalledBlock.Block;

        /// <summary>
        /// Returns true if the call has an En parameter
        /// </summary>
        public override bool CallHasEn => IsCall && m_SourceElement.InterfaceParameters.Any(InterfaceParameterDefinitions.CodedEn);

        /// <summary>
        /// Determines if this instruction represents an FB call, rather than some other block type.
        /// </summary>
        private bool IsRealFBCall
        {
            get
            {
                // && short-circuits, so the cast to ICallIdentDataAccess only runs for call
                // instructions.
                return IsCall && ((ICallIdentDataAccess)m_IdentDataAccess).IsPlainFBCall;
            }
        }
    }
}
