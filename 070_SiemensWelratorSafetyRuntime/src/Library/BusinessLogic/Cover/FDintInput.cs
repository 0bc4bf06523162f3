using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// DINT input channels (DINT and LINT): F_DINT_INPUT.
    /// </summary>
    internal class FDintInput : ChannelBlockSpecifierBase
    {
        public FDintInput()
            : base("F_DINT_INPUT", true, null, ProfisafeDataType.DInt, ProfisafeDataType.LInt)
        {
        }
    }
}
