using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// Recreates an interface access from its offset, width and accessed area.
    /// </summary>
    internal class IdentXRefLocationCreatorIInterfaceAccessIdent : IdentXRefLocationCreator
    {
        private uint m_AbsOffset;
        private OperandWidth m_Width;
        private ParameterArea m_Area;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentXRefLocationCreatorIInterfaceAccessIdent"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        public IdentXRefLocationCreatorIInterfaceAccessIdent(IIdentManager identManager)
            : base(identManager)
        {
        }

        /// <summary>
        /// Saves the ident information into internal private members.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected override void SaveIdentInformation(IIdent ident)
        {
            m_AbsOffset = ((IInterfaceAccess)ident).AbsOffset;
            m_Width = ((IInterfaceAccess)ident).Width;
            m_Area = ((IInterfaceAccess)ident).AccessedArea;
            // An area of None is never passed to the factory. It becomes OnlySymbolicParameter or
            // InterfaceParameter, depending on IsSymbolicOnly. For example, a symbolic-only access
            // with area None is recreated with OnlySymbolicParameter.
            if(ParameterArea.None == m_Area)
            {
                m_Area =
                    ((IInterfaceAccess)ident).IsSymbolicOnly
                        ? ParameterArea.OnlySymbolicParameter
                        : ParameterArea.InterfaceParameter;
            }
        }

        /// <summary>
        /// Creates the persistent ident.
        /// </summary>
        /// <param name="xRefLocation">The x ref location.</param>
        /// <returns>
        /// persistent ident
        /// </returns>
        protected override IIdent CreatePersistentIdent(CrossRefLocation xRefLocation)
        {
            return IdentManager.IdentFactory.CreateInterfaceAccess(xRefLocation, m_AbsOffset, m_Width, m_Area);
        }

    }
}
