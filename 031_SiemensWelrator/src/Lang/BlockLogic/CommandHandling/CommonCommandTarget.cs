/*
 * Routes command-framework calls to a per-command target chosen by command ID. A generator table
 * maps each known ID to a factory. On the first call for an ID, GetCommandTarget runs that factory
 * and caches the result in m_Instances, so later calls for the same ID reuse that object. Each
 * public ICommandTarget method checks its arguments, looks up the target, and then either
 * delegates to it or returns a neutral default for an unknown ID. GetService hands out an
 * access-control mapping provider whose callback goes through the same lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.Lang.Openness.DOL.Openness.Protection;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Openness.Protection;

namespace Siemens.Welrator.Lang.BlockLogic.CommandHandling
{
    /// <summary>
    /// Delegates command operations to KnowHowHandling, OpennessKhpCommandTarget or OpennessWriteProtectionCommandTarget
    /// </summary>
    internal class CommonCommandTarget : AbstractDlc, ICommandTarget, IServiceProvider
    {
        /// <summary>
        /// Maps seven command IDs to three target types. Each entry is a factory, not an instance,
        /// so no target is built until a command with that ID arrives. Caching is per ID, so the
        /// Protect and Unprotect IDs end up with two separate OpennessKhpCommandTarget objects.
        /// </summary>
        private static readonly IDictionary<string, Func<ICommandTarget>> s_DefaultGenerators = new Dictionary<string, Func<ICommandTarget>>
        {
            {
                "Application.ManageKnowHowProtection", () => new KnowHowHandling()
            },
            {
                "IECPL.Openess.Protection.Protect", () => new OpennessKhpCommandTarget()
            },
            {
                "IECPL.Openess.Protection.Unprotect", () => new OpennessKhpCommandTarget()
            },
            {
                "IECPL.Openness.WriteProtection.Change", () => new OpennessWriteProtectionCommandTarget()
            },
            {
                "IECPL.Openness.WriteProtection.Define", () => new OpennessWriteProtectionCommandTarget()
            },
            {
                "IECPL.Openness.WriteProtection.Protect", () => new OpennessWriteProtectionCommandTarget()
            },
            {
                "IECPL.Openness.WriteProtection.Unprotect", () => new OpennessWriteProtectionCommandTarget()
            }
        };

        /// <summary>
        /// Factories keyed by command ID. The dictionary passed in is stored by reference, so with
        /// the default constructor every instance reads the same static table.
        /// </summary>
        private readonly IDictionary<string, Func<ICommandTarget>> m_Generators;
        /// <summary>
        /// Targets already built, keyed by ID. GetCommandTarget fills it lazily and nothing removes
        /// entries, so each instance holds at most one target per ID.
        /// </summary>
        private readonly IDictionary<string, ICommandTarget> m_Instances;

        public CommonCommandTarget()
            : this(s_DefaultGenerators) { }

        /// <summary>
        /// Takes a custom table of factories. Lookups use that dictionary's own key comparer; the
        /// default table uses Dictionary's default, which is case-sensitive.
        /// </summary>
        public CommonCommandTarget(IDictionary<string, Func<ICommandTarget>> generators)
        {
            m_Generators = generators;
            m_Instances = new Dictionary<string, ICommandTarget>();
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget target = this.GetCommandTarget(command.CommandID);
            if (target == null)
            {
                // An ID with no generator is reported as OK without doing anything.
                return new CommandResult(CommandReturnCodes.OK);
            }

            return target.Execute(command);
        }

        public void GetDescription(
            ICommand command,
            out Automation.Basics.MultiLanguageString simpleDescription,
            out Automation.Basics.MultiLanguageString detailedDescription,
            out Automation.Basics.MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget target = this.GetCommandTarget(command.CommandID);
            if (target == null)
            {
                // The out parameters must be assigned before returning, so an unknown ID yields no
                // texts at all.
                simpleDescription = null;
                detailedDescription = null;
                tooltipText = null;
                return;
            }

            target.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget target = this.GetCommandTarget(command.CommandID);
            if (target == null)
            {
                // Commands this class cannot route get Ignore rather than any undo handling.
                return TargetUndoBehavior.Ignore;
            }

            return target.GetUndoBehavior(command);
        }

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget target = this.GetCommandTarget(command.CommandID);
            if (target == null)
            {
                // Only IDs present in the generator table can make this target responsible, and
                // even then the delegate decides.
                return false;
            }

            return target.IsResponsible(command);
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            ICommandTarget target = this.GetCommandTarget(command.CommandID);
            if (target == null)
            {
                // For an unknown ID, updateUI is left untouched and true is returned.
                return true;
            }

            return target.UpdateCommandUI(command, updateUI);
        }

        public object GetService(Type serviceType)
        {
            // The access-control mapping provider is the only service offered. It is given
            // GetAcpOperationInfo as a callback, so operation info is resolved per command through
            // the same ID lookup.
            if (serviceType == typeof(Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpMappingProvider))
            {
                return AcpMappingProviderFactory.Create(this.GetAcpOperationInfo);
            }
            return null;
        }

        /// <summary>
        /// Checks the cache first, then the generators. For example, the first Execute for
        /// "IECPL.Openness.WriteProtection.Define" runs its factory and stores the target; a second
        /// call returns that same object. If a factory returns null, that null is cached and every
        /// method then falls back to its default.
        /// </summary>
        private ICommandTarget GetCommandTarget(string commandID)
        {
            if (m_Instances.ContainsKey(commandID))
            {
                return m_Instances[commandID];
            }

            if (!m_Generators.ContainsKey(commandID))
            {
                return null;
            }

            ICommandTarget target = m_Generators[commandID]();
            m_Instances.Add(commandID, target);

            return target;
        }

        private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // An unknown ID, or a target that does not implement IAcpMappingProvider, yields an
            // empty sequence rather than null.
            IAcpMappingProvider acpMappingProvider = GetCommandTarget(command.CommandID) as IAcpMappingProvider;
            if (acpMappingProvider != null)
            {
                return acpMappingProvider.GetAcpOperationInfo(command);
            }
            return Enumerable.Empty<AcpOperationInfo>();
        }
    }
}
