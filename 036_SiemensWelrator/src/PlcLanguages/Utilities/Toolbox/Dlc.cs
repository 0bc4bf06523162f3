using System;
using System.Diagnostics;

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// Base class for plugin classes. Used to load external applications and components.
	/// </summary>
	public abstract class DlcBase : IDlc
	{
		public IWorkingContext WorkingContext { [DebuggerStepThrough] get; private set; }

		/// <summary>
		/// Provides the units DlcManager.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown if the dlc is not attached.</exception>
		protected IDlcManager DlcManager
		{
			[DebuggerStepThrough]
			get
			{
				EnsureIsAttached();
				return WorkingContext.DlcManager;
			}
		}

		protected bool IsAttached
		{
			[DebuggerStepThrough]
			get { return WorkingContext != null; }
		}

		IWorkingContext IDlc.WorkingContext => WorkingContext;

		/// <summary>
		/// Called after the Dlc instance was loaded by the underlying framework.
		/// </summary>
		bool IDlc.Attach(IWorkingContext workingContext)
		{
			// Returning false for a null context leaves the instance unattached; IsAttached
			// depends only on WorkingContext being non-null.
			if ( workingContext == null )
				return false;

			this.WorkingContext = workingContext;

			return true;
		}

		void IDlc.PostAttach()
		{
			// Derived initialization happens in PostAttach, not in IDlc.Attach, so WorkingContext
			// is already set when the override runs.
			Attach();
		}

		IDlc IDlc.Clone(IWorkingContext workingContext)
		{
			return Clone(workingContext);
		}

		void IDlc.PreDetach()
		{
			PreDetach();
		}

		/// <summary>
		/// Deinitializes the plugin.
		/// </summary>
		void IDlc.Detach()
		{
			// The derived Detach runs while WorkingContext is still set, so overrides can still
			// use DlcManager; the context is cleared only afterwards.
			Detach();

			this.WorkingContext = null;
		}

		PreDetachResults IDlc.CanUnload
		{
			get { return CanDetach; }
		}

		string IDlc.ClassName
		{
			get { return GetClassName(); }
		}

		/// <summary>
		/// Called when the Dlc instance should be initialized.
		/// Provided as a convenient alternative to <see cref="IDlc.Attach(IWorkingContext)"/>
		/// </summary>
		protected virtual void Attach()
		{
		}

		/// <summary>
		/// Called when the Dlc instance should be deinitialized.
		/// Provided as a convenient alternative to <see cref="IDlc.Detach"/>
		/// </summary>
		protected virtual void Detach()
		{
		}

		/// <summary>
		/// Informs the framework whether the Dlc instance is ready to be unloaded.
		/// </summary>
		/// <returns>A value specifying whether the Dlc instance is ready to be unloaded.</returns>
		protected virtual PreDetachResults CanDetach
		{
			// By default this returns the zero value of PreDetachResults.
			get { return default(PreDetachResults); }
		}

		/// <summary>
		/// Called when a Dlc instance is about to be unloaded.
		/// </summary>
		protected virtual void PreDetach()
		{
		}

		/// <summary>
		/// Called when a Dlc instance is about to be cloned.
		/// </summary>
		/// <param name="workingContext">The working context to attach the newly created instance to. </param>
		/// <returns>A clone of the source DLC.</returns>
		protected virtual IDlc Clone(IWorkingContext workingContext)
		{
			// Don't make this method abstract so derived classes don't have to implement it.
			return null;
		}

		/// <summary>
		/// Loads a dlc by a dlc ID.
		/// </summary>
		/// <typeparam name="TDlc">Type of the <see cref="IDlc"/> or interface to load.</typeparam>
		/// <param name="dlcId">Id of the dlc to load.</param>
		/// <returns>Loaded dlc.</returns>
		/// <exception cref="SafeException">Dlc doesn't exists or doesn't have the correct type.</exception>
		protected TDlc LoadByDlcId<TDlc>(DlcId<TDlc> dlcId)
		{
			return DlcIdExtensions.LoadByDlcId(DlcManager, dlcId);
		}

		/// <summary>
		/// Loads a dlc by a dlc ID.
		/// </summary>
		/// <typeparam name="TDlc">Type of the <see cref="IDlc"/> or interface to load.</typeparam>
		/// <param name="dlcId">Id of the dlc to load.</param>
		/// <param name="throwOnError">Sets type (Never, Regular, Always) and informs if an error occurred while loading.</param>
		/// <returns>Loaded dlc.</returns>
		/// <exception cref="SafeException">If errors occurred while loading and <paramref name="throwOnError"/> was set appropriately or the dlc exists but doesn't have the correct type.</exception>
		protected TDlc LoadByDlcId<TDlc>(DlcId<TDlc> dlcId, ThrowOnError throwOnError)
		{
			return DlcIdExtensions.LoadByDlcId(DlcManager, dlcId, throwOnError);
		}

		/// <typeparam name="TDlc">Type of the <see cref="IDlc"/> interface or class of the Dlc to be loaded and returned.</typeparam>
		/// <param name="dlcId">Dlc id of the Dlc to be loaded and returned.</param>
		protected TDlc LoadDlc<TDlc>(string dlcId)
			where TDlc : class
		{
			// A failed cast throws InvalidCastException, not the SafeException that LoadByDlcId
			// reports.
			return (TDlc)DlcManager.Load(dlcId, true);
		}

		/// <summary>
		/// Returns the Service in IWorkingContext with the given type.
		/// </summary>
		/// <typeparam name="TService">Type of the service: Core, Library or Docbase services</typeparam>
		protected TService GetCommonService<TService>()
			where TService : class
		{
			// No attached check is made here, so before Attach or after Detach a null context is
			// passed on.
			return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<TService>( this.WorkingContext );
		}

		protected void EnsureIsAttached()
		{
			const string notAttachedExceptionDescription = "The Dlc {0} is not attached.";
			if (!IsAttached)
				throw new InvalidOperationException(string.Format(notAttachedExceptionDescription, GetClassName()));
		}

		private string GetClassName()
		{
			return GetType().FullName;
		}
	}

	/// <summary>
	/// Base class for Dlc implementations that create a new instance to use as the Dlc implementation.
	/// </summary>
	/// <typeparam name="T">The type of the instance to use as the Dlc implementation.</typeparam>
	/// <remarks>
	/// The instance is created in <see cref="IDlc.PostAttach"/> and disposed it if it implements <see cref="IDisposable"/> in <see cref="IDlc.Detach"/>.
	/// Use the <see cref="CreateImplementation"/> method to implement instance creation.
	/// You can access the instance via the <see cref="Implementation"/> property.
	/// </remarks>
	public abstract class ProxyDlcBase<T> : DlcBase
	{
		private T m_Implementation;

		/// <summary>
		/// Creates a new instance to used as the Dlc implementation.
		/// </summary>
		/// <returns>The new instance.</returns>
		protected abstract T CreateImplementation();

		/// <summary>
		/// Gets the Dlc implementation instance.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown if the dlc is not attached.</exception>
		protected T Implementation
		{
			get
			{
				EnsureIsAttached();

				return m_Implementation;
			}
		}

		/// <summary>
		/// Creates the Dlc implementation instance.
		/// </summary>
		protected sealed override void Attach()
		{
			base.Attach();

			// The implementation is created only after the base has run, once the working context
			// is set.
			m_Implementation = CreateImplementation();
		}

		/// <summary>
		/// Disposes the Dlc implementation instance if it implements <see cref="IDisposable"/>.
		/// </summary>
		protected sealed override void Detach()
		{
			// Implementation calls EnsureIsAttached, so this works only because WorkingContext is
			// cleared after Detach returns.
			var disposableImplementation = Implementation as IDisposable;

			if (disposableImplementation != null)
				disposableImplementation.Dispose();

			// The reference is dropped so that a later access before re-attaching cannot reach a
			// disposed instance.
			m_Implementation = default(T);

			base.Detach();
		}
	}
}
