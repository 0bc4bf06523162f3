/*
 * Wires the copy-paste property transfers together by acting as the single services object that
 * every one of them receives in its constructor. Each cached getter builds its transfer on first
 * access and returns that instance afterwards, so all callers of one container share one
 * PropertyTransfer, one PlainPropertyTransfer, one RecursivePropertyTransfer and one of each
 * single-value transfer. Each transfer is handed this container, so the chain resolves through it:
 * the recursive transfer reaches the plain or name-comparing one, that reaches PropertyTransfer,
 * and PropertyTransfer reaches the value, comment, set-point and Udas transfers and the array
 * lookup factory.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using PasteHelperImpl;
    
    internal class PasteHelperDiContainer : PasteHelper.IServices, RecursivePropertyTransfer.IServices, NameComparingPropertyTransfer.IServices, PlainPropertyTransfer.IServices, PropertyTransfer.IServices
    {
        #region PropertyTransfer

        private IPropertyTransfer m_PropertyTransfer;
        public IPropertyTransfer PropertyTransfer
        {
            get { return m_PropertyTransfer ?? (m_PropertyTransfer = new PropertyTransfer(this)); }
        }

        #endregion

        #region New PropertyTransfer

        private IPropertyTransfer m_RecursivePropertyTransfer;
        public IPropertyTransfer RecursivePropertyTransfer
        {
            get { return m_RecursivePropertyTransfer ?? (m_RecursivePropertyTransfer = new RecursivePropertyTransfer(this)); }
        }

        private IPropertyTransferExtended m_PlainPropertyTransfer;
        public IPropertyTransferExtended PlainPropertyTransfer
        {
            get { return m_PlainPropertyTransfer ?? (m_PlainPropertyTransfer = new PlainPropertyTransfer(this)); }
        }

        /// <summary>
        /// Not cached: each access yields a fresh instance with empty pending-name dictionaries, so
        /// matching state kept by one caller's instance is never seen by another.
        /// </summary>
        public IPropertyTransferExtended NameComparingPropertyTransfer
        {
            get { return new NameComparingPropertyTransfer(this); }
        }

        #endregion

        #region SinglePropertyTransfers

        private ISinglePropertyTransfer<string> m_ValueTransfer;
        public ISinglePropertyTransfer<string> ValueTransfer
        {
            get { return m_ValueTransfer ?? (m_ValueTransfer = new ValueTransfer()); }
        }

        private ISinglePropertyTransfer<IDictionary<string, string>> m_CommentTransfer;
        public ISinglePropertyTransfer<IDictionary<string, string>> CommentTransfer
        {
            get { return m_CommentTransfer ?? (m_CommentTransfer = new CommentTransfer()); }
        }

        private ISinglePropertyTransfer<bool> m_SetPointTransfer;
        public ISinglePropertyTransfer<bool> SetPointTransfer
        {
            get { return m_SetPointTransfer ?? (m_SetPointTransfer = new SetPointTransfer()); }
        }

        private ISinglePropertyTransfer<IDictionary<string, string>> m_UdasTransfer;
        public ISinglePropertyTransfer<IDictionary<string, string>> UdasTransfer
        {
            get { return m_UdasTransfer ?? (m_UdasTransfer = new UdasTransfer()); }
        }

        #endregion

        #region PasteHelper.IServices members

        /// <summary>
        /// Delegates to ArrayMemberLookup.TryCreate, which returns null unless the member is an
        /// eligible array; PropertyTransfer treats null as a reason to skip element values and
        /// comments.
        /// </summary>
        public IArrayMemberLookup TryCreateArrayMemberLookup(IMember member, MemberData memberData)
        {
            return ArrayMemberLookup.TryCreate(member, memberData);
        }
        #endregion
    }
}
