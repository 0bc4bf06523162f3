/*
 * Matching modes for string filters; Default, value zero, comes first.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    internal enum StringFilterMode
    {
        Default,
        Contains,
    }
}
