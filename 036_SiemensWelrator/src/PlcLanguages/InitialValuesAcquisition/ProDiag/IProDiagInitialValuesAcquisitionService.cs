using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ProDiag;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag
{
    /// <summary>
    /// Supplies feedback to ProDiag, indicating that an initial value acquisition was or was not successful
    /// </summary>
    public enum InitValueAcquisitionFeedback
    {
        /// <summary>
        /// Initial value acquisition was successful
        /// </summary>
        Success,

        /// <summary>
        /// Ident in question was not found
        /// </summary>
        IdentNotFound,

        /// <summary>
        /// Ident in question is not connected to the right power rail
        /// </summary>
        IdentNotConnectedToRightPowerRail,

        /// <summary>
        /// Ident in question is not connected to a normal or negated coil
        /// </summary>
        IdentNotConnectedToNormalOrNegatedCoil,

        /// <summary>
        /// Network contains statement(s) that are not supported
        /// </summary>
        NetworkContainsForbiddenElements,

        /// <summary>
        /// Network contains a blockcall
        /// </summary>
        NetworkContainsBlockCall,

        /// <summary>
        /// Block was not found
        /// </summary>
        BlockNotFound,

        /// <summary>
        /// Pin not found on the given block
        /// </summary>
        PinNotFound,

        /// <summary>
        /// Tried to access something from an interface
        /// </summary>
        IllegalInterfaceAccess,

        /// <summary>
        /// Network contains a jump/Label
        /// </summary>
        JumpElementsNotAllowed,

        /// <summary>
        /// Network contains too many initial values
        /// </summary>
        MaxNumberOfAllowedInitialValuesExceeded,

        /// <summary>
        /// The instance data block the acquisition reads from is absent or no longer matches its
        /// block.
        /// </summary>
        AccessToMissingOrOutdatedInstanceDB,

        /// <summary>
        /// Invalid compile unit xml in the block intelliSense cache
        /// </summary>
        InvalidCompileUnitXml,

        /// <summary>
        /// The network contains single operands only
        /// </summary>
        NetworkContainsSingleOperandOnly,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AccessToInstanceDataBlock = 14,
        AccessToInterface = IllegalInterfaceAccess,
        BlockCallSubNetworkFound = 16,
        ContainsJmpLikeElement = JumpElementsNotAllowed,
        DoesNotSupportInitialValues = 18,
        ExceptionWhileReplacingIdents = 19,
        NetworkIsConnectedToOtherPowerRail = 20,
        NotAllowedLanguageElement = 21,
        NotExecutedCall = 22,
        OperandInNotIdentified = 23,
        OperandNotFoundAtBlockCall = 24,
        OperandNotIdentified = 25,
        SourceStatementListContainsStatementOutOfRange = 26,
        SupportsInitialValues = 27,
        Unknown = 28,
    }
    /// <summary>
    /// Interface for the <see cref="ProDiagInitialValuesAcquisitionService"/>.
    /// </summary>
    public interface IProDiagInitialValuesAcquisitionService
    {
        /// <summary>
        /// Acquires the initial values of the supervised tag from the source compile unit and copies it into a supervision scheme
        /// for the supervision.
        /// </summary>
        /// <param name="proDiagBlock">The block for the supervision provided by ProDiag</param>
        /// <param name="sourceBlockInstanceDBName">The name of the instance DB of the fb containing the acquisition block</param>
        /// <param name="sourceCompileUnit">The CompileUnit containing the supervised tag and the tags with initial programmed values</param>
        /// <param name="supervisedTagUId">The UId of the supervised tag itself</param>
        /// <param name="storageIdent">Reference to the storage address (RAM Ident) that is used to store the initial value for later supervision and comparision.</param>
        /// <param name="proDiagContext">ProDiag context, provides meas point id and SASA context</param>
        /// <param name="initValueAcquisitionFeedback">Out parameter that provides feedback about failures during initial value creation</param>
        /// <returns>IEnumerable of IBaseStatements to construct the supervision. Empty IEnumerable if an error occured during initial value acquisition (see 'InitValueAcquisitionFeedback').</returns>
        IEnumerable<IBaseStatement> CreateGlobalSupervision(IBlock proDiagBlock, string sourceBlockInstanceDBName, ICompileUnit sourceCompileUnit, int supervisedTagUId,
            IReference storageIdent, IProDiagContext proDiagContext, out InitValueAcquisitionFeedback initValueAcquisitionFeedback);
        /// <summary>
        /// Acquires the initial values of the supervised block's pins from the source compile unit and copies it into a supervision scheme
        /// for the supervision.
        /// </summary>
        /// <param name="proDiagBlock">The block for the supervision provided by ProDiag</param>
        /// <param name="sourceBlockInstanceInfo">Pathelements describing the source block instance</param>
        /// <param name="sourceCompileUnit">The CompileUnit containing the supervised block and the tags with initial programmed values</param>
        /// <param name="blockUId">The UId of the supervised block itself</param>
        /// <param name="pinName">The name of the supervised pin</param>
        /// <param name="storageIdent">Reference to the storage address (RAM Ident) that is used to store the initial value for later supervision and comparision.</param>
        /// <param name="proDiagContext">ProDiag context, provides meas point id and SASA context</param>
        /// <param name="initValueAcquisitionFeedback">Out parameter that provides feedback about failures during initial value creation</param>
        /// <returns>IEnumerable of IBaseStatements to construct the supervision. Empty IEnumerable if an error occured during initial value acquisition (see 'InitValueAcquisitionFeedback').</returns>
        IEnumerable<IBaseStatement> CreateBlockSupervision(IBlock proDiagBlock, List<PathElement> sourceBlockInstanceInfo, ICompileUnit sourceCompileUnit,
            int blockUId, string pinName, IReference storageIdent, IProDiagContext proDiagContext, out InitValueAcquisitionFeedback initValueAcquisitionFeedback);
    }

    /// <summary>
    /// Interface for service factory for <see cref="ProDiagInitialValuesAcquisitionService"/>.
    /// </summary>
    public interface IProDiagInitialValuesAcquisitionServiceFactory
    {
        /// <summary>
        /// Create a singleton instance per application (server) for ProDiagInitialValuesAcquisitionService
        /// </summary>
        /// <returns> a singelton instance per application for <see cref="ProDiagInitialValuesAcquisitionService"/> </returns>
        IProDiagInitialValuesAcquisitionService CreateService();
    }
}
