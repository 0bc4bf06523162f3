/*
 * Finds the instruction palettes on a task card, prepares each one with a shared view-support
 * object, and registers it with an instruction service and a favourites manager taken from the
 * injected services. Initialize works through the basic, extended, technology and communication
 * palettes in a fixed order, then the optional-packages palette, and finally wires the favourites
 * control. The favourites control is kept in a field so that Dispose can detach it later. Dispose
 * also unregisters the instruction logics, and it does so even if Initialize never ran.
 */
namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
    using System;

    using Siemens.Automation.FrameApplication;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

    /// <summary>
    /// Palettes are looked up by fixed string ids. Only the services interface nested at the bottom
    /// of this class gives access to the instruction service and the favourites manager.
    /// </summary>
    internal class InstructionTaskcardInitializer : IInstructionTaskcardInitializer, IDisposable
    {
        /// <summary>
        /// Each id is passed to FindPalettes, except the optional-packages id, which goes through
        /// the dynamic-palette calls.
        /// </summary>
        private const string c_BasicInstructionPaletteId = "BaseLanguage.BasicInstructionsBrowser";
        private const string c_ExtendedInstructionsPaletteId = "BaseLanguage.ExtendedInstructionsBrowser";
        private const string c_TechnologyPaletteId = "BaseLanguage.TechnologyBrowser";
        private const string c_CommunicationPaletteId = "BaseLanguage.CommunicationBrowser";
        private const string c_OptionalPackagesPaletteId = "BaseLanguage.OptionalPackagesBrowser";
        private const string c_FavoriteInstructionsPaletteId = "BaseLanguage.FavouriteInstructions";

        private readonly IServices m_Services;
        /// <summary>
        /// Stays null until Initialize finds a favourites view. Dispose checks it for null so it
        /// can be called before Initialize, or when no favourites palette exists.
        /// </summary>
        private FavouritesControl m_FavoritesControl;

        public InstructionTaskcardInitializer(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        /// <summary>
        /// The view-support argument is not null-checked here. It is only forwarded to each
        /// palette's Initialize call.
        /// </summary>
        public void Initialize(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport)
        {
            if (taskCardService == null)
            {
                throw new ArgumentNullException("taskCardService");
            }

            // For these four palettes the Set call and the provider registration run whether or
            // not the view was found. Optional packages are registered only when their view
            // exists.
            InitializeBasicInstructions(taskCardService, instructionViewSupport);
            InitializeExtendedInstructions(taskCardService, instructionViewSupport);
            InitializeTechnology(taskCardService, instructionViewSupport);
            InitializeCommunication(taskCardService, instructionViewSupport);
            InitializeOptionalPackages(taskCardService, instructionViewSupport);
            // Runs last. The favourites control is only given the instruction service and
            // favourites manager after all the providers have been added.
            m_FavoritesControl = InitializeFavorites(taskCardService);
        }

        /// <summary>
        /// Returns null when no favourites palette is found. That null is stored in the field, and
        /// Dispose then skips the detaching step.
        /// </summary>
        private FavouritesControl InitializeFavorites(ITaskCardService taskCardService)
        {
            IFavoritesView favoritesView = FindTaskControl<IFavoritesView>(taskCardService, c_FavoriteInstructionsPaletteId);
            if (favoritesView != null)
            {
                FavouritesControl favoritesControl = favoritesView.FavoritesControl;
                // Both references are cleared again in Dispose.
                favoritesControl.InstructionService = m_Services.InstructionService;
                favoritesControl.FavouritesManager = m_Services.FavoritesManager;
                return favoritesControl;
            }
            return null;
        }

        private void InitializeBasicInstructions(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport)
        {
            // Find
            var basicInstructionsPaletteView = FindTaskControl<IInstructionView>(taskCardService, c_BasicInstructionPaletteId);
            if (basicInstructionsPaletteView != null)
            {
                // Initialize 
                basicInstructionsPaletteView.Initialize(instructionViewSupport);
            }

            // Push
            m_Services.InstructionService.SetBasicInstructions(basicInstructionsPaletteView);
            // Reads the BasicInstructions property after the Set call, so the provider added is
            // whatever the service exposes once it has received the view.
            m_Services.FavoritesManager.AddInstructionSetProvider(m_Services.InstructionService.BasicInstructions);
        }

        private void InitializeExtendedInstructions(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport)
        {
            // Find
            var extendedInstructionsPaletteView = FindTaskControl<IInstructionView>(taskCardService, c_ExtendedInstructionsPaletteId);
            if (extendedInstructionsPaletteView != null)
            {
                // Initialize 
                extendedInstructionsPaletteView.Initialize(instructionViewSupport);
            }

            // Push
            m_Services.InstructionService.SetExtendedInstructions(extendedInstructionsPaletteView);
            m_Services.FavoritesManager.AddInstructionSetProvider(m_Services.InstructionService.ExtendedInstructions);
        }

        private void InitializeTechnology(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport)
        {
            // Find
            var technologyPaletteView = FindTaskControl<IInstructionView>(taskCardService, c_TechnologyPaletteId);
            if (technologyPaletteView != null)
            {
                // Initialize 
                technologyPaletteView.Initialize(instructionViewSupport);
            }

            // Push
            m_Services.InstructionService.SetTechnology(technologyPaletteView);
            m_Services.FavoritesManager.AddInstructionSetProvider(m_Services.InstructionService.Technology);
        }

        private void InitializeCommunication(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport)
        {
            // Find
            var communicationPaletteView = FindTaskControl<IInstructionView>(taskCardService, c_CommunicationPaletteId);
            if (communicationPaletteView != null)
            {
                // Initialize 
                communicationPaletteView.Initialize(instructionViewSupport);
            }

            // Push
            m_Services.InstructionService.SetCommunication(communicationPaletteView);
            m_Services.FavoritesManager.AddInstructionSetProvider(m_Services.InstructionService.Communication);
        }

        /// <summary>
        /// Optional packages use a dynamic palette. That palette is shown only if it exists, and
        /// nothing is registered when it is missing or its view is not an instruction view.
        /// </summary>
        private void InitializeOptionalPackages(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport)
        {
            if (taskCardService.ExistDynamicPalette(c_OptionalPackagesPaletteId))
            {
                // ShowDynamicPalette may return null, and the frame's view may not be an
                // instruction view. Either case leaves the view null and skips all registration.
                IViewFrame optPackPaletteView = taskCardService.ShowDynamicPalette(c_OptionalPackagesPaletteId);
                var optionalPackagesView = optPackPaletteView != null ? optPackPaletteView.View as IInstructionView : null;
                if (optionalPackagesView != null)
                {
                    // Initialize 
                    optionalPackagesView.Initialize(instructionViewSupport);

                    // Push
                    m_Services.InstructionService.SetOptionalPackages(optionalPackagesView);
                    m_Services.FavoritesManager.AddInstructionSetProvider(m_Services.InstructionService.OptionalPackages);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases only managed state, and only when disposing is true. With false it does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Services.InstructionService.UnregisterInstructionLogics();
                if (m_FavoritesControl != null)
                {
                    m_FavoritesControl.InstructionService = null;
                    m_FavoritesControl.FavouritesManager = null;
                }
            }
        }

        /// <summary>
        /// Returns the view of the first frame found under the given name, cast to TView. It yields
        /// null for a null or empty result, a null first frame, or a view of another type.
        /// </summary>
        private TView FindTaskControl<TView>(ITaskCardService taskCardService, string taskCardName) where TView : class, IView
        {
            IViewFrame[] viewFrames = taskCardService.FindPalettes(taskCardName);
            // For a one-dimensional array, GetLength(0) equals Length. A name matching no palette
            // therefore gives null rather than an index error.
            if (viewFrames != null && viewFrames.GetLength(0) > 0)
            {
                IViewFrame viewFrame = viewFrames[0];
                if (viewFrame != null)
                {
                    return viewFrame.View as TView;
                }
            }

            return null;
        }

        /// <summary>
        /// Supplies the two collaborators this class configures. The initializer does not own them,
        /// and Dispose only resets their links rather than disposing them.
        /// </summary>
        internal interface IServices
        {
            InstructionService InstructionService { get; }
            FavouritesManager FavoritesManager { get; }
        }
    }
}
