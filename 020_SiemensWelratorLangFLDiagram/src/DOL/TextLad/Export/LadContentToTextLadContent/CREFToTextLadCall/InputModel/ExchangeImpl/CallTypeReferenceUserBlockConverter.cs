/*
 * Holds three values for one referenced block: a uid, an ident ref id and a display name. The
 * owning call converter creates one of these for its callee and one for its instance reference. A
 * caller fills it through the Add methods and reads it back through the matching getters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

    /// <summary>
    /// A call type reference user block converter.
    /// </summary>
    internal class CallTypeReferenceUserBlockConverter : IExchangeCallTypeReferenceUserBlockConverter
    {
        /// <summary>
        /// The uid
        /// </summary>
        private int m_Uid;

        /// <summary>
        /// The reference ident reference.
        /// </summary>
        private int m_RefId;

        /// <summary>
        /// The display string.
        /// </summary>
        private string m_DisplayName;

        #region interface IExchangeCallTypeReferenceUserBlockConverter

        /// <summary>
        /// Returns 0 until AddUid is called; the same default rule gives 0 for RefId and null for
        /// DisplayName.
        /// </summary>
        int IExchangeCallTypeReferenceUserBlockConverter.Uid
        {
            get
            {
                return m_Uid;
            }
        }

        int IExchangeCallTypeReferenceUserBlockConverter.RefId
        {
            get
            {
                return m_RefId;
            }
        }

        string IExchangeCallTypeReferenceUserBlockConverter.DisplayName
        {
            get
            {
                return this.m_DisplayName;
            }
        }

        /// <summary>
        /// Each setter overwrites the previous value and always returns true, so callers cannot
        /// detect a repeated set.
        /// </summary>
        bool IExchangeCallTypeReferenceUserBlockConverter.AddUid(int uid)
        {
            m_Uid = uid;
            return true;
        }

        /// <summary>
        /// AddIdentRefId is the only way to set the value that the RefId getter returns.
        /// </summary>
        bool IExchangeCallTypeReferenceUserBlockConverter.AddIdentRefId(int refId)
        {
            m_RefId = refId;
            return true;
        }

        bool IExchangeCallTypeReferenceUserBlockConverter.AddDisplayName(string displayString)
        {
            m_DisplayName = displayString;
            return true;
        }

        #endregion
    }
}
