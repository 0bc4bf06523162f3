/*
 * Builds ChannelValue calculation inputs. The base class resolves the channel driver member and
 * the module driver's per-channel element. Create then checks that the build's channel value
 * member lies in the same block as the channel driver member, and asks the factory for the input,
 * passing the build's qualifier flag through unchanged.
 */
#region Using directives

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedIdentificationCalculationBuilderForChannelValue :
                 CodedIdentificationCalculationBuilderForChannelBase
  {
    public CodedIdentificationCalculationBuilderForChannelValue(ICodedIdentificationItemFactory identificationFactory,
                                                                IProfisafeDataStructure profisafeDataStructure,
                                                                CodedIdentificationInfoProvider codedIdentificationInfoProvider) :
      base(CodedIdentificationType.ChannelValue, identificationFactory, profisafeDataStructure, codedIdentificationInfoProvider)
    {
    }

    protected override Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedIdentificationCalculationInput Create(CodedIdentificationBuild build,
                                                                               ICompileInterfaceMember relevantChannelDriverMember,
                                                                               ICompileInterfaceMember relevantModuleDriverMember,
                                                                               Direction direction)
    {
      // The build must carry a channel value member, which the data-member overload of
      // AddAndBuildCalculationInput sets.
      var relevantChannelDriverValueMember = build.RelevantChannelValueMember;

      // Both members must come from the same block, so a value member taken from another instance
      // is rejected with FailsafeException.
      if (!relevantChannelDriverValueMember.Block.Equals(relevantChannelDriverMember.Block))
      {
        throw new FailsafeException("The channelDriverValueDataMember and relevantChannelDriverMember have different base blocks!");
      }

      // The factory receives the module driver member exactly as the base class passed it, that
      // is, the selected child element.
      return IdentificationFactory.CreateNewCodedIdentificationCalculationInputForChannelValue(relevantChannelDriverMember,
                                                                                               relevantModuleDriverMember,
                                                                                               direction,
                                                                                               relevantChannelDriverValueMember,
                                                                                               build.IsQualifier);
    }
  }
}
