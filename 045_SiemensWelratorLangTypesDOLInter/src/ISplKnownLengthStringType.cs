namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    /// <summary>
    /// A string type whose character count is fixed and known, unlike an open-length string type.
    /// </summary>
    public interface ISplKnownLengthStringType : DOLExternal.TypeSystem.ISplStringType, DOLExternal.TypeSystem.ISplType
    {
        /// <summary>Gets the characters count in this string type.</summary>
        uint Length { get; }
    }
}
