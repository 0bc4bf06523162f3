using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// BOOL input channels with channel passivation (they need channel qualifiers): F_8BOOL_INPUT.
    /// </summary>
    internal class F8BoolInput : ChannelBlockSpecifierBase
    {
        public F8BoolInput()
            : base("F_8BOOL_INPUT", true, true, ProfisafeDataType.Bool_8)
        {
        }
    }
}
