/*
 * Maps an ident to the matching ITagInfo wrapper through one shared factory instance. Idents
 * flagged ResolvePartAccess or Unknown get no info. Any ident that matches none of the tested
 * interfaces gets no info either.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    public class TagInfoFactory : ITagInfoFactory
    {
        private static readonly ITagInfoFactory s_Singleton = new TagInfoFactory();

        public static ITagInfoFactory Instance => s_Singleton;

        public ITagInfo CreateFromIdent(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            if (ident == null)
            {
                throw new global::System.ArgumentNullException("ident");
            }

            // Either flag alone is enough to return null, and both are checked before any type
            // test.
            if ((ident.IdentState & global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.ResolvePartAccess) != 0)
            {
                return null;
            }

            if ((ident.IdentState & global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Unknown) != 0)
            {
                return null;
            }

            // Order matters here. ISimpleAccess and IGlobalAccess idents also convert to
            // ISimaticStorage, so they must be tested before it to get their own wrappers.
            if (ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess simpleAccess)
            {
                return new SimpleAccessInfo(simpleAccess);
            }

            if (ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess globalAccess)
            {
                return new GlobalAccessInfo(globalAccess);
            }

            if (ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage simaticStorage)
            {
                return new SimaticStorageInfo(simaticStorage);
            }

            // Tested before IConstant so that a local constant gets the constructor that also
            // resolves its interface member.
            if (ident is global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant ident2)
            {
                return new ConstantInfo(ident2);
            }

            if (ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ident3)
            {
                return new ConstantInfo(ident3);
            }

            return null;
        }
    }
}
