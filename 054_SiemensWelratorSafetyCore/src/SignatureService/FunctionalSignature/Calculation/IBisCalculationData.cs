/*
 * Pairs a data member with its compile interface member as the unit walked during interface
 * signature calculation. CreateForChild wraps a nested member the same way, so traversal descends
 * member by member.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IBisCalculationData
    {
        IFDataMember DataMember { get; }

        ICompileInterfaceMember CompileInterfaceMember { get; }

        IBisCalculationData CreateForChild(IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember);

        /// <summary>
        /// Compares this member's value with another data member; the out parameter returns this
        /// side's value as a string.
        /// </summary>
        bool AreDataMemberValuesEqual(IFDataMember rightFDataMember, out string leftValue);

        string GetName();

        string GetSection();

        int GetPosition();

        string GetValue();

        string GetTypeName();

        bool TryGetExplicitValue(out string explicitValue);

        bool IsUserArrayBased { get; }
        uint GetArrayLength();
    }

    interface IBisCalculationDataCoded : IBisCalculationData
    {
        ICompileInterfaceMember CompileInterfaceMemberCoded { get; }
    }
}
