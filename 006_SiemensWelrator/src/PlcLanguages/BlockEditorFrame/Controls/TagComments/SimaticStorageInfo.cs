/*
 * Builds the comment, the hierarchical comment and the comment-binding adapters for a storage
 * operand that is reached through access objects. The constructor resolves one interface member,
 * and Comment and CommentPropertyAdapter read from it. For extended idents, GetComments and
 * GetHierarchicalMembers walk the access objects in order and use IdentIsVariable on each
 * referenced ident to find the first variable reference. HierarchicalComment then joins the
 * collected comments into one string. Derived classes reshape the result by overriding
 * MemberComments, CommentPropertyAdapter and GetHierarchicalCommentsArray.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    internal class SimaticStorageInfo : OperandInfo
    {
        /// <summary>
        /// Resolved once by GetMember in the constructor and may be null. It is protected so that
        /// derived classes can fall back to it.
        /// </summary>
        protected readonly global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember m_Member;

        /// <summary>
        /// Returns a fresh list on each call, which is empty for idents that are not
        /// ISimaticStorageExtended, so overrides may remove entries from it freely.
        /// </summary>
        protected virtual global::System.Collections.Generic.IList<string> MemberComments
        {
            get
            {
                if (!(base.Ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended simaticStorageExtended))
                {
                    return new global::System.Collections.Generic.List<string>();
                }

                return GetComments(simaticStorageExtended);
            }
        }

        public SimaticStorageInfo(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage ident)
            : base(ident)
        {
            if (ident == null)
            {
                throw new global::System.ArgumentNullException("ident");
            }

            m_Member = GetMember(ident);
        }

        /// <summary>
        /// Adapter for the resolved member's comment, taken from the member's IPropertyContainer
        /// service. It is null when there is no member or no container.
        /// </summary>
        protected virtual global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter CommentPropertyAdapter
        {
            get
            {
                if (m_Member != null)
                {
                    return RetrieveCommentPropertyAdapter(m_Member.GetService(typeof(global::Siemens.Automation.Basics.DataBinding.IPropertyContainer)) as global::Siemens.Automation.Basics.DataBinding.IPropertyContainer);
                }

                return null;
            }
        }

        /// <summary>
        /// Puts this object's own adapter first. For an extended ident it then adds one adapter per
        /// member from GetHierarchicalMembers, skipping null members and members whose container
        /// yields no adapter. Unlike the TagInfoBase default, this never returns null, only a list
        /// that may be empty.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter> HierarchicalCommentPropertyAdapters
        {
            get
            {
                global::System.Collections.Generic.List<global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter> commentPropertyAdapters = new global::System.Collections.Generic.List<global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter>();
                global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter commentPropertyAdapter = CommentPropertyAdapter;
                if (commentPropertyAdapter != null)
                {
                    commentPropertyAdapters.Add(commentPropertyAdapter);
                }

                if (!(base.Ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended simaticStorageExtended))
                {
                    return commentPropertyAdapters;
                }

                global::System.Collections.Generic.IEnumerable<global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember> hierarchicalMembers = GetHierarchicalMembers(simaticStorageExtended);
                foreach (global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember item in hierarchicalMembers)
                {
                    if (item != null)
                    {
                        global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter commentPropertyAdapter2 = RetrieveCommentPropertyAdapter(item.GetPropertyContainer());
                        if (commentPropertyAdapter2 != null)
                        {
                            commentPropertyAdapters.Add(commentPropertyAdapter2);
                        }
                    }
                }

                return commentPropertyAdapters;
            }
        }

        /// <summary>
        /// Looks up the block interface comment key. SimpleAccessInfo uses the tag comment key
        /// instead.
        /// </summary>
        private global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter RetrieveCommentPropertyAdapter(global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                return null;
            }

            return propertyContainer["PlcLanguages.BlockInterfaceService.Comment"];
        }

        public override string Comment => m_Member?.Comment;

        /// <summary>
        /// Shows the innermost comment followed by the outer ones in brackets, separated by dots:
        /// [A, B, C] gives "C (A.B)", [A] gives "A", and an empty array gives null. Null entries
        /// are joined as empty text, so [null, X] gives "X ()".
        /// </summary>
        public override string HierarchicalComment
        {
            get
            {
                string[] hierarchicalCommentsArray = GetHierarchicalCommentsArray();
                if (hierarchicalCommentsArray.Length < 1)
                {
                    return null;
                }

                if (hierarchicalCommentsArray.Length == 1)
                {
                    return hierarchicalCommentsArray[0];
                }

                string innermostComment = hierarchicalCommentsArray[hierarchicalCommentsArray.Length - 1];
                string outerComments = string.Join(".", hierarchicalCommentsArray, 0, hierarchicalCommentsArray.Length - 1);
                return innermostComment + " (" + outerComments + ")";
            }
        }

        /// <summary>
        /// Virtual hook that SimpleAccessInfo overrides to prepend the tag comment. It reads the
        /// virtual MemberComments, so any override of that property also applies here.
        /// </summary>
        protected virtual string[] GetHierarchicalCommentsArray()
        {
            return global::System.Linq.Enumerable.ToArray(MemberComments);
        }

        /// <summary>
        /// Picks the member whose comment describes the operand. For an extended ident it scans the
        /// access objects in order and stops at the first one that references a variable ident. It
        /// then returns the parent of that access object's member, which is null if the member or
        /// parent is missing or the parent is not an IMember. With no access objects, or with no
        /// variable reference, it falls back to the ident's own member.
        /// </summary>
        private global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember GetMember(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage simaticStorage)
        {
            if (!(simaticStorage is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended simaticStorageExtended))
            {
                return simaticStorage.GetMember();
            }

            global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject[] accessObjects = simaticStorageExtended.AccessObjects;
            if (accessObjects == null || accessObjects.Length < 1)
            {
                return simaticStorage.GetMember();
            }

            global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager identManager = simaticStorageExtended.IdentManager;
            foreach (global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject accessObject in accessObjects)
            {
                int[] refIdIndices = accessObject.RefIdIndices;
                foreach (int idIndex in refIdIndices)
                {
                    // Each index is resolved through the ident's own manager. A null result counts
                    // as variable in IdentIsVariable.
                    global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident = identManager.Get(idIndex);
                    if (IdentIsVariable(ident))
                    {
                        return accessObject.GetMember()?.Parent as global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
                    }
                }
            }

            return simaticStorage.GetMember();
        }

        /// <summary>
        /// Collects the members for the hierarchical adapters. The variable flag is never reset, so
        /// once an access object with a variable reference is seen, that object and every later one
        /// contribute their member. For [A constant, B variable, C constant] the result is [B, C].
        /// Members may be null; the caller skips them.
        /// </summary>
        private global::System.Collections.Generic.List<global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember> GetHierarchicalMembers(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended simaticStorageExtended)
        {
            global::System.Collections.Generic.List<global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember> hierarchicalMembers = new global::System.Collections.Generic.List<global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember>();
            global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject[] accessObjects = simaticStorageExtended.AccessObjects;
            if (accessObjects == null || accessObjects.Length < 1)
            {
                return hierarchicalMembers;
            }

            global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager identManager = simaticStorageExtended.IdentManager;
            bool variableIndexFound = false;
            foreach (global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject accessObject in accessObjects)
            {
                int[] refIdIndices = accessObject.RefIdIndices;
                foreach (int idIndex in refIdIndices)
                {
                    global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident = identManager.Get(idIndex);
                    variableIndexFound |= IdentIsVariable(ident);
                }

                if (variableIndexFound)
                {
                    hierarchicalMembers.Add(accessObject.GetMember());
                }
            }

            return hierarchicalMembers;
        }

        /// <summary>
        /// Collects one comment per access object, up to the first one with a variable reference.
        /// Each constant access object adds its member's comment, and the first variable one adds
        /// the comment of its member's parent and ends the list. For [A constant, B variable, C]
        /// the result is [comment of A, comment of B's parent]. Entries may be null.
        /// </summary>
        private global::System.Collections.Generic.IList<string> GetComments(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended simaticStorageExtended)
        {
            global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject[] accessObjects = simaticStorageExtended.AccessObjects;
            if (accessObjects == null || accessObjects.Length < 1)
            {
                return new global::System.Collections.Generic.List<string>();
            }

            global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager identManager = simaticStorageExtended.IdentManager;
            global::System.Collections.Generic.List<string> comments = new global::System.Collections.Generic.List<string>();
            foreach (global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject accessObject in accessObjects)
            {
                bool hasVariableIndex = false;
                int[] refIdIndices = accessObject.RefIdIndices;
                foreach (int idIndex in refIdIndices)
                {
                    global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident = identManager.Get(idIndex);
                    hasVariableIndex |= IdentIsVariable(ident);
                }

                if (hasVariableIndex)
                {
                    comments.Add((accessObject.GetMember()?.Parent as global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)?.Comment);
                    return comments;
                }

                comments.Add(accessObject.GetMember()?.Comment);
            }

            return comments;
        }

        /// <summary>
        /// True unless the ident is an IConstant or an IExpression with a constant value, so a null
        /// ident also counts as variable.
        /// </summary>
        private static bool IdentIsVariable(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            if (!(ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant) && (!(ident is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IExpression iExpression) || !iExpression.ConstantValue.HasValue))
            {
                return true;
            }

            return false;
        }
    }
}
