using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// BOOL output channels without channel passivation: F_8BOOL_OUTPUT_NC.
    /// </summary>
    internal class F8BoolOutputNoChannelPassiviation : ChannelBlockSpecifierBase
    {
        public F8BoolOutputNoChannelPassiviation()
            : base("F_8BOOL_OUTPUT_NC", false, false, ProfisafeDataType.Bool_8)
        {
        }
    }
}
