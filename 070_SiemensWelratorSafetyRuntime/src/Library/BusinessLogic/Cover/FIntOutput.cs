using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// INT output channels (one block, with or without passivation): F_INT_OUTPUT.
    /// </summary>
    internal class FIntOutput : ChannelBlockSpecifierBase
    {
        public FIntOutput()
            : base("F_INT_OUTPUT", false, null, ProfisafeDataType.Int)
        {
        }
    }
}
