namespace Siemens.Welrator.Lang.Make.DOL.Logging
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    /// <summary>
    /// Class for a navigator to a given block.
    /// </summary>
    internal class BlockLocationNavigator : ILocationNavigator, IComparable
    {
        /// <summary>
        /// Stores the Block that should be navigated to
        /// </summary>
        private readonly WeakReference<IIECPLObject> m_Block;

        /// <summary>
        /// Gets the block that may be navigated to.
        /// </summary>
        internal IIECPLObject Block
        {
            // The block is held weakly so a logged message does not keep it alive; null once it
            // has been collected.
            get
            {
                IIECPLObject block;
                return !m_Block.TryGetTarget(out block) ? null : block;
            }
        }

        /// <summary>
        /// Gets the location text.
        /// </summary>
        protected MultiLanguageString LocationText { get; private set; }

        /// <summary>
        /// Gets whether the Managed ControllerTarget is H7Controller Target
        /// </summary>
        private bool IsH7ControllerTaget { get; }

        /// <summary>
        /// Indicates if a ControllerTarget is not attached to a Device
        /// </summary>
        private bool IsControllerTargetUnplugged
        {
            get
            {
                // A controller target that is missing or has no linked device item container
                // counts as unplugged; CanGoto then refuses navigation.
                return (this.Block.ControllerTarget?.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Container).Count ?? 0) == 0;
            }
        }

        #region public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockLocationNavigator"/> class.
        /// </summary>
        /// <param name="block">The block to be navigated.</param>
        /// <param name="locationText">The location text with a clickable link
        /// If not specified a default text will be used that consists of block name and type.</param>
        public BlockLocationNavigator(IIECPLObject block, MultiLanguageString locationText = null)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = new WeakReference<IIECPLObject>(block);
            LocationText = locationText;
            // Some blocks have no controller target, so the type check is skipped for them.
            if (block.ControllerTarget != null)
            {
                // The type is detected by name; without a controller target the flag stays false.
                IsH7ControllerTaget = block.ControllerTarget.GetObjectType().Name.Contains("H7ControllerTargetData");
            }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Build a default message text for stand-alone navigators.
        /// </summary>
        /// <returns>Default text</returns>
        private MultiLanguageString BuildDefaultText()
        {
            IIECPLObject block = this.Block;
            if (block == null)
            {
                return new MultiLanguageString(string.Empty);
            }

            // Blocks of class Vl show no number, so the text carries the bare type name.
            string blockNumber = block.Blocktype == BlockClass.Vl ? string.Empty : block.Number.ToString();
            return MakeLogger.GetResString("HeadingBlockLocationText", block.Name, block.Blocktype.ToString() + blockNumber);
        }
        #endregion

        #region ILocationNavigator Members

        /// <summary>
        /// Indicates if the location is ready for navigation.
        /// </summary>
        /// <returns>true, if the location is available for navigation.</returns>
        bool ILocationNavigator.CanGoto(IWorkingContext viewWorkingContext)
        {
            // Navigation is refused for collected or deleted blocks, for H7 controller targets and
            // for unplugged controller targets.
            return this.Block?.CoreObject != null && 
                !IsH7ControllerTaget &&
                !this.Block.CoreObject.IsDeleted &&
                !this.IsControllerTargetUnplugged;
        }

        /// <summary>
        /// Navigates to the corresponding location.
        /// </summary>
        void ILocationNavigator.Goto(Siemens.Automation.Basics.IWorkingContext viewWorkingContext, IMessageCell info)
        {
            this.Goto(viewWorkingContext, info);
        }

        /// <summary>
        /// Derived classes implement the process of navigation to the location here.
        /// </summary>
        protected virtual void Goto(Siemens.Automation.Basics.IWorkingContext viewWorkingContext, IMessageCell info)
        {
            ICommandProcessor cmdProcessor = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(viewWorkingContext);
            var command = this.CreateGotoCommand(cmdProcessor);
            if (command != null)
            {
                // A block collected before the command could be created yields no command, so
                // nothing runs.
                cmdProcessor.Execute(command);
            }
        }

        /// <summary>
        /// Creates the command that handles the navigation.
        /// </summary>
        /// <param name="cmdProcessor"></param>
        /// <returns>The command</returns>
        protected virtual ICommand CreateGotoCommand(ICommandProcessor cmdProcessor)
        {
            return this.Block == null ? null : cmdProcessor
                .CreateCommand("Application.EditObject", new[] { this.Block.CoreObject });
        }

        /// <summary>
        /// Will never raised. Empty EventHandler
        /// </summary>
        public event EventHandler Changed { add { } remove { } }

        /// <summary>
        /// Gets the clickable text
        /// </summary>
        MultiLanguageString ILocationNavigator.LocationText
        {
            get
            {
                // The default text is built once and cached; if the block is already gone the
                // cached text stays empty.
                return this.LocationText ?? (this.LocationText = this.BuildDefaultText());
            }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// All navigators compare as equal, so ordering never distinguishes them.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // Each instance always is considered as the same
            return 0;
        }
        #endregion
    }
}
