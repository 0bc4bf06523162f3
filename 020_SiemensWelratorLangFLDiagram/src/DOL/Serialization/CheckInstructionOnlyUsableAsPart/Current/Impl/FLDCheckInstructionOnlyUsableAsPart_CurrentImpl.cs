using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckInstructionOnlyUsableAsPart.Current.Impl
{
    /// <summary>
    /// Intended for use with Factory pattern.
    /// </summary>
    internal class FactoryCheckInstructionOnlyUsableAsPartCurrent : FactoryCurrent
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public FactoryCheckInstructionOnlyUsableAsPartCurrent()
        {
            // Do nothing special
        }

        #region BASECLASS-IMPL

        /// <summary>
        /// Gets new <see cref="ReferenceBaseCurrent"/> object.
        /// </summary>
        /// <param name="netBase">New net base object containing factory</param>
        /// <param name="createReferenceExchangeToDecorate">Function to create reference exchange object to decorate</param>
        /// <returns>New <see cref="ReferenceBaseCurrent"/> object.</returns>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Gets new <see cref="PartBaseCurrent"/> object. 
        /// </summary>
        /// <param name="netBase">New net base object containing factory</param>
        /// <param name="createPartExchangeToDecorate">Function to create part exchange object to decorate</param>
        /// <returns>New <see cref="PartBaseCurrent"/> object.</returns>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Gets new <see cref="CallPartBaseCurrent"/> object. 
        /// </summary>
        /// <param name="netBase">New net base object containing factory</param>
        /// <param name="createCallPartExchangeToDecorate">Function to create part exchange object to decorate</param>
        /// <returns>New <see cref="CallPartBaseCurrent"/> object.</returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        {
            return new CallPartBaseCurrent(netBase, createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// Gets new <see cref="InstructionPartBaseCurrent"/> object.
        /// </summary>
        /// <param name="netBase">New net base object containing factory</param>
        /// <param name="createInstructionPartExchangeToDecorate">Function to create part exchange object to decorate</param>
        /// <returns>New <see cref="InstructionPartBaseCurrent"/> object.</returns>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            // The only factory method that returns a checking type; references, parts, call parts
            // and wires pass through unchanged.
            return new InstructionCheckInstructionOnlyUsableAsPartCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Gets new <see cref="WireBaseCurrent"/> object. 
        /// </summary>
        /// <param name="netBase">New net base object containing factory</param>
        /// <param name="crateWireExchangeToDecorate">Function to create wire exchange object to decorate</param>
        /// <returns>New <see cref="WireBaseCurrent"/> object.</returns>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
        #endregion // BASECLASS-IMPL
    }

    /// <summary>
    /// Checks the instruction ident referenced by an instruction part and logs a part error when it
    /// is not an instruction or is a gate that may not be used here.
    /// </summary>
    internal class InstructionCheckInstructionOnlyUsableAsPartCurrent : InstructionPartBaseCurrent
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public InstructionCheckInstructionOnlyUsableAsPartCurrent(
            NetBaseCurrent netBase,
            Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }
        
        /// <summary>
        /// The cast assumes the part was created by the factory above, whose owning net is always a
        /// NetCheckInstructionOnlyUsableAsPartCurrent; any other net type throws
        /// InvalidCastException.
        /// </summary>
        private IIdentManager IdentManager
        {
            get
            {
                return ((NetCheckInstructionOnlyUsableAsPartCurrent) NetBase).IdentManager;
            }
        }

        private IFLDGateLib GateLib
        {
            get
            {
                return ((NetCheckInstructionOnlyUsableAsPartCurrent)NetBase).GateLib;
            }
        }

        private bool IsFailsafeBlock
        {
            get
            {
                return ((NetCheckInstructionOnlyUsableAsPartCurrent)NetBase).IsFailsafeBlock;
            }
        }

        private IErrorFeedback ErrorFeedback
        {
            get
            {
                return this.NetBase.ErrorFeedback;
            }
        }

        /// <summary>
        /// Update, means send data forward
        /// </summary>
        protected override bool UpdateData()
        {
            bool result = true;

            // Parts with no referenced ident are not checked and are only forwarded.
            if (this.InstructionData.InstructionIdentRefId.HasValue == true)
            {
                // A user registration is held while the ident is resolved and displayed; the
                // owning net holds one as well for the whole net update.
                using (IIdentManagerCookie identCookie = this.IdentManager.Register(IdentManagerRegisterMode.User))
                {
                    IIdent ident = identCookie.IdentManager.Get(this.InstructionData.InstructionIdentRefId.Value);
                    // Also true when Get returns null, so an unknown ident id is reported as an
                    // unhandled value.
                    if (!(ident is IInstruction))
                    {
                        LogInstructionPartError(ErrorKind.UnhandledValue);
                        result = false;
                    }
                    else
                    {
                        string identDisplay = ident.Display();

                        // Matches are by display name, ignoring case; SHR and SHL are accepted
                        // only inside a failsafe block, the others in every block.
                        bool isAlwaysAllowed =
                            string.Equals(identDisplay, PartScale_XToScale.Constants.Scale, StringComparison.InvariantCultureIgnoreCase)
                            || string.Equals(identDisplay, PartAssignmentAttemptToSymbol.Constants.m_AssignmentAttempt, StringComparison.InvariantCultureIgnoreCase)
                            || (this.IsFailsafeBlock == true && string.Equals(identDisplay, "SHR", StringComparison.InvariantCultureIgnoreCase))
                            || (this.IsFailsafeBlock == true && string.Equals(identDisplay, "SHL", StringComparison.InvariantCultureIgnoreCase))
                            || string.Equals(identDisplay, "S_MOVE", StringComparison.InvariantCultureIgnoreCase);

                        if (!isAlwaysAllowed)
                        {
                            IFLDGate gate = this.GateLib.Get(identDisplay);
                            // Names not found in the gate library and internal gates pass; only a
                            // known non-internal gate is rejected.
                            if (gate != null && !gate.IsInternalGate())
                            {
                                LogInstructionPartError(ErrorKind.InstructionIdentCanNotBeUsedAtLREF);
                                result = false;
                            }
                        }
                    }
                }
            }

            // Data is forwarded even after a failed check, so every error is reported in one pass;
            // the & keeps a failure sticky.
            result &= base.UpdateData();

            return result;
        }

        /// <summary>
        /// Logs instruction part error.
        /// </summary>
        /// <param name="errorKind">Type of error log call</param>
        private void LogInstructionPartError(ErrorKind errorKind)
        {
            // The error carries the part uid and the referenced ident id so the offending part can
            // be found.
            this.ErrorFeedback.LogPartError(
                errorKind,
                ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                    partUId: this.PartData.UId,
                    refId: this.InstructionData.InstructionIdentRefId));
        }
    }

    /// <summary>
    /// Filters Instructions: checks that they are allowed.
    /// </summary>
    /// <remarks>The usage of custom instructions is not allowed for LREF</remarks> 
    internal class NetCheckInstructionOnlyUsableAsPartCurrent : NetBaseCurrent
    {
        private IIdentManager m_IdentManager;
        private IFLDGateLib m_GateLib;

        private bool m_IsFailsafeBlock;

        /// <summary>
        /// Ctor
        /// </summary>
        public NetCheckInstructionOnlyUsableAsPartCurrent(
            Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
            IErrorFeedback errorFeedback,
            FactoryCurrent factory,
            IIdentManager identManager,
            IFLDGateLib gateLib,
            bool isFailsafeBlock)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null) throw new System.ArgumentNullException("identManager");
            if (gateLib == null) throw new System.ArgumentNullException("gateLib");

            m_IdentManager = identManager;
            m_GateLib = gateLib;

            m_IsFailsafeBlock = isFailsafeBlock;
        }

        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        public IFLDGateLib GateLib
        {
            get { return m_GateLib; }
        }

        public bool IsFailsafeBlock
        {
            get { return m_IsFailsafeBlock; }
        }

        protected override bool UpdateData()
        {
            // Holds one registration across the whole forward so parts share it while they update.
            using (IIdentManagerCookie identCookie = this.IdentManager.Register(IdentManagerRegisterMode.User))
            {
                return base.UpdateData();
            }
        }
    }
}
