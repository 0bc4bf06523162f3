/*
 * Selects a core object, optionally narrowed by a uid, a comment id and a collapsed flag. Two
 * selections are equal when the core object Id and all three extra values match. The hash adds the
 * uid and comment id to the base hash when they are present.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditor.UI.Logic.ProjectTextEditor;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
    internal class FLGCoreObjectPropertyPageSelection : AbstractCoreObjectPropertyPageSelection
    {
        private readonly int? m_UId;
        private readonly int? m_CommentId;
        private readonly bool m_Collapsed;

        public FLGCoreObjectPropertyPageSelection(ICoreObject coreObject,
                                 IProvideProjectTexts projectTextsProvider,
                                 int? uid = null, 
                                 int? commentId = null, 
                                 bool collapsed = false) : base(coreObject, projectTextsProvider)
        {
            m_UId = uid;
            m_CommentId = commentId;
            m_Collapsed = collapsed;
        }

        #region Object

        /// <summary>
        /// The as cast rejects null and objects of other types. The core objects are compared by
        /// Id, not by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherPropertyPageSelection = obj as FLGCoreObjectPropertyPageSelection;

            if (otherPropertyPageSelection == null)
            {
                return false;
            }

            return otherPropertyPageSelection.m_CoreObject.Id == m_CoreObject.Id
                && otherPropertyPageSelection.m_UId == m_UId
                && otherPropertyPageSelection.m_CommentId == m_CommentId
                && otherPropertyPageSelection.m_Collapsed == m_Collapsed;
        }

        /// <summary>
        /// m_Collapsed is left out of the hash. A null uid or comment id is skipped rather than
        /// mixed in. With only uid 5 set, the result is base*397 ^ 5.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = base.GetHashCode();

            if (m_UId.HasValue)
            {
                hashCode = (hashCode * 397) ^ m_UId.Value;
            }
            if (m_CommentId.HasValue)
            {
                hashCode = (hashCode * 397) ^ m_CommentId.Value;
            }
            
            return hashCode;
        }

        #endregion
    }
}
