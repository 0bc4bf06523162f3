/*
 * Extends a help item with the element's version and its type and library GUIDs. HelpService uses
 * them to choose, among entries that share one help key, the entry whose Version equals the
 * current element version.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.HelpService
{
    #region Using Directives

    using Siemens.Welrator.PlcLanguages.BlockLogic;

    #endregion Using Directives

    internal class VersionedHelpItem : HelpItem
    {
        private readonly string m_Version;
        private readonly string m_TypeGuid;
        private readonly string m_LibGuid;

        public string Version
        {
            get { return m_Version; }
        }

        public string TypeGuid
        {
            get { return m_TypeGuid; }
        }

        public string LibGuid
        {
            get { return m_LibGuid; }
        }

        public VersionedHelpItem(IGuiElementNode element)
            : base(element)
        {
            m_Version = element.Version;
            // Both GUIDs are stored as upper-case invariant strings.
            m_TypeGuid = element.TypeGUID.ToString().ToUpperInvariant();
            m_LibGuid = element.LibGUID.ToString().ToUpperInvariant();
        }
    }
}
