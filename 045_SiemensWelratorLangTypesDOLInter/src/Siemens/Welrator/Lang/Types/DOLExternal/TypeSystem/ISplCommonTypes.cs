namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The predefined types of the type system.
    /// </summary>
    public interface ISplCommonTypes
    {
        /// <summary>The type that stands where no type is known.</summary>
        ISplType Undef { get; }
    }
}
