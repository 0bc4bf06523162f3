namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Block.Compiler.Internal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Class for compiling FLD networks in DOL. This class is a wrapper
    /// for the pre-existing classes syntax checker and codeGenerator.
    /// The idea here is to keep the logic for FLD compile encapsulated
    /// from the compiler framework.
    /// </summary>
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "EmptySummaryRule", Justification = "By design")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "EmptyValueRule", Justification = "By design")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "EmptyParameterRule", Justification = "By design")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "EmptyReturnsRule", Justification = "By design")]
    internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, IFlgNetCheckForCheckOperator
    {
        #region Private Members

        /// <summary>
        /// Private member variable for the identInfo
        /// </summary>
        private IIdentInfo m_IdentInfo;

        /// <summary>
        /// Private member variable for the block logic extraction interface.
        /// </summary>
        private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;

        #endregion // Private Members

        #region Private Properties

        /// <summary>
        /// Gets or sets the compile for this net.
        /// </summary>
        private IFLGSyntaxCheckForFlgNetCheck FLGSyntaxCheck { get; set; }

        #endregion // Private Properties

        #region Protected Properties

        /// <summary>
        /// Gets the compile result for this net.
        /// </summary>
        protected override ISyntaxCheckInternal SyntaxChecker
        {
            get { return this.FLGSyntaxCheck.SyntaxCheck; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the IEC type check is active in FLG.
        /// </summary>
        protected override bool IecTypecheckInFLG
        {
            get { return this.SyntaxChecker.IecTypecheckInFLG; }
            [ExcludeFromCodeCoverage]
            set { this.SyntaxChecker.IecTypecheckInFLG = value; }
        }

        /// <summary>
        /// Gets the Identification Manager relating to the block being compiled.
        /// </summary>
        protected override IIdentManager IdentManager
        {
            get { return (IIdentManager)this.SyntaxChecker.IdentManager; }
        }

        /// <summary>
        /// Gets the feedback context.
        /// </summary>
        protected override IFeedbackContext FeedbackContext
        {
            get { return this.SyntaxChecker.FeedbackContext; }
        }

        /// <summary>
        /// Gets the parent block.
        /// </summary>
        protected override IBlock Parent
        {
            // When no parent was supplied to the base, the block comes from the IEC object, which
            // the constructor requires to be non-null; the cast yields null if that object is not
            // an IBlock.
            get { return base.Parent ?? this.FLGSyntaxCheck.IECPLObject as IBlock; }
        }

        /// <summary>
        /// Gets the WorkingContext of the block being compiled.
        /// </summary>
        protected override IWorkingContext WorkingContext
        {
            get { return this.FLGSyntaxCheck.WorkingContext; }
        }

        /// <summary>
        /// Gets the allowed pin types on Platform.
        /// </summary>
        private IList<string> TypesOnTarget
        {
            get { return this.FLGSyntaxCheck.TypesOnTarget; }
        }

        /// <summary>
        /// Gets the maximum operator for who allow unlimited input pins.
        /// </summary>
        private int MaxOperandForJL
        {
            get { return this.FLGSyntaxCheck.MaxOperandForJL; }
        }

        /// <summary>
        /// Gets a value indicating whether l real support is enabled in the compiler settings of the current project or not.
        /// </summary>
        private bool FullLRealSupport
        {
            get
            {
                return this.FLGSyntaxCheck.FullLRealSupport;
            }
        }
        #endregion

        /// <summary>
        /// Gets the target type.
        /// </summary>
        protected override TargetType TargetType
        {
            get
            {
                // The controller family picks the rule set: plus controllers map to MC7Plus, all
                // others to MC7.
                return this.IsPlusTarget ? TargetType.MC7Plus : TargetType.MC7;
            }
        }

        /// <summary>
        /// Gets a value indicating whether target is MC7Plus (true) or MC7Full (false).
        /// </summary>
        protected override bool IsPlusTarget
        {
            get
            {
                // Throws if Parent is null, so TargetType and IsPlusTarget need either a base
                // parent or an IECPLObject that is an IBlock.
                return this.Parent.PLC.IsPlusPLC;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current context IL or FLG.
        /// </summary>
        protected override bool IsFLG
        {
            get
            {
                // This checker only serves the graphic diagram editor, so shared base logic always
                // takes the FLG path.
                return true;
            }
        }

        /// <summary>
        /// Gets the interface to extract block logic.
        /// </summary>
        protected override IBlockLogicExtractionInterface BlockLogicExtractionInterface
        {
            get
            {
                // Resolves the extraction interface on first use and caches it, so later reads
                // reuse the same instance.
                return this.m_BlockLogicExtractionInterface ?? (this.m_BlockLogicExtractionInterface = this.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>());
            }
        }

        /// <summary>
        /// Gets the symbol information.
        /// </summary>
        protected override IIdentInfo IdentInfo
        {
            get
            {
                // Depends on BlockLogicExtractionInterface, so the first read also resolves that
                // interface; the created ident info is cached afterwards.
                return this.m_IdentInfo ?? (this.m_IdentInfo = this.BlockLogicExtractionInterface.CreateIdentInfo());
            }
        }

        #region Private interface methods

        /// <summary>
        /// Initializes a new instance of the <see cref="FlgNetCheck"/> class.
        /// </summary>
        /// <param name="flgSyntaxCheck">The compile result.</param>
        private FlgNetCheck([NotNull] IFLGSyntaxCheckForFlgNetCheck flgSyntaxCheck)
            : base(null, null, false)
        {
            // All three checks run before the field is set, so SyntaxChecker, IdentManager and
            // FeedbackContext never see a null syntax check on a constructed instance.
            if (flgSyntaxCheck == null)
            {
                throw new ArgumentNullException("flgSyntaxCheck");
            }
            if (flgSyntaxCheck.IECPLObject == null)
            {
                throw new ArgumentException("flgSyntaxCheck.IECPLObject == null", "flgSyntaxCheck");
            }
            if (flgSyntaxCheck.SyntaxCheck == null)
            {
                throw new ArgumentException("flgSyntaxCheck.SyntaxCheck == null", "flgSyntaxCheck");
            }
            this.FLGSyntaxCheck = flgSyntaxCheck;
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        /// <param name="flgSyntaxCheck">The compile result.</param>
        /// <returns>Object.</returns>
        [JetBrains.Annotations.PublicAPI]
        public static IFlgNetCheck Create([NotNull] IFLGSyntaxCheckForFlgNetCheck flgSyntaxCheck)
        {
            // The constructor is private, so this is the only way to create an instance.
            return new FlgNetCheck(flgSyntaxCheck);
        }
        #endregion // Private interface methods

        #region FLGCheck interface

        /// <summary>
        /// Validates only the arguments; any non-null connection is accepted with no message.
        /// </summary>
        bool IFlgNetCheck.TryCheckConnection(IFlgIdentification supportIdentification, ICheckConnection checkCon, out IMessageCell messageCell)
        {
            if (supportIdentification == null)
                throw new ArgumentNullException("supportIdentification");
            if (checkCon == null)
                throw new ArgumentNullException("checkCon");

            // A null message cell together with true means the connection raised nothing to
            // report.
            messageCell = null;
            return true;
        }

        bool IFlgNetCheck.TryGetPinTypes(IFlgIdentification supportIdentification, IFlgCheckOperand checkPin, out DataTypeConversionTypeTuple[] pinTypes)
        {
            // Fails fast without switching the compile unit when either argument fails the sanity
            // check.
            if (!(this.SanityCheck(supportIdentification) && this.SanityCheck(checkPin)))
            {
                // An empty array rather than null, so callers can enumerate the result even on
                // failure.
                pinTypes = new DataTypeConversionTypeTuple[0];
                return false;
            }

            // The compile unit is switched only for this call and restored on dispose, also when
            // GetPinTypes throws.
            using (this.TemporarySetCompileUnit(supportIdentification))
            {
                pinTypes = this.GetPinTypes(checkPin);
                return true;
            }
        }

        bool IFlgNetCheck.TryCheckOperand(IFlgIdentification supportIdentification, IFlgCheckOperand checkPin, out IMessageCell messageCell)
        {
            // False here means the input was rejected, not that the operand is wrong; operand
            // errors come back through the message cell with true.
            if (!(this.SanityCheck(supportIdentification) && this.SanityCheck(checkPin)))
            {
                messageCell = null;
                return false;
            }

            // The compile unit has to be set before CheckOperand runs so that the check reads the
            // right block context; disposing restores it.
            using (this.TemporarySetCompileUnit(supportIdentification))
            {
                messageCell = this.CheckOperand(checkPin);
                return true;
            }
        }

        /// <summary>
        /// Follows the same pattern as TryCheckOperand but reports only operands that are empty.
        /// </summary>
        bool IFlgNetCheck.TryCheckEmptyOperand(IFlgIdentification supportIdentification, IFlgCheckOperand checkOperand, out IMessageCell messageCell)
        {
            if (!(this.SanityCheck(supportIdentification) && this.SanityCheck(checkOperand)))
            {
                messageCell = null;
                return false;
            }

            // Scopes the compile unit to this single check, as the other Try methods do.
            using (this.TemporarySetCompileUnit(supportIdentification))
            {
                messageCell = this.CheckEmptyOperand(checkOperand);
                return true;
            }
        }
        #endregion
    }
}
