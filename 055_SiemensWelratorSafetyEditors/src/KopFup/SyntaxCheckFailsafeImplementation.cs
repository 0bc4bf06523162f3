namespace Siemens.Welrator.Safety.Editors.KopFup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.CommonServices;
    using Automation.ObjectFrame;
    using PlcLanguages.BlockLogic;
    using Constants;
    using PlcLanguages.FLGraphicEditor;
    using FlgLogicFeedbackSynchronizer;
    using Interface.Common;
    using Interface.Common.FailsafeSyntaxCheck;
    using Interface.Common.Idents;
    using Interface.FOM;
    using Interface.FOM.Internal;
    using Interface.FOM.FBlockExtensions;
    using Interface.KnowHow;
    using Interfaces;
    using Lang.BlockHandling.DOLExternal.BlockLogic;
    using Lang.BlockHandling.DOLExternal.Targets;
    using Lang.IdentManager.DOLExternal.Ident;
    using Lang.IdentManager.DOLExternal.Workflow;
    using Lang.Model.DOLExternal.CompileUnit;
    using Model;
    using Model.DOLExternal.ProgramRepresentation;
    using Lang.Model.DOLExternal.Utilities.ProgramRepresentation;
    using Lang.Model.DOLInternal;
    using Tia;
    using Lang.Types.DOLExternal.TypeSystem;
    using Interface.Utilities;
    using Automation.Basics;
    using PlcLanguages.PLInterface;
    using Service.SyntaxCheck.Interface;
    using Interface.Interlock;
    using SyntaxCheck;
    using SyntaxCheck.Rules.Base;

    /// <summary>
    /// Default implementation of CheckOperand
    /// </summary>
    internal class SyntaxCheckFailsafeImplementation : SyntaxCheckBaseImplementation, ISyntaxCheckFailsafeImplementation
    {
        private SyntaxCheckFailsafeImplementation()
        {

        }
        private IFailsafeKnowHow m_FailsafeKnowHow;
        private IClassifier m_FailsafeClassifier;

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            Register<ISyntaxCheckFactory, SyntaxCheckFactory>();
        }

        private bool IsValidBlock
        {
            get
            {
                // A block that is deleted or still being deleted is treated as invalid, and
                // operand post-processing is skipped for it.
                return !m_CoreBlockObject.IsDeleted && !m_CoreBlockObject.IsDeleting;
            }
        }

        private IFailsafeKnowHow FailsafeKnowHow
        {
            get
            {
                // The know-how is fetched once through the factory and then cached for the
                // lifetime of this instance.
                return m_FailsafeKnowHow ?? (m_FailsafeKnowHow = FailsafeKnowHowFactory.FailsafeKnowHow);
            }
        }

        private IFailsafeKnowHowFactory FailsafeKnowHowFactory
        {
            get
            {
                return (IFailsafeKnowHowFactory)WorkingContext.DlcManager.Load(Interface.Dlcs.FailsafeKnowHowFactory, true);
            }
        }

        private IClassifier FailsafeClassifier
        {
            get
            {
                // A failed cast leaves the field null, so the service is loaded again on the next
                // access.
                return m_FailsafeClassifier ?? (m_FailsafeClassifier = WorkingContext.DlcManager.Load(Interface.Dlcs.FailsafeClassifierService, true) as IClassifier);
            }
        }

        /// <summary>
        /// Gets or sets the IdentSynchronizer.
        /// </summary>
        /// <value>The IdentSynchronizer.</value>
        private FlgLogicFeedbackSynchronizer.FlgLogicFeedbackSynchronizer IdentSynchronizer { get; set; }

        /// <summary>
        /// Gets the factory for the syntax check rules.
        /// </summary>
        private ISyntaxCheckFactory SyntaxCheckFactory
        {
            get { return Resolve<ISyntaxCheckFactory>(); }
        }

        private IFCpu FCpu { get; set; }

        /// <summary>
        /// Sets the controller whose data should be used by the syntax checks.
        /// </summary>
        /// <param name="knowHowFactory">factory for the failsafe know-how</param>
        /// <param name="controllerTarget">the controller target of the checked block</param>
        protected override void OnIdentManagerSet(IFailsafeKnowHowFactory knowHowFactory, ICoreObject controllerTarget)
        {
            // Must run before any operand check, because the rules and the pin type filter read
            // type information from this CPU.
            FCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);

            // No synchronizer is created while the working context is detaching or detached;
            // TryUpdateIdents relies on it being set otherwise.
            IdentSynchronizer = IsValidWorkingContext(WorkingContext)
                ? FlgLogicFeedbackSynchronizer.FlgLogicFeedbackSynchronizer.GetInstance(knowHowFactory, controllerTarget)
                : null;
        }

        /// <summary>
        /// Cache Element in the ArrayList in CheckOperand
        /// </summary>
        /// <param name="supportIdentification">identification of the operand in the logic</param>
        /// <param name="checkOperand">the operand to check</param>
        /// <returns>A KeyValuePair with the logicId and the pinUID of the element checked.</returns>
        protected override KeyValuePair<int, int> CheckOperandCacheAddElement(IIdentification supportIdentification, ICheckOperand checkOperand)
        {
            // The key is the pair (logic id, pin uid), with -1 for whichever part is unavailable.
            KeyValuePair<int, int> returnValue = GetUniqueOperandIdentifier(supportIdentification, checkOperand);
            // The set is static, so it is shared by all instances and tracks every operand check
            // in progress; each key added must be released through ReleaseCachedRefIds.
            s_CurrentlyCheckedRefIds.Add(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Removes a ref-id of an operand, which is currently checked.
        /// </summary>
        /// <param name="cachedRefId">Ref-id to remove.</param>
        protected override void ReleaseCachedRefIds(KeyValuePair<int,int> cachedRefId)
        {
            s_CurrentlyCheckedRefIds.Remove(cachedRefId);
        }

        /// <summary>
        /// This method is called in CheckOperand. Should be overridden on demand.
        /// </summary>
        /// <param name="supportIdentification">identification of the operand in the logic</param>
        /// <param name="checkOperand">The operand to check</param>
        /// <param name="messageCell">message cell in case of errors.</param>
        protected override void CheckOperandPostprocess(IIdentification supportIdentification,
                                                      ICheckOperand checkOperand,
                                                      out IMessageCell messageCell)
        {
            messageCell = null;

            // Internal operators and already invalid operands are left untouched and produce no
            // message.
            if (!IsValidBlock || !checkOperand.Valid || IsInternalOperator(checkOperand))
            {
                return;
            }

            IIdentWrapper failsafeIdent;
            // Operands whose ref id does not resolve to a fail-safe ident are not subject to the
            // fail-safe rules.
            if (!BlCommonFactory.TryCreateFailsafeIdent(m_IdentManagerExternal.Get(checkOperand.RefId), out failsafeIdent))
            {
                return;
            }

            // If the module info update reports a multi-instance parameter access, its message is
            // returned and the operand is left as it is.
            if (!TryUpdateIdents(supportIdentification, failsafeIdent, out messageCell))
            {
                return;
            }

            // Fix Checkoperand to be a normal operand
            checkOperand.Conversion = ConversionType.Assign;

            // Validate all SyntaxCheckRules.
            foreach (Func<ISyntaxCheckRule> getRule in SyntaxCheckFactory.GetSyntaxCheckRules(m_FeedbackContext, failsafeIdent, checkOperand, m_IdentManagerExternal,
                FCpu, supportIdentification))
            {
                // Rules are created lazily and evaluated in factory order; the first failure stops
                // evaluation, so at most one message is reported.
                var ruleResult = getRule().Validate();

                if (!ruleResult.IsSuccessful)
                {
                    messageCell = ruleResult.MessageCell;
                    checkOperand.Valid = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Filter GetPinTypes specific
        /// </summary>
        /// <param name="possibleStandardTypes">DataTypeConversionTypeTuple[] that contains all possible DataTypes</param>
        protected override DataTypeConversionTypeTuple[] GetPinTypesPostprocess(DataTypeConversionTypeTuple[] possibleStandardTypes)
        {
            // A single fail-safe data type is passed through unfiltered.
            if (possibleStandardTypes.Count() == 1 && possibleStandardTypes[0].DataType.TypeClass == TypeClass.Failsafe_DataType)
            {
                return possibleStandardTypes.ToArray();
            }

            List<DataTypeConversionTypeTuple> filteredTypes = new List<DataTypeConversionTypeTuple>();
            bool isSpecialVariantPin = IsSpecialVariantPin(CheckPin);

            foreach (DataTypeConversionTypeTuple type in possibleStandardTypes)
            {
                // Types that would need any conversion other than Assign are always dropped.
                if (type.ConversionType == ConversionType.Assign)
                {
                    // On Plus CPUs, String and Variant are admitted even when the know-how does
                    // not list them, except on the read-from-array Variant pin.
                    if ((type.DataType.TypeClass == TypeClass.String || type.DataType.TypeClass == TypeClass.Variant) &&
                        FCpu.TypeInformation.IsPlus && !isSpecialVariantPin)
                    {
                        filteredTypes.Add(type);
                        continue;
                    }
                    if (FailsafeKnowHow.CanUseDataType(type.DataType.TypeClass))
                    {
                        // In Plus environments TypeClass.WString is left out.
                        // In Plus environments the special read-from-array pin takes only TypeClass.Array.
                        if ((type.DataType.TypeClass != TypeClass.WString && !(type.DataType.TypeClass != TypeClass.Array & isSpecialVariantPin)) ||
                             !FCpu.TypeInformation.IsPlus)
                        {
                            filteredTypes.Add(type);
                        }
                    }
                }
            }
            return filteredTypes.ToArray();
        }

        /// <summary>
        /// Filter IcanInsertAsCall specific
        /// </summary>
        /// <param name="coreObject">The Block</param>
        /// <param name="canInsert">Insertion is possible</param>
        protected override bool CanInsertAsCallPostprocess(ICoreObject coreObject, bool canInsert)
        {
            // Deleted blocks keep their original result; only insertable blocks with a reject
            // reason are switched to false.
            if (canInsert && !coreObject.IsDeleted && ExistsRejectCallReason(coreObject))
            {
                    canInsert = false;
            }
            return canInsert;
        }

        protected override void OnDispose()
        {
            ((IDisposable)IdentSynchronizer)?.Dispose();
        }

        /// <summary>
        /// Internal operator = operator inserted in flg for the program to be valid or dragged by the fup editor to
        /// solve conflicts when coping blocks from different failsafe versions.
        /// </summary>
        private static bool IsInternalOperator(ICheckOperand checkOperand)
        {
            // An unconnected pin with ref id 0 marks an operator inserted by the editor rather
            // than by the user.
            return checkOperand?.Operand?.Pin != null &&
                   checkOperand.Operand.Pin.Specifier == PinSpecifiers.Unconnected && checkOperand.RefId == 0;
        }

        private bool TryUpdateIdents(IIdentification supportIdentification,
                                     IIdentWrapper identWrapper,
                                     out IMessageCell messageCell)
        {
            messageCell = null;

            try
            {
                // The cast assumes the identification is always an FLG logic; any other type
                // throws InvalidCastException, which is not caught here.
                IdentSynchronizer.UpdateModuleInfoUpdateLogics(identWrapper, CodeBlock.ControllerTarget, (IFLGLogic)supportIdentification);
            }
            catch(InvalidOperationException ex) // too ugly but solves a emergency one time blocking error
            {
                // The exception is recognised only by its message text, which has to match the
                // constant exactly; every other InvalidOperationException is rethrown.
                if (ex.Message.Contains(s_MultipleNumbersMessage))
                {
                    const string messageId = "S7FCO_ERR_IDB_MULTIINST_PARAMS_ACCESS_NOT_ALLOWED";
                    messageCell = GenerateMessage(messageId, string.Empty);
                    return false;
                }
                throw;
            }

            return true;
        }

        private bool IsValidWorkingContext(IWorkingContext workingContext)
        {
            return !workingContext.IsDetaching && !workingContext.IsDetached;
        }

        /// <summary>
        /// Get unique operand identifier.
        /// </summary>
        /// <param name="identification">Identification with logic id.</param>
        /// <param name="checkOperand">Check operand with pin uid.</param>
        /// <returns>Unique operand identifier.</returns>
        private KeyValuePair<int, int> GetUniqueOperandIdentifier(IIdentification identification, ICheckOperand checkOperand)
        {
            // -1 stands for an unknown logic id or pin uid, so operands missing both parts all
            // share one key.
            int logicID = -1;
            int pinUID = -1;

            if (identification != null && identification.DataTag != null)
            {
                logicID = ((global::Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit)identification.DataTag).RefID;
            }

            if (checkOperand?.Operand != null)
            {
                pinUID = checkOperand.Operand.UId;
            }

            return new KeyValuePair<int, int>(logicID, pinUID);
        }

        /// <summary>
        /// Returns true if the targetBlock has a rejectCallReason.
        /// </summary>
        private bool ExistsRejectCallReason(ICoreObject targetBlock)
        {
            bool returnValue = false;
            // F-FC is never hidden or incomplete, a F-Block is never hidden or incomplete, but can still fall in one of this two cases
            // when it is not generated by opening FUP Editor. These cases allow no call.
            if (m_CoreBlockObject.Equals(targetBlock) || FailsafeClassifier.IsInDomain(targetBlock) == ClassifierResult.IsFailsafe)
            {
                returnValue = true;
            }
            else if (FailsafeClassifier.IsInDomain(targetBlock) == ClassifierResult.NotRelated)
            {
                if (FailsafeObjectFactory.Create<IOfflineBlockBase>(targetBlock).HasFailsafeIntent)
                {
                    returnValue = true;
                }
                
                if (!returnValue)
                {
                    returnValue = IsBlockHiddenFromUser(targetBlock);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns if the given block has the property 'hiddenFromUser' set in its infoblock.
        /// </summary>
        /// <param name="block">the block which should be checked</param>
        /// <returns>true, if the hidden flag is set, else false</returns>
        private bool IsBlockHiddenFromUser(ICoreObject block)
        {
            // Blocks without an info block count as visible.
            return ModelUtilities.HasBlockInfo(block) &&
                   FailsafeObjectFactory.Create<IFailsafeBlockInfo>(ModelUtilities.GetBlockInfo(block))
                       .IsHiddenFromUser;
        }

        /// <summary>
        /// Create the message with the given content and message class.
        /// </summary>
        /// <param name="errorId">the name of the message language resource file which should be used for the message</param>
        /// <param name="param">the message params</param>
        private IMessageCell GenerateMessage(string errorId, params object[] param)
        {
            // The message is logged with the suppressed display strategy and without a navigation
            // location.
            return m_FeedbackContext.Log(
                    "FeedbackFCompiler",
                    errorId,
                    DisplayStrategy.ESuppressed,
                    new MessageCellParameters((ILocationNavigator)null, param));
        }

        private bool IsSpecialVariantPin(IFLGPin pin)
        {
            // Only a Variant pin on a read-from-array gate counts; a null owner, gate name or data
            // type yields false.
            return pin?.Owner?.GateName != null
                   && pin.DataType != null
                   && pin.DataType.Equals("Variant")
                   && FailsafeIdentifier.IsReadFromArray(pin.Owner.GateName);
        }

        private const string s_MultipleNumbersMessage = "The collection does not contain exactly one element";

        /// <summary>
        /// List of already checked operands (used in check for the same pin appearing twice). Operands are identified
        /// via an operand identifier that consists of the logic id and the pin uid.
        /// </summary>
        private static readonly HashedArrayList s_CurrentlyCheckedRefIds = new HashedArrayList();
    }
}
