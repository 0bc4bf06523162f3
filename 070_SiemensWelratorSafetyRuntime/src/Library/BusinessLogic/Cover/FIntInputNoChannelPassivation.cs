using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// INT input channels without channel passivation: F_INT_INPUT_NC.
    /// </summary>
    internal class FIntInputNoChannelPassivation : ChannelBlockSpecifierBase
    {
        public FIntInputNoChannelPassivation()
            : base("F_INT_INPUT_NC", true, false, ProfisafeDataType.Int)
        {
        }
    }
}
