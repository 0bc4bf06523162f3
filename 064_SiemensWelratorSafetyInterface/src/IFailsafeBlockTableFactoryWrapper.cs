using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Inverts the reference count from data to safety to safety to data. The class holding this interface can do what it
    ///     likes, but not trying to set logical cycles of it's proxies or instantiate references to failsafe directly, since
    ///     that would again result in a reference loop and leaks.
    ///     For an IDB this call would directly result in a leak. Better build one binding layer above the data proxy to cleanly
    ///     guide the creation of all required instances.
    /// </summary>
    public interface IFailsafeBlockTableFactoryWrapper
    {
        /// <summary>
        /// Every dependency is passed in, so the implementation never has to reference failsafe
        /// code itself. Such a reference would form a reference loop that leaks memory, which is
        /// the case for an IDB.
        /// </summary>
        IFailsafeBlockTable CreateBlockTable(
            IFailsafeBlockTableFactory failsafeBlockTableFactory,
            IFailsafeData failsafeData,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFOnlineDlc fOnlineDlc,
            IBlockService blockService,
            IFailsafeObjectFactory failsafeObjectFactory);
    }
}
