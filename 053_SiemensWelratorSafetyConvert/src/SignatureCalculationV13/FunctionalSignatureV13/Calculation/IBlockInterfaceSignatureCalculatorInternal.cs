/*
 * Extends the public block interface signature calculator with members used during calculation.
 * They cover multi-instance handling, type names, values, explicit values, position, value
 * equality and relevancy member names. The interface also exposes the signature and collector
 * factories the calculator works with.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IBlockInterfaceSignatureCalculatorInternal : IBlockInterfaceSignatureCalculator
    {
        /// <summary> Calculates the multi instance. </summary>
        void CalculateForMultiInstance(
            IFDataMember fDataMember,
            ICompileInterfaceMember miCompileInterfaceMember,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
            bool onlyExplicitValues,
            ValueDatas blockValues);

        string GetTypeName(IInterfaceMember interfaceMember);
        string GetValue(IFDataMember fDataMember);
        int GetPosition();
        /// <summary>
        /// Returns whether the two data members hold equal values, and also hands back the left
        /// member's value through the out parameter.
        /// </summary>
        bool AreDataMemberValuesEqual(IFDataMember leftFDataMember, IFDataMember rightFDataMember, out string leftValue);
        string GetRelevancyCheckMemberName(ICompileInterfaceMember compileInterfaceMember);
        /// <summary>
        /// Follows the Try pattern: the return value tells whether an explicit value exists.
        /// </summary>
        bool TryGetExplicitValue(IFDataMember fDataMember, out string explictitValue);
        IFSignatureFactory FSignatureFactory { get; }
        ICompileInterfaceMemberInterfaceSignatureCollectorFactory CompileInterfaceMemberInterfaceSignatureCollectorFactory { get; }

    }
}
