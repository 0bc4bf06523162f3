/*
 * A member-less interface, so implementers need provide nothing.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    public interface ILabelWrapper
    {
    }
}
