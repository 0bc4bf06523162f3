/*
 * Builds the comments for a global access from the SimaticStorageInfo logic, but drops the first
 * member comment from the hierarchy.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    internal class GlobalAccessInfo : SimaticStorageInfo
    {
        protected override global::System.Collections.Generic.IList<string> MemberComments
        {
            get
            {
                // The base returns a new list on every call, so removing from it changes nothing
                // shared. With [a, b, c] the result is [b, c] and HierarchicalComment becomes "c
                // (b)". An empty list is returned unchanged.
                global::System.Collections.Generic.IList<string> memberComments = base.MemberComments;
                if (memberComments.Count > 0)
                {
                    memberComments.RemoveAt(0);
                }

                return memberComments;
            }
        }

        public GlobalAccessInfo(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess globalAccess)
            : base(globalAccess)
        {
        }
    }
}
