namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
   using System;
   using Siemens.Automation.Basics;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.PlcLanguages.BlockLogic;
   using Siemens.Welrator.PlcLanguages.Utilities;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

   /// <summary>
   /// The implementation of instruction service.
   /// </summary>
   internal class InstructionService
      : IInstructionService
      , IInstructionFilterable
      , IInstructionFilterProvider
   {
      #region Construction.

      /// <summary>
      /// Initializes a new instance of the <see cref="InstructionService"/> class.
      /// </summary>
      /// <param name="workingContext">The working context.</param>
      public InstructionService(IWorkingContext workingContext)
      {
         if (workingContext == null)
         {
            throw new ArgumentNullException(nameof(workingContext));
         }

         m_WorkingContext = workingContext;
         // The version service is resolved once here; GetCurrentElementVersion relies on it being
         // present for the whole lifetime of the service.
         m_VersionService = workingContext.DlcManager.LoadByDlcId<ILibraryVersionServiceInternal>(DlcIds.Iecpl.BlockLogic.LibraryVersionService);
      }

      #endregion

      #region Methods

      /// <summary>
      /// Registers the logic for basic instructions.
      /// </summary>
      /// <param name="view">The instruction view.</param>
      public void SetBasicInstructions(IInstructionView view)
      {
         // Each Set method replaces the field without disposing a logic that was already
         // registered, so callers register each view once and release through
         // UnregisterInstructionLogics.
         m_BasicInstructionsLogic = InitializeLogic(view, "Basic Instructions");
      }

      /// <summary>
      /// Registers the logic for extended instructions.
      /// </summary>
      /// <param name="view">The instruction view.</param>
      public void SetExtendedInstructions(IInstructionView view)
      {
         m_ExtendedInstructionsLogic = InitializeLogic(view, "Extended Instructions");
      }

      /// <summary>
      /// Registers the logic for technology instructions.
      /// </summary>
      /// <param name="view">The instruction view.</param>
      public void SetTechnology(IInstructionView view)
      {
         m_TechnologyLogic = InitializeLogic(view, "Technology");
      }

      /// <summary>
      /// Registers the logic for communication instructions.
      /// </summary>
      /// <param name="view">The instruction view.</param>
      public void SetCommunication(IInstructionView view)
      {
         m_CommunicationLogic = InitializeLogic(view, "Communication");
      }

      /// <summary>
      /// Registers the logic for optional package instructions.
      /// </summary>
      /// <param name="view">The instruction view.</param>
      public void SetOptionalPackages(IInstructionView view)
      {
         m_OptionalPackagesLogic = InitializeLogic(view, "Optional Instructions");
      }

      /// <summary>
      /// Unregisters all instruction logics.
      /// </summary>
      public void UnregisterInstructionLogics()
      {
         // Each logic is disposed and its field cleared, so calling this twice is harmless and the
         // providers below return null afterwards.
         DisposeLogic(ref m_BasicInstructionsLogic);
         DisposeLogic(ref m_ExtendedInstructionsLogic);
         DisposeLogic(ref m_TechnologyLogic);
         DisposeLogic(ref m_CommunicationLogic);
         DisposeLogic(ref m_OptionalPackagesLogic);
      }

      /// <summary>
      /// Takes the field by reference so that the null assignment clears the service's own field,
      /// not a copy.
      /// </summary>
      private void DisposeLogic(ref InstructionLogic logic)
      {
         if (logic != null)
         {
            logic.Dispose();
            logic = null;
         }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets the basic instructions instruction set provider.
      /// </summary>
      public IInstructionSetProvider BasicInstructions => m_BasicInstructionsLogic;

      /// <summary>
      /// Gets the extended instructions instruction set provider.
      /// </summary>
      public IInstructionSetProvider ExtendedInstructions => m_ExtendedInstructionsLogic;

      /// <summary>
      /// Gets the technology instruction set provider.
      /// </summary>
      public IInstructionSetProvider Technology => m_TechnologyLogic;

      /// <summary>
      /// Gets the communication instruction set provider.
      /// </summary>
      public IInstructionSetProvider Communication => m_CommunicationLogic;

      /// <summary>
      /// Gets the optional packages instruction set provider.
      /// </summary>
      public IInstructionSetProvider OptionalPackages => m_OptionalPackagesLogic;

      #endregion

      #region Version

      ///<inheritdoc/>
      public string GetCurrentElementVersion(string typeGuid, string libGuid)
      {
         // Without a filter or a controller target there is no device to resolve versions against,
         // so callers get null instead of an exception.
         if (m_InstructionFilter == null)
         {
            return null;
         }

         var filterData = m_InstructionFilter.ControllerTarget;
         if (filterData == null)
         {
            return null;
         }

         // The library display version is looked up first because the element version lookup needs
         // it as its third argument.
         var lib = m_VersionService.GetVisualizationLibDisplayVersionByLibGuid(filterData, new Guid(libGuid));
         return m_VersionService.GetVisualizationElementDisplayVersionByTypeGuid(filterData, new Guid(typeGuid), lib);
      }

      #endregion

      #region IInstructionFilterable implementation.

      /// <summary>
      /// Gets the instruction filter.
      /// </summary>
      /// <value>
      /// The instruction filter.
      /// </value>
      public IInstructionFilter InstructionFilter => m_InstructionFilter;

      /// <summary>
      /// Sets the instruction filter.
      /// </summary>
      /// <param name="instructionFilter">The instruction filter.</param>
      public void SetInstructionFilter(IInstructionFilter instructionFilter)
      {
         // The old filter is unsubscribed before the field is replaced, so a previous filter can
         // no longer trigger updates on this service.
         if (m_InstructionFilter != null)
         {
            m_InstructionFilter.UpdateRequest -= InstructionFilter_UpdateRequest;
         }

         m_InstructionFilter = instructionFilter;
         if (m_InstructionFilter != null)
         {
            m_InstructionFilter.UpdateRequest += InstructionFilter_UpdateRequest;

            // The logics are refreshed only when the signature differs from the last applied one;
            // setting a filter with the same signature keeps the current state and raises no
            // InstructionFilterChanged.
            string filterSignature = m_InstructionFilter.Signature;
            if (filterSignature != m_FilterSignature)
            {
               m_FilterSignature = filterSignature;
               // Passing null skips this block, so the logics keep the last filter they were
               // given.
               UpdateFilter();
            }
         }
      }

      private void InstructionFilter_UpdateRequest(object sender, EventArgs e)
      {
         // The signature is stored before the update so that a later SetInstructionFilter with the
         // same filter sees no change.
         m_FilterSignature = m_InstructionFilter.Signature;
         UpdateFilter();
      }

      /// <summary>
      /// Only the instruction sets that have been registered are updated; the change event is
      /// raised once after all of them.
      /// </summary>
      private void UpdateFilter()
      {
         if (m_BasicInstructionsLogic != null)
         {
            m_BasicInstructionsLogic.SetInstructionFilter(m_InstructionFilter);
         }
         if (m_ExtendedInstructionsLogic != null)
         {
            m_ExtendedInstructionsLogic.SetInstructionFilter(m_InstructionFilter);
         }
         if (m_TechnologyLogic != null)
         {
            m_TechnologyLogic.SetInstructionFilter(m_InstructionFilter);
         }
         if (m_CommunicationLogic != null)
         {
            m_CommunicationLogic.SetInstructionFilter(m_InstructionFilter);
         }
         if (m_OptionalPackagesLogic != null)
         {
            m_OptionalPackagesLogic.SetInstructionFilter(m_InstructionFilter);
         }

         OnInstructionFilterChanged(EventArgs.Empty);
      }

      /// <inheritdoc/>
      public event EventHandler InstructionFilterChanged;

      private void OnInstructionFilterChanged(EventArgs args)
      {
         InstructionFilterChanged?.Invoke(this, args);
      }

      #endregion

      #region Private methods

      /// <summary>
      /// A null view leaves that instruction set unregistered and its provider property null,
      /// instead of throwing.
      /// </summary>
      private InstructionLogic InitializeLogic(IInstructionView view, string tree)
      {
         if (view == null)
         {
            return null;
         }

         // The view control may not exist but in this case the view is not really used.
         InstructionLogic logic = new InstructionLogic(m_WorkingContext, tree);
         // The browser is bound to the logic before the filter is applied, so the browser shows
         // the filtered content from the start.
         if (view.InstructionBrowser != null)
         {
            view.InstructionBrowser.Logic = logic;
         }
         // A logic created after a filter was set receives that filter here, because UpdateFilter
         // only reaches logics that already exist.
         if (m_InstructionFilter != null)
         {
            logic.SetInstructionFilter(m_InstructionFilter);
         }
         return logic;
      }
      #endregion

      #region Private fields.

      private readonly IWorkingContext m_WorkingContext;
      private readonly ILibraryVersionServiceInternal m_VersionService;

      // Filter
      private IInstructionFilter m_InstructionFilter;
      private string m_FilterSignature;

      // Logics
      private InstructionLogic m_BasicInstructionsLogic;
      private InstructionLogic m_ExtendedInstructionsLogic;
      private InstructionLogic m_TechnologyLogic;
      private InstructionLogic m_CommunicationLogic;
      private InstructionLogic m_OptionalPackagesLogic;

      #endregion
   }
}
