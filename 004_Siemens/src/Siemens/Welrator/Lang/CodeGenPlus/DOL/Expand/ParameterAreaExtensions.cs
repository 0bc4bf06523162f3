using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Whether a parameter area is type safe, as the expansion asks its parameters' areas (the
    /// answer is PlusExpandUtilities.IsTypeSafe's).
    /// </summary>
    internal static class ParameterAreaExtensions
    {
        public static bool IsTypeSafe(this ParameterArea paramArea)
        {
            return PlusExpandUtilities.IsTypeSafe(paramArea);
        }
    }
}
