using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// Recreates a simple access from its range, offset, width and access modifier.
    /// </summary>
    internal class IdentXRefLocationCreatorISimpleAccessIdent : IdentXRefLocationCreator
    {
        private OperandRange m_Range;
        private uint m_AbsOffset;
        private OperandWidth m_Width;
        private SimpleAccessModifier m_SimAccModifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentXRefLocationCreatorISimpleAccessIdent"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        public IdentXRefLocationCreatorISimpleAccessIdent(IIdentManager identManager)
            : base(identManager)
        {
        }

        /// <summary>
        /// Saves the ident information into internal private members.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected override void SaveIdentInformation(IIdent ident)
        {
            m_Range = ((ISimpleAccess)ident).Range;
            m_AbsOffset = ((ISimpleAccess)ident).AbsOffset;
            m_Width = ((ISimpleAccess)ident).Width;
            m_SimAccModifier = ((ISimpleAccess)ident).SimAccModifier;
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
            return IdentManager.IdentFactory.CreateSimpleAccess(location, m_Range, m_AbsOffset, m_Width, m_SimAccModifier);
        }
    }
}
