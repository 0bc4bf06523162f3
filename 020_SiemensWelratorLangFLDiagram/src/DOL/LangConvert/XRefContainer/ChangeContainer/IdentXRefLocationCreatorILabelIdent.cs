using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// Recreates a label. Only the label id is taken from the temporary ident; the name comes from
    /// outside.
    /// </summary>
    internal class IdentXRefLocationCreatorILabelIdent : IdentXRefLocationCreator
    {
        private string m_Name;
        private int m_LabelId;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentXRefLocationCreatorILabelIdent"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        public IdentXRefLocationCreatorILabelIdent(IIdentManager identManager)
            : base(identManager)
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            // SaveIdentInformation does not fill this in. It must be set before conversion,
            // otherwise the label is created with a null name.
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Saves the ident information into internal private members.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected override void SaveIdentInformation(IIdent ident)
        {
            m_LabelId = ((ILabel)ident).LabelId;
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
            // LabelId is set after creation because the factory call takes no label id. The cast
            // assumes the factory returns an ILabel for the Label scope.
            IIdent ident = IdentManager.IdentFactory.CreateIdent(location, m_Name, OperandScope.Label, AccessModifier.None);
            ((ILabel)ident).LabelId = m_LabelId;
            return ident;
        }

    }
}
