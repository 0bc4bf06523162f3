/*
 * Exposes a view's context object and whether that view is read-only.
 */
namespace Siemens.Welrator.Lang.Infrastructure.UI.View
{
    public interface IPvcReadOnlySupport
    {
        object ContextObject { get; }
        bool IsReadOnly { get; }
    }
}
