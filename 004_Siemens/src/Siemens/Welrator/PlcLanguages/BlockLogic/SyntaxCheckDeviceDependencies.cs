/*
 * Caches device-dependent settings read from a PLC object for syntax checking: language level,
 * support for non-persistent references and bool constants on inputs, counter and timer limits,
 * LReal support, JL/MUX operand limits, and the list of data type names available on the target.
 * The constructor reads all of them at once through InitializeMe and remembers the change count of
 * an IDependencyChange monitor. Every property getter first calls UpdateIfRequired, which reruns
 * the stored initializer when that count has moved. CreateInstance obtains the monitor for the
 * PLC's controller target from the working context. It falls back to a null monitor whose count
 * stays zero, so that no refresh is ever triggered.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Platform.DOLInternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Autoconvert;

    internal class SyntaxCheckDeviceDependencies
    {
        /// <summary>
        /// These are only the field defaults. InitializeMe, which runs from the constructor,
        /// overwrites both values with the device's MaxC and MaxT.
        /// </summary>
        public const int DefaultSimaticCounterMaxValue = 65535;
        public const int DefaultTimerMaxValue = 65535;

        private readonly IDependencyChange m_ChangeDetector;
        /// <summary>
        /// Holds the monitor's change count at the last initialization. UpdateIfRequired compares
        /// it with the live count to decide whether to reload.
        /// </summary>
        private long m_ChangeCountDataInit;
        /// <summary>
        /// A closure over the constructor arguments, so that a later reload can rerun InitializeMe
        /// with the same PLC object and fail-safe callback. It keeps both arguments referenced for
        /// as long as this object lives.
        /// </summary>
        private readonly Action m_Initialize;

        private bool m_IsLanguageLevel6;
        private bool m_IsNonPersistentReferenceSupported;
        private bool m_ConstantOnInputAllowed;
        private bool m_IsCodedFailsafeBlockOrLibWriterMode;
        private List<string> m_TypesOnTarget;
        /// <summary>
        /// Set by InitializeMe only when block-interface context validation is enabled. It is reset
        /// to null at the start of each initialization.
        /// </summary>
        private bool? m_IsFBlock;

        private int m_SimaticCounterMaxValue = DefaultSimaticCounterMaxValue;
        private int m_TimerMaxValue = DefaultTimerMaxValue;
        private bool m_FullLRealSupport;
        /// <summary>
        /// The value 32 matches the fallback that InitializeMe uses when the compile attributes are
        /// not IMDDPlusServiceCompile.
        /// </summary>
        private int m_MaxOperandForJL = 32;
        private int m_MaxOperandForMUX = 32;

        /// <summary>
        /// Optional; it may be null, so every call goes through ?.Invoke.
        /// </summary>
        private readonly Action<string> TraceLog;

        /// <summary>
        /// Validates both required arguments and looks up the change monitor for the object's
        /// controller target. If there is no PLC or controller target, or the resolver offers no
        /// IDependencyChangeDetectionInfrastructure, changeMonitor stays null and
        /// DependencyChangeNull.Instance is passed instead.
        /// </summary>
        public static SyntaxCheckDeviceDependencies CreateInstance(IIECPLObject iecplObject, Func<bool> isParentFailSafe, Action<string> traceLog = null)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject), "The parameter must not be NULL!");
            }

            if (isParentFailSafe == null)
            {
                throw new ArgumentNullException(nameof(isParentFailSafe), "The parameter must not be NULL!");
            }

            var targetSelf = iecplObject.PLC?.ControllerTarget;
            IDependencyChangeDetectionInfrastructure ddp = null;
            IDependencyChange changeMonitor = null;
            if (targetSelf != null && iecplObject.GetWorkingContext().DlcResolver.TryGet(out ddp))
            {
                changeMonitor = ddp.GetChangeMonitor(targetSelf.Id);
            }

            return new SyntaxCheckDeviceDependencies(iecplObject, isParentFailSafe, changeMonitor ?? DependencyChangeNull.Instance, traceLog);
        }

        /// <summary>
        /// The constructor requires a non-null object, callback and change detector, while traceLog
        /// may be null. It loads all settings immediately, so the first property read already has
        /// data.
        /// </summary>
        public SyntaxCheckDeviceDependencies(IIECPLObject iecplObject, Func<bool> isParentFailSafe, IDependencyChange changeDetector, Action<string> traceLog)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject), "The parameter must not be NULL!");
            }

            if (isParentFailSafe == null)
            {
                throw new ArgumentNullException(nameof(isParentFailSafe), "The parameter must not be NULL!");
            }

            if (changeDetector == null)
            {
                throw new ArgumentNullException(nameof(changeDetector), "The parameter must not be NULL!");
            }

            this.TraceLog = traceLog;

            this.m_ChangeDetector = changeDetector;
            // The count is captured before initializing. Any change reported after this point
            // makes the counts differ, and the next property access reloads.
            this.m_ChangeCountDataInit = this.m_ChangeDetector.ChangeCount;

            this.m_Initialize = () => this.InitializeMe(iecplObject, isParentFailSafe);
            this.m_Initialize();
        }

        /// <summary>
        /// Each getter in this group calls UpdateIfRequired first, so the value returned reflects
        /// the device data current at the time of the read rather than at construction.
        /// </summary>
        internal bool IsLanguageLevel6
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_IsLanguageLevel6;
            }
        }

        internal bool IsNonPersistentReferenceSupported
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_IsNonPersistentReferenceSupported;
            }
        }

        internal bool ConstantOnInputAllowed
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_ConstantOnInputAllowed;
            }
        }

        public bool FullLRealSupport
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_FullLRealSupport;
            }
        }

        public bool IsCodedFailsafeBlockOrLibWriterMode
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_IsCodedFailsafeBlockOrLibWriterMode;
            }
        }

        internal int SimaticCounterMaxValue
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_SimaticCounterMaxValue;
            }
        }

        internal int TimerMaxValue
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_TimerMaxValue;
            }
        }

        public int MaxOperandForJL
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_MaxOperandForJL;
            }
        }

        public int MaxOperandForMUX
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_MaxOperandForMUX;
            }
        }

        /// <summary>
        /// Returns the cached list itself, not a copy. A reload assigns a new list, so a reference
        /// obtained earlier keeps the old contents.
        /// </summary>
        public List<string> TypesOnTarget
        {
            get
            {
                this.UpdateIfRequired();
                return this.m_TypesOnTarget;
            }
        }

        /// <summary>
        /// Reloads every cached setting from the PLC object and its MDD service. It runs once from
        /// the constructor and again from UpdateIfRequired after each detected change.
        /// </summary>
        private void InitializeMe(IIECPLObject iecplObject, Func<bool> isParentFailSafe)
        {
            this.TraceLog?.Invoke($"Initializing syntax-check device dependencies. ChangeCounter: {this.m_ChangeCountDataInit}");
            // Clears the type list and fail-safe state first, so that no value from a previous
            // load survives.
            this.m_TypesOnTarget = null;
            this.m_IsFBlock = null;

            this.m_IsLanguageLevel6 = IdentInfo.CheckLanguageLevel(iecplObject, PlcLanguageLevel.Level6);

            var iInternalFeatureSet = iecplObject.PLC.GetFeatureSet<IInternalFeatureSet>();
            this.m_IsNonPersistentReferenceSupported = iInternalFeatureSet.IsNonPersistentReferenceSupported();
            this.m_ConstantOnInputAllowed = GetIsBoolConstantOnInputAllowedOnPlc(iecplObject);

            var mddService = iecplObject.PLC.MDD;
            this.m_SimaticCounterMaxValue = mddService.EditAttributes.MaxC;
            this.m_TimerMaxValue = mddService.EditAttributes.MaxT;

            // Extended compile attributes supply the LReal and operand limits. An MDD3k scope
            // forces full LReal support regardless of the attribute.
            if (mddService.CompileAttributes is IMDDPlusServiceCompile compileAttributes)
            {
                this.m_FullLRealSupport = iecplObject.PLC.PlcScope == PlcScope.MDD3k || compileAttributes.FullLRealSupport;
                this.m_MaxOperandForJL = compileAttributes.MaxOperandForJL;
                this.m_MaxOperandForMUX = compileAttributes.MaxOperandForMUX;
            }
            else
            {
                this.m_FullLRealSupport = false;
                this.m_MaxOperandForJL = 32;
                this.m_MaxOperandForMUX = 32;
            }

            // When the global switch disables context validation, the object is treated as coded
            // fail-safe / lib-writer mode, and m_IsFBlock stays null. Otherwise the mode follows
            // whether the block kind is FailSafeBlock.
            if (GlobalContext.DisableBlockInterfaceContextValidation)
            {
                this.m_IsCodedFailsafeBlockOrLibWriterMode = true;
            }
            else
            {
                this.m_IsFBlock = iecplObject.Kind == BlockKind.FailSafeBlock;
                this.m_IsCodedFailsafeBlockOrLibWriterMode = this.m_IsFBlock.Value;
            }

            // The mode chooses the type list. In the mode, the list holds all types plus
            // system-reachable ones, with F48INT added if the parent is fail-safe. Outside it, the
            // list holds AllDataTypes with F48INT removed; Remove does nothing when the name is
            // absent.
            if (this.m_IsCodedFailsafeBlockOrLibWriterMode)
            {
                this.m_TypesOnTarget = new List<string>(mddService.EditAttributes.AllAndSysReachableDataTypes);

                // The callback is invoked on every initialization, so the parent's fail-safe state
                // is re-read after each change.
                if (isParentFailSafe() && !this.m_TypesOnTarget.Contains("F48INT"))
                {
                    this.m_TypesOnTarget.Add("F48INT");
                }
            }
            else
            {
                this.m_TypesOnTarget = new List<string>(mddService.EditAttributes.AllDataTypes);
                this.m_TypesOnTarget.Remove("F48INT");
            }
        }

        /// <summary>
        /// Reloads when the live count differs from the stored one, storing the new count first.
        /// For example, with a stored count of 100, a PLC exchange raises the count to 101; the
        /// next getter sees 101 != 100, logs the change, stores 101 and reinitializes.
        /// </summary>
        private void UpdateIfRequired()
        {
            if (this.m_ChangeDetector.ChangeCount != this.m_ChangeCountDataInit)
            {
                this.TraceLog?.Invoke($"Identified a possible change in device-data! ChangeCounter old-new: {this.m_ChangeCountDataInit}-{this.m_ChangeDetector.ChangeCount}");

                this.m_ChangeCountDataInit = this.m_ChangeDetector.ChangeCount;
                this.m_Initialize();
            }
        }

        /// <summary>
        /// Decides whether bool constants are allowed on inputs. A null object or a classic PLC
        /// gives false, an MDD3 scope requires CheckVersion(4, 0) to be non-negative, and an MDD4
        /// scope is always true. Any other scope requires CheckVersion(1, 8) to be non-negative.
        /// </summary>
        private static bool GetIsBoolConstantOnInputAllowedOnPlc(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                return false;
            }

            VelvoTroVersionInfo versionInfo = iecplObject.PLC.VersionInfo;

            if (versionInfo.IsClassicPLC)
            {
                return false;
            }
            else if (versionInfo.PlcScope == PlcScope.MDD3)
            {
                return versionInfo.CheckVersion(4, 0) >= 0;
            }
            else if (versionInfo.PlcScope == PlcScope.MDD4)
            {
                return true;
            }

            return versionInfo.CheckVersion(1, 8) >= 0;
        }

        /// <summary>
        /// A singleton monitor whose count is always 0. Because the constructor stores that 0, the
        /// counts never differ, and the settings are never reloaded.
        /// </summary>
        private class DependencyChangeNull : IDependencyChange
        {
            private DependencyChangeNull()
            {
            }

            public static readonly IDependencyChange Instance = new DependencyChangeNull();
            long IDependencyChange.ChangeCount => 0;
        }
    }
}
