/*
 * Brings constants on part pins to the type the pin needs. UpdateOperandTypeOfConstants takes a
 * HandleConstantUpdateToCorrectType delegate. The two Create... methods have exactly that
 * delegate's signature, so either can be passed in as the step applied to each reference and pin
 * type. The Filter and GetAll methods build and narrow IConstantUpdateInfo sequences over the
 * net's parts.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDUpdateOperandTypeOfConstants
    {
        IFLDNet Net { get; }

        void UpdateOperandTypeOfConstants(IEnumerable<IFLDPart> parts, HandleConstantUpdateToCorrectType handleConstantUpdateToCorrectType, out bool elementChanged);

        /// <summary>
        /// Matches the HandleConstantUpdateToCorrectType signature, so it can be handed to
        /// UpdateOperandTypeOfConstants as its step.
        /// </summary>
        void CreateConstantWithCorrectTypeReparseValueString(IFLDReference reference, CrossRefLocation currentXRefLocation, TypeClass pinType, out bool continueWithNextPinType, out bool elementChanged);

        void CreateTypeConstantFromUntypedConstant(IFLDReference reference, CrossRefLocation currentXRefLocation, TypeClass pinType, out bool continueWithNextPinType, out bool elementChanged);

        IEnumerable<IConstantUpdateInfo> FilterGlobalLocalTypedConstants(IEnumerable<IConstantUpdateInfo> updateInfos);

        IEnumerable<IConstantUpdateInfo> FilterNoneConstants(IEnumerable<IConstantUpdateInfo> updateInfos);

        IEnumerable<IConstantUpdateInfo> GetAllReferenceConnections(IEnumerable<IFLDPart> parts);

        IEnumerable<IFLDPart> GetAllPartsOfNet();

        CrossRefLocation GetNewNUnitIIdentXRefLocation(int paramUID);

        /// <summary>
        /// createTemporaryTypeConstants defaults to true when the caller omits it.
        /// </summary>
        void UpdateOperandTypeOfConstantsForLanguageConvertFromSTL(bool createTemporaryTypeConstants = true);

        bool CheckOperandTypeOfConstantsForAllParts();
    }
}
