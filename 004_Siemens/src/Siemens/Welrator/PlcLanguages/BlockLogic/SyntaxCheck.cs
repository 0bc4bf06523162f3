/*
 * Determines, for one block and its target device, which data types the block editor may offer,
 * and records the device-dependent limits that a block syntax check reads. Assigning IdentManager
 * is what sets things up: InitializeFromIdentManager stores the manager and calls
 * InitializeContext when it has a target. InitializeContext fills CoreObject, IECPLObject, the
 * block language, WorkingContext and m_DeviceDependencies. Most target properties and both
 * type-list methods read m_DeviceDependencies or IECPLObject without a null check, so they need
 * that setup to have run first. GetTypesForVariant and GetTypesForMove build candidate lists by
 * PLC scope and fail-safe/library-writer mode, then keep only the types the target reports. The
 * parsers, the unit checker and the extension list are created on first use and cached per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Diagnoser.Base;
using Siemens.Automation.CommonServices.Diagnoser.FeedBacksystem.Core;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.DTO;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HWConfiguration.Interface;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.BLProIf;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.DataType;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.Identifier;
using Siemens.Welrator.Lang.Identifier.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Core;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Operations;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Models.ProjectDataFacade;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Core;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.Toolbox;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.Core;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.CoreServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Hierarchy;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.ProIf;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Optimize;
using Siemens.Welrator.PlcLanguages.BlockLogic.Diagnoser;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.PLExpression;
using Siemens.Welrator.PlcLanguages.Public.PLModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DloSdk;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.SdkSystem.Parsing;
using Siemens.Welrator.PlcLanguages.SdkSystem.Expression;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic.Base;
using Siemens.Welrator.PlcLanguages.Public.Errors;
using Siemens.Welrator.PlcLanguages.Public.Errors.PluginHelper;
using Siemens.Welrator.PlcLanguages.Public.Errors.Core;
using Siemens.Welrator.PlcLanguages.Public.Diagnoser;
using Siemens.Welrator.PlcLanguages.Public.Diagnoser.ErrorInformation;
#pragma warning disable 618

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        #region constants
        /// <summary>
        /// These four limits are the smallest positive normalized and the largest finite values of
        /// IEEE 754 single precision (REAL) and double precision (LREAL).
        /// </summary>
        const double s_RealMin = 1.17549435E-38;
        const double s_RealMax = 3.402823466E+38;
        const double s_LrealMin = 2.2250738585072014E-308;
        const double s_LrealMax = 1.7976931348623157E+308;
        /// <summary>
        /// 0xD7FF is the last UTF-16 code unit before the surrogate range, which starts at 0xD800.
        /// </summary>
        private const int s_MaxWCharValue = 0xD7FF;
        private const int s_MaxCountDerefenceIntoAccess = 1;
        private const int s_MaxCountAccessPathOnDerefenceAccess = 16;
        #endregion

        #region Attributes

        /// <summary>
        /// Cached parser for the Int mnemonic, created by InitValueParserInt on first access and
        /// reused afterwards.
        /// </summary>
        private Parser m_InitValueParserInt;
        /// <summary>
        /// Cached parser for the Ger mnemonic, created by InitValueParserGer on first access and
        /// reused afterwards.
        /// </summary>
        private Parser m_InitValueParserGer;
        /// <summary>
        /// Created in the constructor, so it exists before FeedbackContext can be assigned and
        /// receive its value.
        /// </summary>
        private ErrorLogger m_ErrorLogger;
        private IFeedbackContext m_FeedbackContext;
        /// <summary>
        /// Null until IdentSyntaxCheckExtensions is first read; after that it holds the
        /// materialized list of loaded extensions.
        /// </summary>
        private IEnumerable<IIdentClientSyntaxCheckExtension> m_IdentSyntaxCheckExtensions;
        private IIdentManager m_IdentManager;
        /// <summary>
        /// Created lazily by the UnitSyntaxCheck property unless already set.
        /// </summary>
        private IUnitSyntaxCheck m_UnitSyntaxCheck;
        /// <summary>
        /// Stays null until InitializeContext runs with a non-null context object. Every property
        /// that dereferences it directly throws NullReferenceException before then, while the
        /// counter and timer limits fall back to 65535.
        /// </summary>
        private SyntaxCheckDeviceDependencies m_DeviceDependencies;
        /// <summary>
        /// Assigned only when the IEC PL object is a block; for any other object it keeps its
        /// previous value.
        /// </summary>
        private ProgrammingLanguage m_BlockLanguage;
        /// <summary>
        /// Defaults to true, so the IEC type check runs unless a caller turns it off through
        /// IecTypecheckInFLG.
        /// </summary>
        private bool m_IecTypecheckInFLG = true;    // IEC typecheck is done within pre- and codegeneration FLG.
        #endregion

        /// <summary>
        /// The coreobject of the block.
        /// </summary>
        protected ICoreObject CoreObject { get; private set; }

        /// <summary>
        /// The IECPLObject of the block.
        /// </summary>
        protected IIECPLObject IECPLObject { get; private set; }

        /// <summary>
        /// Unit specific syntax check methods
        /// </summary>
        private IUnitSyntaxCheck UnitSyntaxCheck
        {
            get
            {
                // Creates the checker with a null argument on first use and stores it in the
                // field, so later reads return the same instance.
                return m_UnitSyntaxCheck ?? (m_UnitSyntaxCheck = new UnitSyntaxCheck(null));
            }
        }

        /// <summary>
        /// SimaticCounterMaxValue
        /// </summary>
        private int SimaticCounterMaxValue
        {
            get
            {
                // The null-conditional gives null both when device dependencies are missing and
                // when they report no value; in either case 65535 is used. For example, before an
                // IdentManager with a target is assigned, this property returns 65535.
                var simaticCounterMaxValue = m_DeviceDependencies?.SimaticCounterMaxValue;
                return simaticCounterMaxValue == null ? 65535 : (int)simaticCounterMaxValue;
            }
        }

        /// <summary>
        /// TimerMaxValue
        /// </summary>
        private int TimerMaxValue
        {
            get
            {
                // Same fallback rule as SimaticCounterMaxValue: a missing device-dependency object
                // or a null value yields 65535, otherwise the reported value cast to int.
                var fenroViaimerMaxValue = m_DeviceDependencies?.TimerMaxValue;
                return fenroViaimerMaxValue == null ? 65535 : (int)fenroViaimerMaxValue;
            }
        }

        /// <summary>
        /// Explicit interface mapping onto the public IdentManager property. The setter uses "as",
        /// so a manager that does not implement IIdentManager becomes null, and the public setter
        /// then throws ArgumentNullException.
        /// </summary>
        IIdentManagerExternal ISyntaxCheck.IdentManager
        {
            get
            {
                return this.IdentManager;
            }
            set
            {
                this.IdentManager = value as IIdentManager;
            }
        }

        /// <summary>
        /// The feedback context.
        /// </summary>
        public IFeedbackContext FeedbackContext
        {
            get
            {
                return m_FeedbackContext;
            }
            set
            {
                // The value is stored even when no logger exists yet, and is otherwise passed on
                // at once so that logged errors go to the same feedback context.
                m_FeedbackContext = value;
                if (m_ErrorLogger != null)
                {
                    m_ErrorLogger.FeedbackContext = m_FeedbackContext;
                }
            }
        }

        /// <summary>
        /// The IdentManager.
        /// </summary>
        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
            set
            {
                // Only the setter does work; it delegates all initialization, so the getter can
                // return a stale manager if initialization returned early.
                InitializeFromIdentManager(value);
            }
        }

        /// <summary>
        /// Initializes the CoreObject and IECPLObject based on the given IIdentManager value.
        /// </summary>
        /// <param name="identManager">The IIdentManager value.</param>
        private void InitializeFromIdentManager(IIdentManager identManager)
        {
            // A null manager is rejected, so the property can never be reset to null.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager", "IdentManager value not set to an instance");
            }
            // Assigning the same instance again is a no-op and does not re-read the context or the
            // device dependencies.
            if (ReferenceEquals(m_IdentManager, identManager))
            {
                return;
            }
            // The manager is stored before the target check. A manager without a target is
            // therefore kept, but CoreObject, IECPLObject and the device dependencies keep their
            // earlier values.
            m_IdentManager = identManager;
            if (m_IdentManager.Target == null)
            {
                return;
            }
            // The manager's external context object, not the target, becomes CoreObject and
            // therefore the object whose IEC PL object and device data are read.
            InitializeContext(m_IdentManager.ExternalContext.ContextObject, m_IdentManager.Target);
        }

        /// <summary>
        /// Initializes the IECPLObject.
        /// </summary>
        /// <param name="contextObject">The context CoreObject.</param>
        /// <param name="target">The target CoreObject.</param>
        private void InitializeContext(ICoreObject contextObject, ICoreObject target)
        {
            // Called only from InitializeFromIdentManager after a new manager with a non-null
            // target has been stored.
            CoreObject = contextObject;
            // The IEC PL object is derived from the context object; GetTypesForVariant and
            // GetTypesForMove later read its PLC scope.
            IECPLObject = IecplUtilities.GetIECPLObject(CoreObject);
            if (IECPLObject is IBlock)
            {
                m_BlockLanguage = ((IBlock)IECPLObject).Language;
            }
            // With a null context object, WorkingContext and m_DeviceDependencies are left
            // untouched, so an earlier initialization's values survive.
            if (CoreObject != null)
            {
                WorkingContext = CoreObject.GetWorkingContext();

                // IsParentFailsafe is passed as a lambda, so the fail-safe state is evaluated when
                // the dependencies ask for it, against whatever CoreObject is at that time.
                m_DeviceDependencies = SyntaxCheckDeviceDependencies.CreateInstance(IECPLObject,
                    () => IsParentFailsafe,
                    null);
            }
        }
        #region Customization
        /// <summary>
        /// Set this property to false to ignore the IEC Typecheck in Code Generation FLG.
        /// </summary>
        public bool IecTypecheckInFLG
        {
            // Plain flag with no side effects; changing it affects only code that reads
            // IecTypecheckInFLG later.
            get { return m_IecTypecheckInFLG; }
            set { m_IecTypecheckInFLG = value; }
        }

        /// <summary>
        /// Indicates whether the context object is fail-safe.
        /// </summary>
        public bool IsParentFailsafe
        {
            get
            {
                // Without a context object the block is treated as not fail-safe.
                if (CoreObject == null)
                {
                    return false;
                }
                // A context object that has no IFailSafe attribute set counts as not fail-safe;
                // the flag is consulted only when the set exists.
                IFailSafe failSafe = CoreObject.TryGetAttributeSet<IFailSafe>();
                return failSafe != null && failSafe.IsFailSafe;
            }
        }

        /// <summary>
        /// Indicates whether the block is a coded fail-safe block.
        /// </summary>
        public bool IsCodedFailsafeBlockOrLibWriterMode
        {
            get
            {
                // Read directly from the device dependencies; both type-list methods check this
                // flag to add 64-bit and reference types.
                return m_DeviceDependencies.IsCodedFailsafeBlockOrLibWriterMode;
            }
        }

        /// <summary>
        /// TypesOnTarget
        /// </summary>
        public List<string> TypesOnTarget
        {
            get
            {
                // The upper-case type names that both type-list methods use as the final filter on
                // their candidates.
                return m_DeviceDependencies.TypesOnTarget;
            }
        }

        /// <summary>
        /// Flag if full LReal support is available on the target.
        /// </summary>
        public bool FullLRealSupport
        {
            get
            {
                return m_DeviceDependencies.FullLRealSupport;
            }
        }

        /// <summary>
        /// Get the maximal number of operands for JL on target.
        /// </summary>
        public int MaxOperandForJL
        {
            get
            {
                return m_DeviceDependencies.MaxOperandForJL;
            }
        }

        /// <summary>
        /// Get the maximal number of operands for MUX on target.
        /// </summary>
        public int MaxOperandForMUX
        {
            get
            {
                return m_DeviceDependencies.MaxOperandForMUX;
            }
        }

        /// <summary>
        /// Is the target an device that uses plc language level 6
        /// </summary>
        public bool IsUsedPlcLanguageLevel6
        {
            get
            {
                return m_DeviceDependencies.IsLanguageLevel6;
            }
        }
        #endregion

        /// <summary>
        /// The error logger.
        /// </summary>
        protected internal ErrorLogger ErrorLogger
        {
            get
            {
                return m_ErrorLogger;
            }
        }

        /// <summary>
        /// Gets the list of DLCs for the checkers.
        /// </summary>
        protected IEnumerable<IIdentClientSyntaxCheckExtension> IdentSyntaxCheckExtensions
        {
            get
            {
                // Extensions are loaded once through the working-context DLC facade for the
                // current WorkingContext. ToList materializes them, so later enumerations neither
                // reload nor see a changed working context.
                return m_IdentSyntaxCheckExtensions ?? (m_IdentSyntaxCheckExtensions =
                    ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance)
                    .LoadDlcs<IIdentClientSyntaxCheckExtension>(WorkingContext)
                    .ToList());
            }
        }
        private Parser InitValueParserInt
        {
            get
            {
                // The second constructor argument is true for both init-value parsers; only the
                // mnemonic differs between them.
                if (m_InitValueParserInt == null)
                {
                    m_InitValueParserInt = new Parser(Mnemonic.Int, true);
                }
                return m_InitValueParserInt;
            }
        }
        private Parser InitValueParserGer
        {
            get
            {
                // Same lazy pattern as InitValueParserInt, using the Ger mnemonic.
                if (m_InitValueParserGer == null)
                {
                    m_InitValueParserGer = new Parser(Mnemonic.Ger, true);
                }
                return m_InitValueParserGer;
            }
        }

        public SyntaxCheck()
        {
            // Only the error logger is set up here; CoreObject, IECPLObject and the device
            // dependencies stay unset until an IdentManager with a target is assigned.
            m_ErrorLogger = new ErrorLogger();
            m_ErrorLogger.ServicId = "FeedbackBlocklogic";
            // Errors use the delayed display strategy and are reported under the given service id.
            m_ErrorLogger.ErrorDisplayStrategy = DisplayStrategy.DelayedErrors;
        }

        /// <summary>
        /// GetTypesForVariant
        /// </summary>
        /// <param name="dataTypeConditionsList">the datatype conditions</param>
        /// <returns>Filtert Type list</returns>
        public ISplSwType[] GetTypesForVariant(IList<DataTypeConditions> dataTypeConditionsList)
        {
            // The conditions are tested in order. InPortVariant wins over
            // InPortVariantWithRemanentArray, and either one yields a single candidate type,
            // though that type still passes through the target filter below. A null list takes the
            // scope-based branch.
            var filteredTypeList = new List<ISplSwType>();
            if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.InPortVariant))
            {
                filteredTypeList.Add(GetSplType(0, TypeClass.VariantType, "Variant"));
            }
            else if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.InPortVariantWithRemanentArray))
            {
                filteredTypeList.Add(GetSplType(0, TypeClass.ArrayStar, "Array[*]"));
            }
            else
            {
                // Reading the PLC scope dereferences IECPLObject, so this branch needs an
                // initialized context.
                if(IECPLObject.PLC.PlcScope == PlcScope.S7_1200_BASIC)
                {
                    // A 1200 basic target at version 4.1 or later gets WChar and WString on top of
                    // the base 1200 list, plus LInt, ULInt and LWord in coded fail-safe or
                    // library-writer mode.
                    if (IdentInfo.CheckIsPLC1200Version41OrLater(IECPLObject))
                    {
                        filteredTypeList.AddRange(s_TypesForVariantS71200);
                        filteredTypeList.Add(GetSplType(0, TypeClass.WCharType, "WChar"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.WStringType, "WString"));
                        if (this.IsCodedFailsafeBlockOrLibWriterMode)
                        {
                            filteredTypeList.Add(GetSplType(0, TypeClass.LIntType, "LInt"));
                            filteredTypeList.Add(GetSplType(0, TypeClass.ULIntType, "ULInt"));
                            filteredTypeList.Add(GetSplType(0, TypeClass.LWordType, "LWord"));
                        }
                    }
                    else
                    {
                        filteredTypeList.AddRange(s_TypesForVariantS71200);
                    }
                }
                else if (IECPLObject.PLC.PlcScope == PlcScope.S7_1200_G2)
                {
                    // G2 targets use their own list and get no version-dependent additions here.
                    filteredTypeList.AddRange(s_TypesForVariantS71200G2);
                }
                else
                {
                    // Any scope other than 1200 basic and G2 falls back to the 1500 list.
                    filteredTypeList.AddRange(s_TypesForVariantS71500);
                }

                // In coded fail-safe or library-writer mode, the FB-type and variable reference
                // types and the one- to three-level reference and array-reference types are added
                // for every scope.
                if (this.IsCodedFailsafeBlockOrLibWriterMode)
                {
                    filteredTypeList.Add(GetSplType(0, TypeClass.FbtRef, "FBTRef"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.VRef, "VRef"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.RefToOneType, "RefToOne"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.RefToTwoType, "RefToTwo"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.RefToThreeType, "RefToThree"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.RefToOneArrayType, "RefToOneArray"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.RefToTwoArrayType, "RefToTwoArray"));
                    filteredTypeList.Add(GetSplType(0, TypeClass.RefToThreeArrayType, "RefToThreeArray"));
                }
                if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.StructWithoutVariant))
                {
                    // List.Remove drops the first entry equal to a freshly built Variant type; if
                    // no entry compares equal, the list is unchanged.
                    filteredTypeList.Remove(GetSplType(0, TypeClass.VariantType, "Variant"));
                }
            }
            // Final filter: each candidate's type class is rendered as a string, upper-cased and
            // kept only if TypesOnTarget contains it. Order is preserved, so a type a branch added
            // but the target does not list is silently dropped.
            List<ISplSwType> typeList = new List<ISplSwType>();
            foreach (var item in filteredTypeList)
            {
                if (m_DeviceDependencies.TypesOnTarget.Contains(OperandTypeUtilites.AsString(item.TypeClass, false, true).ToUpperInvariant()))
                {
                    typeList.Add(item);
                }
            }
            return typeList.ToArray();
        }

        /// <summary>
        /// GetTypesForMove
        /// </summary>
        /// <param name="gateException">the gate exception rule</param>
        /// <param name="pinDir">the pin direction</param>
        /// <returns>Filtert Type list</returns>
        public ISplSwType[] GetTypesForMove(GateCheckExceptionRule gateException, PinDirection pinDir)
        {
            // Candidates depend first on the gate exception rule. Only the NOT_VARIANT rule
            // distinguishes classic PLCs and adds reference types; every other rule uses fixed
            // per-scope lists.
            var filteredTypeList = new List<ISplSwType>();

            if (gateException == GateCheckExceptionRule.NOT_VARIANT)
            {
                // Classic PLCs start from the 300/400 list. Counter and Timer are added only for
                // output pins, so an input pin never offers them.
                if (IECPLObject.PLC.IsClassicPLC)
                {
                    filteredTypeList = new List<ISplSwType>(s_TypesForMoveS7300400);
                    if (pinDir == PinDirection.PinOut)
                    {
                        filteredTypeList.Add(GetSplType(0, TypeClass.CounterType, "Counter"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.TimerType, "Timer"));
                    }
                }
                else
                {
                    if(IECPLObject.PLC.PlcScope == PlcScope.S7_1200_BASIC)
                    {
                        // As in GetTypesForVariant, a 1200 basic target at version 4.1 or later
                        // adds WChar, and also the 64-bit types in coded fail-safe or
                        // library-writer mode; WString is not added for MOVE.
                        if (IdentInfo.CheckIsPLC1200Version41OrLater(IECPLObject))
                        {
                            filteredTypeList = new List<ISplSwType>(s_TypesForMoveS71200);
                            filteredTypeList.Add(GetSplType(0, TypeClass.WCharType, "WChar"));
                            if (this.IsCodedFailsafeBlockOrLibWriterMode)
                            {
                                filteredTypeList.Add(GetSplType(0, TypeClass.LIntType, "LInt"));
                                filteredTypeList.Add(GetSplType(0, TypeClass.ULIntType, "ULInt"));
                                filteredTypeList.Add(GetSplType(0, TypeClass.LWordType, "LWord"));
                            }
                        }
                        else
                        {
                            filteredTypeList = new List<ISplSwType>(s_TypesForMoveS71200);
                        }
                    }
                    else if (IECPLObject.PLC.PlcScope == PlcScope.S7_1200_G2)
                    {
                        // G2 adds the 64-bit types in fail-safe or library-writer mode without any
                        // version check.
                        filteredTypeList = new List<ISplSwType>(s_TypesForMoveS71200G2);
                        if (this.IsCodedFailsafeBlockOrLibWriterMode)
                        {
                            filteredTypeList.Add(GetSplType(0, TypeClass.LIntType, "LInt"));
                            filteredTypeList.Add(GetSplType(0, TypeClass.ULIntType, "ULInt"));
                            filteredTypeList.Add(GetSplType(0, TypeClass.LWordType, "LWord"));
                        }
                    }
                    else
                    {
                        // Other non-classic scopes use the 1500 list and, like classic PLCs, add
                        // Counter and Timer only for output pins.
                        filteredTypeList = new List<ISplSwType>(s_TypesForMoveS71500);
                        if (pinDir == PinDirection.PinOut)
                        {
                            filteredTypeList.Add(GetSplType(0, TypeClass.CounterType, "Counter"));
                            filteredTypeList.Add(GetSplType(0, TypeClass.TimerType, "Timer"));
                        }
                    }
                    // Reference types are added for every non-classic scope in coded fail-safe or
                    // library-writer mode, after the scope-specific additions.
                    if (this.IsCodedFailsafeBlockOrLibWriterMode)
                    {
                        filteredTypeList.Add(GetSplType(0, TypeClass.FbtRef, "FBTRef"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.VRef, "VRef"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.RefToOneType, "RefToOne"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.RefToTwoType, "RefToTwo"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.RefToThreeType, "RefToThree"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.RefToOneArrayType, "RefToOneArray"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.RefToTwoArrayType, "RefToTwoArray"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.RefToThreeArrayType, "RefToThreeArray"));
                    }
                }
            }
            else if (gateException == GateCheckExceptionRule.ALLOW_STRING_DATATYPES)
            {
                // String is always offered under this rule; WString is added only for RB, G2 or a
                // 1200 target at version 4.1 or later, and the pin direction is ignored.
                filteredTypeList.Add(GetSplType(0, TypeClass.String, "String"));
                if (IECPLObject.PLC.PlcScope == PlcScope.S7_1200_RB ||
                    IdentInfo.CheckIsPLC1200Version41OrLater(IECPLObject) ||
                    IECPLObject.PLC.PlcScope == PlcScope.S7_1200_G2)
                {
                    filteredTypeList.Add(GetSplType(0, TypeClass.WStringType, "WString"));
                }
            }
            else if (IECPLObject.PLC.PlcScope == PlcScope.S7_1200_RB)
            {
                filteredTypeList.Add(GetSplType(0, TypeClass.SIntType, "SInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.IntType, "Int"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DIntType, "DInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LIntType, "LInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.USIntType, "USInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.UIntType, "UInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.UDIntType, "UDInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.ULIntType, "ULInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.RealType, "Real"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LRealType, "LReal"));
                filteredTypeList.Add(GetSplType(0, TypeClass.ByteType, "Byte"));
                filteredTypeList.Add(GetSplType(0, TypeClass.WordType, "Word"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DWordType, "DWord"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LWordType, "LWord"));
                filteredTypeList.Add(GetSplType(0, TypeClass.S5TimeType, "S5Time"));
                filteredTypeList.Add(GetSplType(0, TypeClass.TimeType, "Time"));
                filteredTypeList.Add(GetSplType(0, TypeClass.TodType, "Time_Of_Day"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DateType, "Date"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LTimeType, "LTime"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LTodType, "LTime_Of_Day"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DTType, "LDT"));
                filteredTypeList.Add(GetSplType(0, TypeClass.WCharType, "WChar"));
                filteredTypeList.Add(GetSplType(0, TypeClass.Char, "Char"));
                filteredTypeList.Add(GetSplType(0, TypeClass.Bool, "Bool"));
            }
            else if (IECPLObject.PLC.PlcScope == PlcScope.S7_1200_G2)
            {
                filteredTypeList.Add(GetSplType(0, TypeClass.SIntType, "SInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.IntType, "Int"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DIntType, "DInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LIntType, "LInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.USIntType, "USInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.UIntType, "UInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.UDIntType, "UDInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.ULIntType, "ULInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.RealType, "Real"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LRealType, "LReal"));
                filteredTypeList.Add(GetSplType(0, TypeClass.ByteType, "Byte"));
                filteredTypeList.Add(GetSplType(0, TypeClass.WordType, "Word"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DWordType, "DWord"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LWordType, "LWord"));
                filteredTypeList.Add(GetSplType(0, TypeClass.TimeType, "Time"));
                filteredTypeList.Add(GetSplType(0, TypeClass.TodType, "Time_Of_Day"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DateType, "Date"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LTimeType, "LTime"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LTodType, "LTime_Of_Day"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DTType, "LDT"));
                filteredTypeList.Add(GetSplType(0, TypeClass.WCharType, "WChar"));
                filteredTypeList.Add(GetSplType(0, TypeClass.Char, "Char"));
                filteredTypeList.Add(GetSplType(0, TypeClass.Bool, "Bool"));
            }
            else
            {
                // The fallback list for all other scopes has no 64-bit types. A 1200 target at
                // version 4.1 or later gains WChar, and the 64-bit types only in coded fail-safe
                // or library-writer mode.
                filteredTypeList.Add(GetSplType(0, TypeClass.SIntType, "SInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.IntType, "Int"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DIntType, "DInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.USIntType, "USInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.UIntType, "UInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.UDIntType, "UDInt"));
                filteredTypeList.Add(GetSplType(0, TypeClass.RealType, "Real"));
                filteredTypeList.Add(GetSplType(0, TypeClass.LRealType, "LReal"));
                filteredTypeList.Add(GetSplType(0, TypeClass.ByteType, "Byte"));
                filteredTypeList.Add(GetSplType(0, TypeClass.WordType, "Word"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DWordType, "DWord"));
                filteredTypeList.Add(GetSplType(0, TypeClass.TimeType, "Time"));
                filteredTypeList.Add(GetSplType(0, TypeClass.Char, "Char"));
                filteredTypeList.Add(GetSplType(0, TypeClass.Bool, "Bool"));
                filteredTypeList.Add(GetSplType(0, TypeClass.DateType, "Date"));
                filteredTypeList.Add(GetSplType(0, TypeClass.TodType, "Time_Of_Day"));
                if (IdentInfo.CheckIsPLC1200Version41OrLater(IECPLObject))
                {
                    filteredTypeList.Add(GetSplType(0, TypeClass.WCharType, "WChar"));
                    if (this.IsCodedFailsafeBlockOrLibWriterMode)
                    {
                        filteredTypeList.Add(GetSplType(0, TypeClass.LIntType, "LInt"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.ULIntType, "ULInt"));
                        filteredTypeList.Add(GetSplType(0, TypeClass.LWordType, "LWord"));
                    }
                }
            }
            // Same target filter as in GetTypesForVariant: only candidates whose upper-case type
            // name appears in TypesOnTarget are returned, in their original order.
            List<ISplSwType> typeList = new List<ISplSwType>();
            foreach (var item in filteredTypeList)
            {
                if (m_DeviceDependencies.TypesOnTarget.Contains(OperandTypeUtilites.AsString(item.TypeClass, false, true).ToUpperInvariant()))
                {
                    typeList.Add(item);
                }
            }
            return typeList.ToArray();
        }
    }
}
