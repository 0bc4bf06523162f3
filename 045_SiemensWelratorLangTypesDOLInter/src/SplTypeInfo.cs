using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    /// <summary>
    /// Structure that holds the result of a look up for an <see cref="ISplType"/>.
    /// </summary>
    public struct SplTypeInfo
    {
        // Was this ISplType one of the predefined common types known since V15?
        public bool IsAvailableCommonTypeInV15 { get; set; }

        // the ISplType that has been found for the given name
        public ISplType Type { get; set; }
    }
}
