using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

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
