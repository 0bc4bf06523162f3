/*
 * Declares creation of coded identification calculation inputs. One takes no arguments. One is for
 * a channel, built from channel and module driver members and a direction. One is for a channel
 * value and also takes a value member and a qualifier flag.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal interface ICodedIdentificationItemFactory
    {
        ICodedIdentificationCalculationInput CreateNewCodedIdentificationCalculationInput();

        ICodedIdentificationCalculationInputForChannel CreateNewCodedIdentificationCalculationInputForChannel(
            ICompileInterfaceMember channelDriverDataMember,
            ICompileInterfaceMember moduleDriverDataMember,
            Direction direction);

        /// <summary>
        /// Differs from the channel overload only by the extra channel driver value member and the
        /// isQualifier flag.
        /// </summary>
        ICodedIdentificationCalculationInputForChannel CreateNewCodedIdentificationCalculationInputForChannelValue(
            ICompileInterfaceMember channelDriverDataMember,
            ICompileInterfaceMember moduleDriverDataMember,
            Direction direction,
            ICompileInterfaceMember channelDriverValueDataMember,
            bool isQualifier);
    }
}
