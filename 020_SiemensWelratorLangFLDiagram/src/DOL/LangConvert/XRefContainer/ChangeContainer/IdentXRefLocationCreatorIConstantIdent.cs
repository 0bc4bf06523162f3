using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// Recreates a constant from its display text, value and format flags.
    /// </summary>
    internal class IdentXRefLocationCreatorIConstantIdent : IdentXRefLocationCreator
    {
        private string m_Display;
        private Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo m_ConstantValue;
        private FormatFlags m_FormatFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentXRefLocationCreatorIConstantIdent"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        public IdentXRefLocationCreatorIConstantIdent(IIdentManager identManager)
            : base(identManager)
        {
        }

        /// <summary>
        /// Saves the ident information into internal private members.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected override void SaveIdentInformation(IIdent ident)
        {
            // The text is read through Display() now, because it cannot be read once the ident is
            // deleted.
            m_Display = ((IConstant)ident).Display();
            m_ConstantValue = ((IConstant)ident).ConstantValue;
            m_FormatFlags = ((IConstant)ident).FormatFlags;
        }

        /// <summary>
        /// Creates the persistent ident.
        /// </summary>
        /// <param name="location">New location</param>
        /// <returns>
        /// persistent ident
        /// </returns>
        protected override IIdent CreatePersistentIdent(CrossRefLocation location)
        {
            return IdentManager.IdentFactory.CreateConstant(
                location, m_Display, m_ConstantValue, m_FormatFlags);
        }

    }
}
