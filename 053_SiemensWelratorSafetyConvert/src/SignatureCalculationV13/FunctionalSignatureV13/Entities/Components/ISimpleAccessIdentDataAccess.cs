/*
 * Ident data for a simple access. It adds the absolute offset and operand range, whether the
 * access is F periphery, and which F module it uses.
 */
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using OperandRange = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface ISimpleAccessIdentDataAccess : IIdentDataAccess
    {
        bool IsFPeriphery { get; }

        IFModule UsedFModule { get; }

        uint AbsOffset { get; }

        OperandRange Range { get; }
    }
}
