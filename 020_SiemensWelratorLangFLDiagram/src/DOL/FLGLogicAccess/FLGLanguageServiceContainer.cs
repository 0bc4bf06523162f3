using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FLGLogicAccess
{
    /// <summary>
    /// Class to access FLD special language services.
    /// </summary>
    internal sealed class FLGLanguageServiceContainer : LanguageServiceContainer
    {
        // Member field.
        private readonly ICompileUnit m_CompileUnit;

        /// <summary>
        /// Constructor of the FLGLanguageServiceContainer class.
        /// </summary>
        /// <param name="compileUnit">Compile unit containing the specific AWL fragment.</param>
        public FLGLanguageServiceContainer(ICompileUnit compileUnit)
            : base("FLGLanguageServiceContainer")
        {
            m_CompileUnit = compileUnit;
        }

        #region [ILanguageServiceContainer Members]

        /// <summary>
        /// Try to find a specific language service container.
        /// </summary>
        /// <param name="name">The name of the db or fc/fb/obj.</param>
        /// <returns>Returns the language service container.</returns>
        public override ILanguageServiceContainer FindContainer(string name)
        {
            // "BlockLogic" resolves to the owning block's container; other names, or a parent that
            // is not a block, fall back to the base lookup.
            if (name == "BlockLogic")
            {
                IBlockBaseInternal block = m_CompileUnit.Parent as IBlockBaseInternal;
                if (block != null)
                {
                    return block.LanguageServiceContainer;
                }
            }

            return base.FindContainer(name);
        }

        /// <summary>
        /// Gets the necessary language service.
        /// </summary>
        /// <param name="serviceName">The name of the service.</param>
        /// <returns><c>null</c> or the necessary interface.</returns>
        public override object GetLanguageService(string serviceName)
        {
            // Search at local registrated language services.
            object service = base.GetLanguageService(serviceName);

            // If not found ask the general container.
            if (service == null)
            {
                // Returns whatever the parent returns, possibly null; a null parent throws.
                service = m_CompileUnit.Parent.GetLanguageService(serviceName);
            }

            return service;
        }

        /// <summary>
        /// Gets the necessary language service.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns><c>null</c> or the necessary interface.</returns>
        public override object GetLanguageService(Type serviceType)
        {
            // Search at local registrated language services.
            object service = base.GetLanguageService(serviceType);

            // If not found ask the general container.
            if (service == null)
            {
                // Same fallback order as the name-based lookup.
                service = m_CompileUnit.Parent.GetLanguageService(serviceType);
            }

            return service;
        }

        /// <summary>
        /// Gets or sets the parent language service container.
        /// </summary>
        /// <value>The reference to the parent.</value>
        public override ILanguageServiceContainer ParentServiceContainer
        {
            get
            {
                // The parent is always the compile unit's parent; the cast throws if that parent
                // is not a container.
                return (ILanguageServiceContainer)m_CompileUnit.Parent;
            }
            set
            {
                // Fixed by the compile unit, so reassignment is rejected.
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
