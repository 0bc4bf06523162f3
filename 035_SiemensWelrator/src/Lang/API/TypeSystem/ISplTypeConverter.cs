using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BuiltIn.Utils;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.Details;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.API.TypeSystem
{
    /// <summary>
    /// Converts legacy ISplSwType values to ISplType. Callers must handle a null result when no
    /// conversion exists.
    /// </summary>
    [PublicUse]
    public interface ISplTypeConverter
    {
        /// <summary>
        /// Converts a legacy ISplSwType into an ISplType, or returns null if not possible.
        /// </summary>
        /// <param name="member">If provided, will be used to resolve more detailed information (e.g. anonymous structures)</param>
        ISplType TryConvert(ISplSwType legacySplType, IMember member = null);
    }
}
