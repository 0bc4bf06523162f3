/*
 * Runs an instruction-specific consistency check for one operand pin of a dynamic box and turns
 * its verdict into pin state and error messages. The constructor resolves the box, its instruction
 * interface and the pin's formal parameter number. It then asks a factory delegate for the check
 * object and fills that object's parameter descriptors with the UIDs and RefIDs of the operands
 * currently wired to the box. RunPreLangSyntaxCheck and RunPostLangSyntaxCheck call the check, and
 * on failure a resolver delegate classifies the outcome, which flags the pin as warning or invalid
 * and may log a parameter error. If setup fails at any step, both run methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.GraphicObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.Localization;
using Siemens.Welrator.PlcLanguages.TechnologicalService;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.LibElementSpecificSyntaxCheck
{
    internal class LibElementSpecificSyntaxCheckFlg
    {
        #region fields

        /// <summary>
        /// Cache behind GenericInterface; it stays null, and is looked up again on the next access,
        /// while no instruction interface is found.
        /// </summary>
        private IInstructionInternal m_GenericInterface;
        /// <summary>
        /// Cache behind ParamPinNum; once set it is never recomputed, even when it holds -1.
        /// </summary>
        private int? m_ParamPinNum;

        #endregion

        #region credentials
        /// <summary>
        /// When true, setup proceeds even if the check pin is not marked valid.
        /// </summary>
        private bool IsEmptyOperand { get; }
        private IFlgCheckOperand CheckPin { get; }

        /// <summary>
        /// Supplies the RefID written into the check pin's own descriptor; when null, -1 is written
        /// instead.
        /// </summary>
        private IIdent OperandIdent { get; }

        /// <summary>
        /// Null when no instruction-specific check applies or its descriptors could not be filled;
        /// both run methods test this first.
        /// </summary>
        private ILibElementSpecificSyntaxCheck LibSpecificCheck { get; set; }

        private INetCheckErrorLogger NetCheckErrorLogger { get; }
        private IIdentManager IdentManager { get; }
        /// <summary>
        /// Re-evaluated on each access from the operand's owning gate; null when the gate is not a
        /// dynamic box or a link in the chain is missing.
        /// </summary>
        private IFLGDynamicBox DynBox => CheckPin?.Operand?.OwningGate as IFLGDynamicBox;

        private IInstructionInternal GenericInterface
        {
            get
            {
                // Resolves the box's RefId through the identity manager; a result that is not an
                // IInstructionInternal leaves the cache null.
                return m_GenericInterface ?? (m_GenericInterface = DynBox == null ? null : IdentManager.Get(DynBox.RefId) as IInstructionInternal);

            }
        }
        /// <summary>
        /// Factory that creates and initialises the instruction-specific check for a given
        /// instruction interface; a null result means no check runs.
        /// </summary>
        private Func<IInstructionInternal, ILibElementSpecificSyntaxCheck> GetAndInitNewLibElementSpecificSyntaxCheckInstance { get; }

        /// <summary>
        /// Maps the check pin's UID and the two filled descriptor arrays to one of the result
        /// values handled in HandleLibElementSpecificSyntaxCheckResult.
        /// </summary>
        private Func<int, ILibElementSpecificSyntaxCheckData[], ILibElementSpecificSyntaxCheckData[], LibElementSpecificSyntaxCheckResult>
            ResolveResultOfLibElementSpecificSyntaxCheck { get; }
        private ILibElementSpecificSyntaxCheckData[] ParamToBeChecked { get; set; }
        private ILibElementSpecificSyntaxCheckData[] ParamOfInterest { get; set; }
        private int ParamPinNum
        {
            get
            {
                // Example: for library parameters named IN1, IN2, OUT and a pin named OUT, the
                // first access stores 3, and later accesses return it without searching again.
                return m_ParamPinNum ?? (m_ParamPinNum = GetFormalParaNumForLibSpecificSyntaxCheck()).Value;
            }
        }
        private IFeedbackContext FeedbackContext { get; }
        #endregion


        #region ctor
        public LibElementSpecificSyntaxCheckFlg(IFlgCheckOperand checkPin, IIdent operandIdent,
            INetCheckErrorLogger netCheckErrorLogger, IIdentManager identManager,
            Func<IInstructionInternal, ILibElementSpecificSyntaxCheck> getAndInitNewLibElementSpecificSyntaxCheckInstance,
            Func<int, ILibElementSpecificSyntaxCheckData[], ILibElementSpecificSyntaxCheckData[], LibElementSpecificSyntaxCheckResult>
                resolveResultOfLibElementSpecificSyntaxCheck,
            IFeedbackContext feedbackContext, bool isEmptyOperand)
        {
            CheckPin = checkPin ?? throw new ArgumentNullException(nameof(checkPin));
            OperandIdent = operandIdent;
            NetCheckErrorLogger = netCheckErrorLogger ?? throw new ArgumentNullException(nameof(netCheckErrorLogger));
            IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            GetAndInitNewLibElementSpecificSyntaxCheckInstance = getAndInitNewLibElementSpecificSyntaxCheckInstance
                                                                 ?? throw new ArgumentNullException(nameof(getAndInitNewLibElementSpecificSyntaxCheckInstance));
            ResolveResultOfLibElementSpecificSyntaxCheck = resolveResultOfLibElementSpecificSyntaxCheck ?? throw new ArgumentNullException(nameof(resolveResultOfLibElementSpecificSyntaxCheck));
            FeedbackContext = feedbackContext;
            IsEmptyOperand = isEmptyOperand;
            // Setup happens once here, so whether any check runs is decided at construction time.
            SetLibSpecificCheckAndSetDataToBeChecked();
        }
        #endregion

        #region methods

        /// <summary>
        /// Numbering is 0 for the box's instance operand and one-based positions in
        /// LibraryParameterInfo for named pins; -1 means the pin matched neither.
        /// </summary>
        private int GetFormalParaNumForLibSpecificSyntaxCheck()
        {
            int formalParaNum = -1;

            // If an empty operand is given on the empty spot of the return value, here the box is the checkpin.
            if (CheckPin.Operand != null && DynBox?.Instance?.Operand == CheckPin.Operand)
            {
                formalParaNum = 0;
            }
            else
            {
                if (GenericInterface?.LibraryParameterInfo != null)
                {
                    if (CheckPin?.Operand?.Pin != null)
                    {
                        string checkPinName = CheckPin.Operand.Pin.Name;
                        for (int index = 0; index < GenericInterface.LibraryParameterInfo.Length; ++index)
                        {
                            // Matching uses the pin's Name, whereas the box search in
                            // GetPinFromPinsByFormalName compares RawName.
                            if (GenericInterface.LibraryParameterInfo[index].Name == checkPinName)
                            {
                                // Shifted by one because 0 is reserved for the instance operand.
                                formalParaNum = index + 1;
                                break;
                            }
                        }
                    }
                }
            }

            return formalParaNum;
        }

        /// <summary>
        /// Takes a zero-based index into LibraryParameterInfo, so callers subtract one from a
        /// formal parameter number; negative or out-of-range indexes give null.
        /// </summary>
        private string GetFormalParaName(int formalParaNum)
        {
            if (formalParaNum >= 0)
            {
                if (GenericInterface?.LibraryElementServices != null)
                {
                    if (GenericInterface.LibraryParameterInfo.Length > formalParaNum)
                    {
                        return GenericInterface.LibraryParameterInfo[formalParaNum].Name;
                    }
                }
            }

            return null;
        }
        private IFLGOperand GetOperandFromBox(string formalParaName)
        {
            if (DynBox != null)
            {
                // Inputs are searched before outputs, and hidden connections only for boxes that
                // implement IFLGBoxInternal; the first pin whose RawName matches exactly wins.
                var pin = GetPinFromPinsByFormalName(DynBox.Inputs, formalParaName) ??
                          GetPinFromPinsByFormalName(DynBox.Outputs, formalParaName) ??
                          (DynBox is IFLGBoxInternal ifgbox ? 
                              GetPinFromPinsByFormalName(ifgbox.HiddenConnections(), formalParaName)
                              : null);

                return pin?.Operand;
            }
            return null;
        }

        private IFLGPin GetPinFromPinsByFormalName(IEnumerable<IFLGPin> pins, string formalParaName)
        {
            if (pins == null)
            {
                return null;
            }

            return pins.FirstOrDefault(a => string.Equals(formalParaName, a.RawName));
        }

        /// <summary>
        /// Writes actual-parameter UID and RefID into each descriptor in place, so the check object
        /// sees the wired operands. Returns true only if some descriptor refers to the check pin
        /// itself or to an existing instance operand; descriptors for other parameters are filled
        /// when possible but never change the result.
        /// </summary>
        private bool FillSpecificCheckParamArraysUidRefId(ILibElementSpecificSyntaxCheckData[] paramsArray)
        {
            bool refIdOfCheckPinFound = false;
            foreach (ILibElementSpecificSyntaxCheckData paramData in paramsArray)
            {
                // Tested before the zero case, so when the check pin is the instance operand its
                // own UID and the OperandIdent RefID are used. Requires CheckPin.Operand to be
                // non-null.
                if (paramData.FormalParamNum == ParamPinNum)
                {
                    refIdOfCheckPinFound = true;
                    paramData.ActualParamUID = CheckPin.Operand.UId;
                    paramData.ActualParamRefID = OperandIdent?.RefId ?? -1;
                }
                else if (paramData.FormalParamNum == 0)
                {
                    if (DynBox?.Instance?.Operand != null)
                    {
                        refIdOfCheckPinFound = true;
                        paramData.ActualParamUID = DynBox.Instance.Operand.UId;
                        paramData.ActualParamRefID = DynBox.Instance.Operand.RefId;
                    }
                }
                else
                {
                    // Converts the one-based formal number back to an index; for example number 2
                    // looks up LibraryParameterInfo[1].
                    string formalParaName = GetFormalParaName(paramData.FormalParamNum - 1);
                    if (!string.IsNullOrEmpty(formalParaName))
                    {
                        IFLGOperand fLGOperand = GetOperandFromBox(formalParaName);
                        if (fLGOperand != null)
                        {
                            paramData.ActualParamUID = fLGOperand.UId;
                            // A RefId of 0 is written as -1, the same marker used when
                            // OperandIdent is missing.
                            if (fLGOperand.RefId == 0)
                            {
                                paramData.ActualParamRefID = -1;
                            }
                            else
                            {
                                paramData.ActualParamRefID = fLGOperand.RefId;
                            }
                        }
                    }
                }
            }

            return refIdOfCheckPinFound;
        }

        /// <summary>
        /// Interest descriptors are filled before those to be checked, and the first array in which
        /// neither the check pin nor the instance is found stops the fill; an empty array counts as
        /// success.
        /// </summary>
        private bool FillSpecificCheckParamArrays()
        {
            if (LibSpecificCheck != null)
            {
                ParamToBeChecked = LibSpecificCheck.GetParametersToBeChecked();
                ParamOfInterest = LibSpecificCheck.GetParametersOfInterest();

                if (ParamOfInterest.Length > 0)
                {
                    if (!FillSpecificCheckParamArraysUidRefId(ParamOfInterest))
                        return false;
                }

                if (ParamToBeChecked.Length > 0)
                {
                    if (!FillSpecificCheckParamArraysUidRefId(ParamToBeChecked))
                        return false;
                }

                return true;
            }

            return false;
        }

        private void SetLibSpecificCheckAndSetDataToBeChecked()
        {
            // Nothing is set up for an invalid pin unless it stands for an empty operand.
            if (CheckPin.Valid || IsEmptyOperand)
            {
                if (DynBox != null && GenericInterface != null && FeedbackContext != null)
                {
                    // Instantiate libInterface specific instance for consistency checks if they exist and let them fill the necessary data if possible.
                    LibSpecificCheck = GetAndInitNewLibElementSpecificSyntaxCheckInstance(GenericInterface);
                    if (LibSpecificCheck != null)
                    {
                        if (!FillSpecificCheckParamArrays())
                        {
                            // Discarding the check here keeps the run methods from calling it with
                            // partly filled descriptors.
                            LibSpecificCheck = null;
                        }
                    }
                }
            }
        }

        private LibElementSpecificSyntaxCheckResult ResolveResultOfLibElementSpecificSyntaxCheckCall()
        {
            return
                ResolveResultOfLibElementSpecificSyntaxCheck(CheckPin.Operand.UId,
                    ParamOfInterest, ParamToBeChecked);
        }

        /// <summary>
        /// Called only after the specific check reported failure; the resolver then decides how the
        /// failure is shown.
        /// </summary>
        private void HandleLibElementSpecificSyntaxCheckResult()
        {
            LibElementSpecificSyntaxCheckResult result = ResolveResultOfLibElementSpecificSyntaxCheckCall();
            switch (result)
            {
                // Not-checked keeps the pin valid and only flags a warning.
                case LibElementSpecificSyntaxCheckResult.NOTCHECKED_MAIN_ID:
                    // Show icon below pins to indicate that not finished check.
                    CheckPin.Warning = true;
                    break;
                // Marks the pin invalid without logging a message.
                case LibElementSpecificSyntaxCheckResult.ERROR:
                    // Show icon below pins to indicate that not finished check.
                    CheckPin.Valid = false;
                    break;
                // Only this case both logs an error, keyed by the operand's UID, and invalidates
                // the pin.
                case LibElementSpecificSyntaxCheckResult.INCONSISTENT:
                    // Generate message: Das Argument an diesem Eingang ist ungültig.
                    NetCheckErrorLogger.GenerateError(CheckPin.Operand.UId,
                        BlockLogicError.BCE_PARAMETER, Array.Empty<object>());
                    // Show icon below pins to indicate that not finished check.
                    CheckPin.Valid = false;
                    break;
                case LibElementSpecificSyntaxCheckResult.VALID:
                    // Operand is valid, no icon and not message needed
                    break;
                default:
                    // Any result value without a case above throws, so each value of the result
                    // enum needs its own branch here.
                    throw new NotImplementedException(string.Format("unhandled value: {0}", result));
            }
        }

        /// <summary>
        /// Setup required DynBox to be non-null when LibSpecificCheck was created; a false return
        /// from the check triggers result handling, a true return leaves the pin unchanged.
        /// </summary>
        public void RunPreLangSyntaxCheck()
        {
            if (LibSpecificCheck != null)
            {
                if (!LibSpecificCheck.PreLangSyntaxCheck(DynBox.RefId, ParamToBeChecked, ParamOfInterest))
                {
                    HandleLibElementSpecificSyntaxCheckResult();
                }
            }
        }

        /// <summary>
        /// Same flow as RunPreLangSyntaxCheck, but calls the check's post-language hook.
        /// </summary>
        public void RunPostLangSyntaxCheck()
        {
            if (LibSpecificCheck != null)
            {
                if (!LibSpecificCheck.PostLangSyntaxCheck(DynBox.RefId, ParamToBeChecked, ParamOfInterest))
                {
                    HandleLibElementSpecificSyntaxCheckResult();
                }
            }
        }

        #endregion methods
    }
}
