using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// INT input channels with channel passivation: F_INT_INPUT.
    /// </summary>
    internal class FIntInput : ChannelBlockSpecifierBase
    {
        public FIntInput()
            : base("F_INT_INPUT", true, true, ProfisafeDataType.Int)
        {
        }
    }
}
