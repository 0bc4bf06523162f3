using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// BOOL output channels with channel passivation: F_8BOOL_OUTPUT.
    /// </summary>
    internal class F8BoolOutput : ChannelBlockSpecifierBase
    {
        public F8BoolOutput()
            : base("F_8BOOL_OUTPUT", false, true, ProfisafeDataType.Bool_8)
        {
        }
    }
}
