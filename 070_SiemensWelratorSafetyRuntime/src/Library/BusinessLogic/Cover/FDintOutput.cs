using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// DINT output channels (DINT and LINT): F_DINT_OUTPUT.
    /// </summary>
    internal class FDintOutput : ChannelBlockSpecifierBase
    {
        public FDintOutput()
            : base("F_DINT_OUTPUT", false, null, ProfisafeDataType.DInt, ProfisafeDataType.LInt)
        {
        }
    }
}
