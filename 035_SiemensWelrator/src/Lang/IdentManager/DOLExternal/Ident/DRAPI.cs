/*
 * An empty public class with no members, state or behaviour.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    public class DRAPI
    {
    }
}
