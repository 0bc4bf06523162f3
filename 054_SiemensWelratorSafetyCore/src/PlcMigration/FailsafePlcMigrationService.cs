/*
 * Forwards the steps of one PLC migration to a concrete migration object. InitPlcMigration
 * resolves the factory registered in OnPostAttach and stores the migration that the factory builds
 * for the given CPUs. The before-copy, after-copy, finalization and close calls then forward to
 * that stored object, so InitPlcMigration must come first. The class also reports which fail-safe
 * languages overwrite existing target blocks when copied.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CopyAndPaste;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
	/// <summary>
	/// plc migration service Implementation
	/// </summary>
	public class FailsafePlcMigrationService : AbstractDlc, IFailsafePlcMigrationSupport, ICopySupport
	{
		/// <summary>
		/// Null until InitPlcMigration runs, and replaced by each later call to it; the forwarding
		/// methods dereference it without a check.
		/// </summary>
		private IConcretePlcMigration m_ConcretePlcMigration;
		FailsafePlcMigrationService(){}
		/// <summary>
		/// register services
		/// </summary>
		protected override void OnPostAttach()
		{
			// Registers FailsafePlcMigrationBlFactory as the implementation that InitPlcMigration
			// resolves for IFailsafePlcMigrationBlFactory.
			Register<IFailsafePlcMigrationBlFactory, FailsafePlcMigrationBlFactory>();

		}

		void IFailsafePlcMigrationSupport.InitPlcMigration(ICoreObject sourceCpuCore, ICoreObject targetCpuCore, IFailsafePlcMigrationServices migrationServices)
		{
			m_ConcretePlcMigration = Resolve<IFailsafePlcMigrationBlFactory>().CreateConcreteFailsafePlcMigration(sourceCpuCore, targetCpuCore, migrationServices);
		}

		void IFailsafePlcMigrationSupport.RunBeforeCopyBlocksMigration()
		{
			// The before-copy step maps to the concrete migration's own InitPlcMigration, not to
			// the service's InitPlcMigration above.
			m_ConcretePlcMigration.InitPlcMigration();
		}

		void IFailsafePlcMigrationSupport.RunAfterCopyBlocksMigration()
		{
			m_ConcretePlcMigration.RunAfterCopyBlocksMigration();
		}

		void IFailsafePlcMigrationSupport.RunFinalization()
		{
			m_ConcretePlcMigration.RunFinalization();
		}
		void IFailsafePlcMigrationSupport.Close()
		{
			m_ConcretePlcMigration.Close();
		}

		/// <summary>
		/// invoked by PLC language
		/// </summary>
		public IDictionary<ProgrammingLanguage, CopyBehaviour> GetBlockCopyBehaviours()
		{
			// A new dictionary is built on every call; only these four fail-safe languages get an
			// entry, each set to OverwriteTarget.
			Dictionary<ProgrammingLanguage, CopyBehaviour> copyBehaviours = new Dictionary<ProgrammingLanguage, CopyBehaviour>();
			copyBehaviours.Add(ProgrammingLanguage.F_GRAPH, CopyBehaviour.OverwriteTarget);
			copyBehaviours.Add(ProgrammingLanguage.F_FBD, CopyBehaviour.OverwriteTarget);
			copyBehaviours.Add(ProgrammingLanguage.F_LAD, CopyBehaviour.OverwriteTarget);
			copyBehaviours.Add(ProgrammingLanguage.F_STL, CopyBehaviour.OverwriteTarget);
			return copyBehaviours;
		}
	}
}
