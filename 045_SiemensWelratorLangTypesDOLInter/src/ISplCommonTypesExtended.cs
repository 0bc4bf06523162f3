/*
 * Adds getters for further common types to the external common-type set, so callers can obtain
 * types such as BBool, Variant, Void, Timer, Struct and Parameter from one place.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplCommonTypesExtended : DOLExternal.TypeSystem.ISplCommonTypes
    {
        DOLExternal.TypeSystem.ISplType BBool { get; }
        DOLExternal.TypeSystem.ISplType Variant { get; }
        DOLExternal.TypeSystem.ISplType Void { get; }
        DOLExternal.TypeSystem.ISplType Instance { get; }
        DOLExternal.TypeSystem.ISplType Timer { get; }
        DOLExternal.TypeSystem.ISplType WelratorCounter { get; }

        DOLExternal.TypeSystem.ISplType Struct { get; }

        DOLExternal.TypeSystem.ISplType Parameter { get; }
    }
}
