/*
 * An indexed, read-only list of changed attributes; it adds no members.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    public interface IChangedAttributes : System.Collections.Generic.IReadOnlyList<IChangedAttribute>
    {
    }
}
