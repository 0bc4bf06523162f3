using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// BOOL input channels without channel passivation: F_8BOOL_INPUT_NC.
    /// </summary>
    internal class F8BoolInputNoChannelPassiviation : ChannelBlockSpecifierBase
    {
        public F8BoolInputNoChannelPassiviation()
            : base("F_8BOOL_INPUT_NC", true, false, ProfisafeDataType.Bool_8)
        {
        }
    }
}
