/*
 * Resolves a global constant's name to its integer value, reporting success.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface IGlobalConstantResolvingArrayNameParserServices
    {
        bool TryResolveValueOfGlobalConst(string constName, out int actualValue);
    }
}
