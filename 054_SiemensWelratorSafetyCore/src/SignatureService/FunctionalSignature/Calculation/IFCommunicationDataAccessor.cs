using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Read access to the data of a safety communication that is relevant for its signature.
    /// </summary>
    interface IFCommunicationDataAccessor
    {
        string CommunicationName { get; }

        int Timeout { get; }

        string CommunicationGuid { get; }

        int Direction { get; }

        bool HasUdt { get; }

        IUdt Udt { get; }

        /// <summary>
        /// Will be generated in case of standard or multi instance. 
        /// It will be missing if the F_COMM was provided as a reference.
        /// </summary>
        IFInstanceDataBlock Instance { get; }

        /// <summary>
        /// Number of the runtime group the communication belongs to.
        /// </summary>
        int RtgNumber { get; }

        uint CommunicationStructureCrc { get; }

        bool HasPassValues { get; }

        /// <summary>
        /// Returns false when no user-accessible user type exists, leaving the out member unset.
        /// </summary>
        bool TryGetUserEvtalinbleUdt(out ICompileInterfaceMember udtMember);
    }

    /// <summary>
    /// Provider variant of the communication data that also takes part in calculation and debug
    /// output.
    /// </summary>
    interface IFCommunicationDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        string CommunicationName { get; }

        int Timeout { get; }

        string CommunicationGuid { get; }

        int Direction { get; }

        bool HasUdt { get; }

        IUdt Udt { get; }

        /// <summary>
        /// Will be generated in case of standard or multi instance. 
        /// It will be missing if the F_COMM was provided as a reference.
        /// </summary>
        IFInstanceDataBlock Instance { get; }

        /// <summary>
        /// Number of the runtime group the communication belongs to.
        /// </summary>
        int RtgNumber { get; }

        uint CommunicationStructureCrc { get; }

        bool HasPassValues { get; }

        /// <summary>
        /// Returns false when no user-accessible user type exists, leaving the out member unset.
        /// </summary>
        bool TryGetUserEvtalinbleUdt(out ICompileInterfaceMember udtMember);
    }
}
