/*
 * Holds the identifier string of the type system services factory as a compile-time constant.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public class TypeSystemDlcIds
    {
        #region Constants

        public const string TypeSystemServicesFactory = "Siemens.Simatic.Lang.Types.DOL.TypeSystem.TypeSystemServicesFactory";

        #endregion
    }
}
