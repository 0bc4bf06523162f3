/*
 * Extends the channel input with the channel value member and a qualifier flag, both fixed at
 * construction and read-only. It is the type that CodedIdentificationCalculationInputs stores per
 * data member and returns from RelevantCodedIdentificationCalculations, so every builder used for
 * data-member builds must produce it.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedIdentificationCalculationInputForChannelValue : CodedIdentificationCalculationInputForChannel,
                                                                      ICodedIdentificationCalculationInputForChannelValue
  {
    public CodedIdentificationCalculationInputForChannelValue(ICompileInterfaceMember relevantChannnelDriverMember,
                                                              ICompileInterfaceMember relevantModuleDriverMember,                                                              
                                                              Direction direction,
                                                              ICompileInterfaceMember relevantChannelDriverValueMember,
                                                              bool isQualifier)
      : base(relevantChannnelDriverMember, relevantModuleDriverMember, direction)
    {
      // Stored without a check. The same-block rule is enforced by the builder before
      // construction.
      RelevantChannelDriverValueMember = relevantChannelDriverValueMember;
      IsQualifier = isQualifier;
    }

    public ICompileInterfaceMember RelevantChannelDriverValueMember
    {
      get;
    }

    public bool IsQualifier
    {
      get;
    }
  }
}
