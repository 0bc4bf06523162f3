/*
 * A calculation input for one channel that records the channel driver member, the module driver
 * member and the direction. All three are fixed at construction and read-only, and the start value
 * list is inherited from the base input.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedIdentificationCalculationInputForChannel : CodedIdentificationCalculationInput,
                                                                 ICodedIdentificationCalculationInputForChannel
  {
    public CodedIdentificationCalculationInputForChannel(ICompileInterfaceMember relevantChannnelDriverMember,
                                                         ICompileInterfaceMember relevantModuleDriverMember,
                                                         Direction direction)
    {
      // The values are stored as given, with no null checks.
      RelevantChannelDriverMember = relevantChannnelDriverMember;
      RelevantModuleDriverMember = relevantModuleDriverMember;
      Direction = direction;
    }

    public ICompileInterfaceMember RelevantChannelDriverMember
    {
      get;
    }

    public ICompileInterfaceMember RelevantModuleDriverMember
    {
      get;
    }

    public Direction Direction
    {
      get;
    }
  }
}
