/*
 * Declares the conversion steps for an FLD network. Reading and writing its XML report success,
 * and other steps purge and re-add its content. They also update constants, ZI order warnings and
 * connection kinds, handle cross-reference locations, repair ORs, floating comment ids and TABs,
 * and remove template values and variables.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Convert
{
    public interface IConvertV13SP1ToV14
    {
        bool TryReadXml();
        bool TryWriteXml();
        void PurgeFLDContentFromCompileUnit();
        void AddNotCompileableFLDNetwork();
        void UpdateOperandTypeOfConstants(out bool constantWasSemanticallyChanged, out IList<IConstant> newConstants);
        int UpdateZIOrderWarnings();
        bool UpdateConnectionKind(out bool netWasModified);
        void IronAllXRefLocations();
        bool CombineOrsConnectedWithShortWireInLAD(out bool netWasModified);
        bool RepairFloatingCommentId();
        bool CheckTABBetweenPowerlineAndLogicO();
        void RepairTABBetweenPowerlineAndLogicO();
        void RemoveSuperflousTemplateValues();
        int DeleteSuperflousTemplateVariablesOfParts();
        void InvalidateNegatedVariantCompares();
    }
}
