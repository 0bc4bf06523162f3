namespace Siemens.Welrator.Lang.BlockInterface.Core
{
	using System;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.Basics;
	using Siemens.Automation;
	using Siemens.Welrator.Common.Toolbox;
	using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
	using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Public.Utilities;

	/// <summary>
	/// Factory object to create all block interface related service objects.
	/// </summary>
	internal class DeclarationServiceProvider : IDeclarationServiceProvider
	{
		/// <summary>
		/// Static instance of the DeclarationServiceProvider to be used by the model.
		/// </summary>
		internal static IDeclarationServiceProvider Instance { get; } = new DeclarationServiceProvider();

		/// <summary>
		/// Backing field for the lazily created factory; it stays null until the property is first
		/// read.
		/// </summary>
		private IntellisenseTypeInfoProviderFactory m_IntellisenseTypeInfoProviderFactory;

		/// <summary>
		/// Gets the <see cref="IIecplFacade"/> implementation.
		/// </summary>
		public IIecplFacade IecplFacade
		{
			// Always the shared singleton, never a new facade per call.
			get { return IecplUtilitiesFacade.Instance; }
		}

		/// <summary>
		/// Provides the offset calculator.
		/// </summary>
		public Compile.Offsets.IOffsetCalculatorFactory OffsetCalculator
		{
            get { return Compile.Offsets.OffsetCalculatorFactory.Instance; }
		}

		/// <summary>
		/// Provides the version element workflow handler.
		/// </summary>
		public Lang.BlockInterface.Core.Storage.IVersionElementWorkflowHandler VersionElementWorkflowHandler
		{
            get { return Lang.BlockInterface.Core.Storage.VersionElementWorkflowHandler.Instance; }
		}
		
		/// <summary>
		/// Creates the storage manager for the given declaration.
		/// </summary>
		public Lang.BlockInterface.Core.Storage.IStorageManager CreateStorageManager(IDeclaration declaration)
		{
			// Rejects null before the storage manager is built, so a manager is never constructed
			// without a declaration.
			if(declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}
			
			// A new manager is created on every call; each one is given the shared working context
			// extension facade instance.
			return new Lang.BlockInterface.Core.Storage.StorageManager(declaration, WorkingContextExtensionFacade.Instance);
		}

        /// <summary>
        /// Gets the working context of a coreObject.
        /// </summary>
        public IWorkingContext GetWorkingContext(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            return coreObject.GetWorkingContext();
        }

        /// <summary>
        /// Gets the context of a declaration.
        /// </summary>
        public InterfaceContext GetContext(IDeclaration declaration, bool withoutFeatures = false)
        {
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            // withoutFeatures is forwarded unchanged; by default it is false.
            return Lang.BlockInterface.Core.Storage.ModelHelper.GetContext(declaration, withoutFeatures);
        }

        /// <summary>
        /// Explicit interface implementation, so this is reachable only through an
        /// IDeclarationServiceProvider reference. The declaration is passed on without a null check
        /// here, unlike the public factory methods.
        /// </summary>
        IMemberDataView IDeclarationServiceProvider.CreateMemberDataView(IDeclaration declaration, ViewElements elements)
        {
            return Utilities.CreateDataView(declaration, elements);
        }

        /// <summary>
        /// Also explicit and unchecked; a null declaration reaches the CreateStructuralView call
        /// directly.
        /// </summary>
        IMemberStructuralView IDeclarationServiceProvider.CreateStructuralView(IDeclaration declaration, ViewElements elements)
        {
            return declaration.CreateStructuralView(elements);
        }

        /// <summary>
        /// Gets the factory which creates the <see cref="IntellisenseTypeInfoProvider"/>.
        /// </summary>
        public IntellisenseTypeInfoProviderFactory IntellisenseTypeInfoProviderFactory
        {
            get
            {
                // Lazily created on first access and then reused. The null check and assignment
                // are not synchronized, so concurrent first calls may each build a factory and
                // only the last assignment is kept.
                return m_IntellisenseTypeInfoProviderFactory ??
                       (m_IntellisenseTypeInfoProviderFactory = new IntellisenseTypeInfoProviderFactory());
            }
        }
    }
}
