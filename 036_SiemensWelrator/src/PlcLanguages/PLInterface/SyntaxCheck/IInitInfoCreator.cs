namespace Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheck
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// Creates a init info for the given value.
    /// </summary>
    public interface IInitInfoCreator
    {
        /// <summary>
        /// Given value string, returns the corresponding init info.
        /// </summary>
        /// <param name="valueString">Value string.</param>
        /// <param name="expectedType">Expected Type.</param>
        /// <param name="initValue">Output argument. Created InitInfo</param>
        /// <returns>True on success else false.</returns>
        bool InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier = false);

        /// <summary>
        /// Given initInfo, returns the corresponding constant string length.
        /// </summary>
        /// <param name="initInfo">Init Info.</param>
        /// <returns>string length.</returns>
        int GetConstantStringLength(IInitInfo initInfo);
    }
}
