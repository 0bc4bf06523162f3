/*
 * Decides whether a failsafe CPU needs compile commands queued before a download, and adds them
 * when it does. AddCompileCommandsToList casts the CPU to IFCpu and then applies three tests: the
 * no-compile developer setting must be off, the program must not already count as consistent, and
 * the subclass hook must agree. When all three pass, each name in CompileCommands becomes one
 * NeedCompile entry for the CPU's core object. The classic subclass counts the program as
 * consistent only when the consistency service agrees and every F-block is unchanged. Its hook
 * allows compilation after a login that grants ReadWrite or Default access, or when a developer
 * setting permits it.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.ConsistencyCheckService.Internal;
    using Siemens.Welrator.Safety.Interface.Security.Internal;
    using Siemens.Welrator.Safety.Interface.Utilities;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base Class for adding compile commands appropriately
    /// </summary>
    internal abstract class FCompileCommandsAdderBase : IFCompileCommandsAdder
    {
        /// <summary>
        /// Names of the compile commands. One NeedCompile entry is added per name, in list order.
        /// </summary>
        protected abstract IList<string> CompileCommands { get; }

        /// <summary>
        /// Subclass hook. It is evaluated last, so it runs only when neither the developer setting
        /// nor the consistency check has already blocked compilation.
        /// </summary>
        protected abstract bool OnMustCompileCommandsBeAdded(IFCpu fCpu);

        /// <summary>
        /// Returning true suppresses all compile commands for this CPU.
        /// </summary>
        protected abstract bool IsConsistentBeforeCompile(IFCpu cpu);

        /// <summary>
        /// While this developer setting is active, no commands are added, whatever the consistency
        /// state is.
        /// </summary>
        protected bool IsCompileDisabledByDevSetting
        {
            get
            {
                return this.DevSettings.IsDeveloperSettingActive(DevelopmentSettings.NoCompileOnDownload);
            }
        }

        protected Siemens.Welrator.Safety.Interface.IFailsafeDevSetting DevSettings { get; private set; }

        protected IConsistencyCheckService ConsistencyService { get; private set; }

        protected FCompileCommandsAdderBase(Siemens.Welrator.Safety.Interface.IFailsafeDevSetting devSettings, IConsistencyCheckService consistencyCheck)
        {
            this.DevSettings = devSettings;
            this.ConsistencyService = consistencyCheck;
        }

        /// <summary>
        /// Delegates to the consistency service's before-download check. Subclasses combine it with
        /// further conditions in IsConsistentBeforeCompile.
        /// </summary>
        protected Boolean IsFProgramConsistent(IFCpu fCpu)
        {
            return this.ConsistencyService.IsConsistentBeforeDownload(fCpu);
        }

        /// <summary>
        /// Adds the commands to the given list. The commands are executed when
        /// the IDownloadable is compiled.
        /// </summary>
        /// <param name="objectsToCompileList">The list to which the compile commands are added.</param>
        /// <param name="cpu">Cpu object for FCPU (Classic) or FB Group object for VSAFE!!!</param>
        /// <returns>true if commands have been added otherwise false.</returns>
        public bool AddCompileCommandsToList(IList<NeedCompile> objectsToCompileList, IUnspecificCpu cpu)
        {
            // A cpu that does not implement IFCpu, including null, gives false and leaves the list
            // untouched.
            var fCpu = cpu as IFCpu;

            if (fCpu != null && this.MustCompileCommandsBeAdded(fCpu))
            {
                foreach (var command in this.CompileCommands)
                {
                    // Each entry pairs the CPU's underlying core object with one command name, so
                    // the classic subclass appends two entries in order.
                    objectsToCompileList.Add(new NeedCompile(fCpu.ExtractEncapsulatedCoreObject(), command));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The operators short-circuit left to right, so OnMustCompileCommandsBeAdded, which in the
        /// classic subclass performs a login, runs only when the setting is off and the program is
        /// not consistent.
        /// </summary>
        private bool MustCompileCommandsBeAdded(IFCpu fCpu)
        {
            return !this.IsCompileDisabledByDevSetting &&
                   !this.IsConsistentBeforeCompile(fCpu) &&
                   this.OnMustCompileCommandsBeAdded(fCpu);
        }
    }

    internal class FCompileCommandsAdderClassic : FCompileCommandsAdderBase
    {
        private readonly Siemens.Welrator.Safety.Interface.IFailsafeAccessControl m_FAccessControl;

        /// <summary>
        /// Logs in with the working context of the CPU's core object. Only ReadWrite or Default
        /// count as granted; any other access right denies.
        /// </summary>
        private Boolean IsLoginFailsafeAccessGranted(IFCpu fCpu)
        {
            var workingContext = CommonUtilities.GetWorkingContext(fCpu.ExtractEncapsulatedCoreObject());
            var accessRight = m_FAccessControl.Login(fCpu, workingContext);
            return accessRight == Automation.CommonServices.AccessControl.AccessRight.ReadWrite ||
                   accessRight == Automation.CommonServices.AccessControl.AccessRight.Default;
        }

        /// <summary>
        /// Developer setting that allows compilation even when the login does not grant access.
        /// </summary>
        protected Boolean IsCompileLegitimatedByDevSetting
        {
            get
            {
                return this.DevSettings.IsDeveloperSettingActive(DevelopmentSettings.CompileIfProtected);
            }
        }

        public FCompileCommandsAdderClassic(Siemens.Welrator.Safety.Interface.IFailsafeDevSetting devSettings, IConsistencyCheckService consistencyCheck, Siemens.Welrator.Safety.Interface.IFailsafeAccessControl fAccessControl)
            : base(devSettings, consistencyCheck)
        {
            m_FAccessControl = fAccessControl;
        }

        protected override bool IsConsistentBeforeCompile(IFCpu fCpu)
        {
            // Both conditions must hold. Because of &&, the F-block scan is skipped when the
            // consistency service already reports the program as inconsistent.
            return this.IsFProgramConsistent(fCpu) && this.AllFBlocksUp2Date(fCpu);
        }

        private Boolean AllFBlocksUp2Date(IFCpu fCpu)
        {
            // All returns true for a program without F-blocks, so such a program counts as up to
            // date.
            return fCpu.FailsafeProgram.GetAllFBlocks().All(t => t.CompileState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.Unchanged);
        }

        protected override IList<string> CompileCommands
        {
            get
            {
                // A new list is built on each access, so a caller that changes the returned list
                // does not change later results.
                return new List<string>
                        {
                                "FENGINEPRE",
                                "FENGINEPOST"
                        };
            }
        }

        protected override Boolean OnMustCompileCommandsBeAdded(IFCpu fCpu)
        {
            // The login is attempted first. Because of ||, the developer setting is read only when
            // the login does not grant access.
            return this.IsLoginFailsafeAccessGranted(fCpu) ||
                   this.IsCompileLegitimatedByDevSetting;
        }
    }
}
