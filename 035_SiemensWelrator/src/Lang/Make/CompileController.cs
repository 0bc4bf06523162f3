using System;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model.Make;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Make
{
	/// <summary>
	/// Compile controller is used to control the compilation.
	/// </summary>
	/// <remarks>
	/// Note: This is only a workaround until we get such a service from the framework.
	/// </remarks>
	[PublicUse]
	public abstract class CompileController
	{
		/// <summary>
		/// Phase advances monotonically from the starting phase until CompileDone; derived classes
		/// decide which objects qualify.
		/// </summary>
		private readonly ICoreObject m_ControllerTarget;
		private IecplCompilePhase m_CurrentPhase;
		private const string s_CompileCommonDataKey = "STEP7CompileFilter";

		/// <summary>
		/// Checks whether a CoreObject can be compiled by this controller.
		/// </summary>
		/// <param name="subject">The CoreObject to check.</param>
		/// <returns><c>true</c>, if the object can be copiled.</returns>
		public abstract bool CanCompileObject(ICoreObject subject);

		/// <summary>
		/// Gets the Target, the CompilrController is working for.
		/// </summary>
		public ICoreObject ControllerTarget
		{
			get
			{
				return m_ControllerTarget;
			}
		}
		/// <summary>
		/// Gets a value that indicates whether the current phase is the first phase.
		/// </summary>
		public bool FirstPhase
		{
			get
			{
				// Single-phase compiles are both first and final phase; the non-short-circuit |
				// just ORs the two booleans.
				return m_CurrentPhase == IecplCompilePhase.First | SinglePhaseCompile;
			}
		}
		/// <summary>
		/// Gets a value that indicates whether the current phase is the last phase.
		/// </summary>
		public bool FinalPhase
		{
			get
			{
				return m_CurrentPhase == IecplCompilePhase.Final | SinglePhaseCompile;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the compilation is to be finalized; i.E this is the final phase and no errors have occured.
		/// </summary>
		public bool FinalizeCompilation
		{
			get
			{
				// Once CompileDone is reached StopProcessing is true, so finalization no longer
				// runs.
				return (FinalPhase && StopProcessing == false);

			}
		}

		/// <summary>
		/// Gets a value indicating whether prechecks are to be executed; i.E this is the precheck phase and no errors have occured.
		/// </summary>
		public bool RunPreChecks
		{
			get
			{
				return (FirstPhase && StopProcessing == false);
			}
		}

		/// <summary>
		/// Gets a value indicating whether postchecks are to be executed; i.E this is the postcheck phase and no errors have occured.
		/// </summary>
		public bool RunPostChecks
		{
			get
			{
				// Post-checks run exactly when finalization does.
				return FinalizeCompilation;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the current compile phase is SingleCompile .
		/// </summary>
		public bool SinglePhaseCompile
		{
			get
			{
				return m_CurrentPhase == IecplCompilePhase.Single;
			}
		}

		/// <summary>
		/// Container object which is used only for compilation to store the compile history info. 
		/// </summary>
		public object CompileHistoryContainer { get; set; }

		/// <summary>
		/// Gets the current phase of the compilation.
		/// </summary>
		public IecplCompilePhase CompilePhase
		{
			get
			{
				return m_CurrentPhase;
			}
		}

		/// <summary>
		/// Compile controller is used to control the compilation behavior.
		/// </summary>
		/// <remarks>
		/// Note: This is only a workaround until we get such a service from the framework.
		/// </remarks>
		/// <param name="controllerTarget">Used target.</param>
		/// <param name="phase">Compile phase.</param>
		protected CompileController(ICoreObject controllerTarget, IecplCompilePhase phase = IecplCompilePhase.First)
		{
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}

			// Relies on the enum ordering First through CompileDone; a value outside that range
			// would break the phase arithmetic.
			if (phase < IecplCompilePhase.First || phase > IecplCompilePhase.CompileDone)
			{
				throw new ArgumentOutOfRangeException("phase");
			}

			this.m_ControllerTarget = controllerTarget;
			m_CurrentPhase = phase;
		}

		/// <summary>
		/// Always true as compilation cannot control checks, but system error handling.
		/// </summary>
		public virtual bool HasCompileFilter {get{ return true; }}

		/// <summary>
		/// Gets a value indicating whether further processing should not be done.
		/// This is also true, when the compiling is done.
		/// </summary>
		public bool StopProcessing
		{
			get
			{
				// Any phase at or beyond CompileDone counts as stopped.
				return m_CurrentPhase >= IecplCompilePhase.CompileDone;
			}
		}

		/// <summary>
		/// Signals that the processing of the current compile phase is done.
		/// Calling this method increments the current compile phase.
		/// </summary>
		public void PhaseFinished()
		{
			// Phases before Final step to the next enum value; Final, Single or later go straight
			// to CompileDone, so a single-phase compile ends after one call.
			if (m_CurrentPhase < IecplCompilePhase.Final)
			{
				m_CurrentPhase = m_CurrentPhase + 1;
			}
			else
			{
				m_CurrentPhase = IecplCompilePhase.CompileDone;
			}
		}

		/// <summary>
		/// Returns a string that represents the current compilation.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("Compiling ");
			// ToString tolerates a null target, though the constructor never allows one.
			if (ControllerTarget != null)
				sb.Append(ControllerTarget.GetName());

			if (m_CurrentPhase == IecplCompilePhase.Single)
			{
				sb.Append(" - single phase compile");
			}
			else
			{
				sb.Append(" - phase: ");
				sb.Append(m_CurrentPhase);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Stores the current instance of a compile controller in a ComileCommonData instance.
		/// </summary>
		/// <param name="compileCommonData">The target ComileCommonData instance.</param>
		public void Store(ICompileCommonData compileCommonData)
		{
			if (compileCommonData == null)
			{
				throw new ArgumentNullException("compileCommonData");
			}

			// Carries the compile history over from a previous controller for the same target, so
			// a new phase controller keeps it; then it replaces that controller under the shared
			// key.
			CompileController controller = TryGetInstance(compileCommonData);
			if (controller != null && controller.ControllerTarget == this.ControllerTarget)
			{
				this.CompileHistoryContainer = controller.CompileHistoryContainer;
			}

			compileCommonData.Arguments[s_CompileCommonDataKey] = this;
		}

		/// <summary>
		/// Returns the CompileController for a ComileCommonData instance.
		/// </summary>
		/// <param name="compileCommonData">The ComileCommonData instance to get the controller for.</param>
		/// <returns>Returns a CompileController if the compileCommonData has been marked with one, otherwise <c>null</c></returns>
		/// <exception cref="ArgumentNullException">
		/// The exception was thrown when the argument <paramref name= "compileCommonData" /> was null (Nothing in VB.NET)
		/// </exception>
		public static CompileController TryGetInstance(ICompileCommonData compileCommonData)
		{
			if (compileCommonData == null)
			{
				throw new ArgumentNullException("compileCommonData");
			}

			// Returns null when no controller is stored or the entry has another type.
			return compileCommonData.Arguments[s_CompileCommonDataKey] as CompileController;
		}
	}
}
