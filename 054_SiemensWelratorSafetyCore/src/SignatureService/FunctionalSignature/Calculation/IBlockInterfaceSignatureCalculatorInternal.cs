/*
 * Widens the block interface signature calculator with the helpers its collaborators call back
 * into while walking members, including the hook for multi-instance members. The coded variant
 * adds a database value lookup, function block resolution for instance data blocks and a position
 * lookup.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.ErrorsAndWarnings;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IBlockInterfaceSignatureCalculatorInternal :  IBlockInterfaceSignatureCalculator
    {
        IDataMemberConverter DataMemberConverter { get; }

        IDataMemberResolver DataMemberResolver { get; }

        IDataTypeMapper DataTypeMapper { get; }

        /// <summary>
        /// Adds the multi-instance member's values to blockValues, filtered by the relevancy
        /// checker and the onlyExplicitValues flag.
        /// </summary>
        void CalculateForMultiInstance(IBisCalculationData bisCalculationData, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues);

        string GetRelevancyCheckMemberName(IBisCalculationData bisCalculationData);

        Factories.IFSignatureFactory FSignatureFactory { get; }

        ICompileInterfaceMemberInterfaceSignatureCollectorFactory CompileInterfaceMemberInterfaceSignatureCollectorFactory { get; }

        IBisCalculationData CreateBisCalculationData(IFDataMember fDataMember, ICompileInterfaceMember udtMember);
    }

    internal interface IBlockInterfaceSignatureCalculatorInternalCoded : IBlockInterfaceSignatureCalculatorInternal
    {
        /// <summary>
        /// Follows the Try pattern: the bool reports whether dataValue was obtained from the
        /// database.
        /// </summary>
        bool TryGetValueFromDataBase(IBisCalculationData bisCalculationData, out long dataValue);

        IFBlock GetFunctionBlockFor(IFInstanceDataBlock idb);

        int GetPosition(IBisCalculationData bisCalculationData);
    }
}
