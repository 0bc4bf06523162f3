/*
 * Acts as the callback target for instruction palettes: it turns a chosen palette node into an
 * instruction record and either raises an insert event or writes the record to the clipboard.
 * Initialize first hands the instruction filter to the instruction service and then passes itself
 * to the task card initializer as the view support. Dispose disposes that initializer.
 */
namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
    using System;

    using Siemens.Automation.CommonServices.ClipboardService;
    using Siemens.Automation.FrameApplication;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class SplInstructionTaskcardService : ISplInstructionTaskcardService, IDisposable, IInstructionViewSupport
    {
        /// <summary>
        /// Subscribers receive the instruction data built from the node the palette asked to
        /// insert.
        /// </summary>
        public event EventHandler<SplInstructionDataEventArgs> InstructionInsert;
        protected virtual void OnInstructionInsert(SplInstructionDataEventArgs e)
        {
            InstructionInsert?.Invoke(this, e);
        }

        private readonly IServices m_Services;

        /// <summary>
        /// Services are required. A null argument throws at once rather than failing later on first
        /// use.
        /// </summary>
        internal SplInstructionTaskcardService(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing this service also disposes the initializer it was given through the
                // services.
                m_Services.InstructionTaskcardInitializer.Dispose();
            }
        }

        /// <summary>
        /// Explicit interface members are reachable only through IInstructionViewSupport, which is
        /// how the palettes call back.
        /// </summary>
        VELVOTROInfo IInstructionViewSupport.PlcInfo
        {
            get
            {
                return m_Services.PlcInfo;
            }
        }

        void IInstructionViewSupport.InsertInstruction(IGuiElementNode node)
        {
            // The command, argument and three GUID values are copied from the node. The GUIDs are
            // wrapped in library id types.
            var instructionData =
                new SplInstructionData()
                {
                    CommandID = node.CommandId,
                    ArgumentKey = node.ArgumentKey,
                    ArgumentValue = node.ArgumentValue,
                    TypeGuid = new Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementTypeId(node.TypeGUID),
                    VersionGuid = new Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementVersionId(node.VersionGUID),
                    LibraryGuid = new Welrator.Lang.PlcLibrary.DOLExternal.PlcLibraryId(node.LibGUID)
                };

            OnInstructionInsert(new SplInstructionDataEventArgs(instructionData));
        }

        /// <summary>
        /// Only nodes whose display state is Visible can be inserted. A null node or any other
        /// state returns false.
        /// </summary>
        bool IInstructionViewSupport.CanInsertInstruction(IGuiElementNode node)
        {
            if (node != null)
            {
                if (node.DisplayState == LCSFilterResults.Visible)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the same record as InsertInstruction, but stores it through a clipboard formatter
        /// instead of raising an event.
        /// </summary>
        void IInstructionViewSupport.ProvideClipboardData(IFormatterCache formatterCache, IGuiElementNode node)
        {
            if (formatterCache == null)
            {
                throw new ArgumentNullException("formatterCache");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            var instructionData =
                new SplInstructionData()
                {
                    CommandID = node.CommandId,
                    ArgumentKey = node.ArgumentKey,
                    ArgumentValue = node.ArgumentValue,
                    TypeGuid = new Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementTypeId(node.TypeGUID),
                    VersionGuid = new Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementVersionId(node.VersionGUID),
                    LibraryGuid = new Welrator.Lang.PlcLibrary.DOLExternal.PlcLibraryId(node.LibGUID)
                };

            // The explicit cast throws if the formatter is not the internal SPL formatter type. A
            // null formatter passes through as null.
            var targetArgumentsDataFormatter =
                (ISplInstructionDataFormatterInternal)formatterCache.GetWritableFormatter(typeof(ISplInstructionData));

            // When no writable formatter is available for the type, nothing is copied and no error
            // is raised.
            if (targetArgumentsDataFormatter == null)
            {
                return;
            }

            targetArgumentsDataFormatter.SetData(instructionData);
        }

        /// <summary>
        /// The filter is set before the task card is initialized, so it is already in place when
        /// the palettes are prepared and registered.
        /// </summary>
        public void Initialize(IInstructionFilter instructionFilter, ITaskCardService taskCardService)
        {
            if (instructionFilter == null)
            {
                throw new ArgumentNullException("instructionFilter");
            }

            if (taskCardService == null)
            {
                throw new ArgumentNullException("taskCardService");
            }

            // Init filter
            m_Services.InstructionService.SetInstructionFilter(instructionFilter);

            // Init taskcard
            m_Services.InstructionTaskcardInitializer.Initialize(taskCardService, this);
        }

        /// <summary>
        /// Of the three members, only the instruction service and the initializer are used in
        /// Initialize. The initializer is also disposed with this service.
        /// </summary>
        internal interface IServices
        {
            IInstructionFilterable InstructionService { get; }
            IInstructionTaskcardInitializer InstructionTaskcardInitializer { get; }
            VELVOTROInfo PlcInfo { get; }
        }
    }
}
