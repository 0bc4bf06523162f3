using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Infrastructure.DOL
{
	/// <summary>
	/// A Tia (internal) provider for ISplFiniteProgressService and ISplInfiniteProgressService.
	/// </summary>
	internal class TiaProgressServiceFactoryDlc : DlcBase, ISplProgressServiceFactory
	{
		/// <summary>
		/// Null until Attach has resolved it. Both Create methods then throw
		/// InvalidOperationException.
		/// </summary>
		private IProgressService m_ProgressService;

		//// Factory Properties: using delegates to create ISplFiniteProgressService and ISplInfiniteProgressService, where the inner wrapped IProgressService can be exchanged
		private ISplFiniteProgressService SplFiniteProgressService => new SplFiniteProgressService(m_ProgressService,
			(progress, steps) =>
			{
				// Each property read builds a new service around whatever m_ProgressService holds
				// at that moment.
				return new SplFiniteProgressConsumer(progress, steps);
			});
		private ISplInfiniteProgressService SplInfiniteProgressService => new SplInfiniteProgressService(m_ProgressService,
			progress =>
			{
				return new SplInfiniteProgressConsumer(progress);
			});

		//// ISplProgressFactory implementation
		/// <summary>
		/// Returns a new <see cref="ISplFiniteProgressService"/> instance.
		/// <remarks>Throws an exception if no ProgressService has been initialized.</remarks>
		/// </summary>
		public ISplFiniteProgressService CreateSplFiniteProgressService()
		{
			// Every call returns a new service instance; none is shared between callers.
			if (m_ProgressService == null)
			{
				throw new System.InvalidOperationException("ProgressService is not initialized.");
			}

			return SplFiniteProgressService;
		}

		/// <summary>
		/// Returns a new <see cref="ISplInfiniteProgressService"/> instance.
		/// <remarks>Throws an exception if no ProgressService has been initialized.</remarks>
		/// </summary>
		public ISplInfiniteProgressService CreateSplInfiniteProgressService()
		{
			if (m_ProgressService == null)
			{
				throw new System.InvalidOperationException("ProgressService is not initialized.");
			}

			return SplInfiniteProgressService;
		}

		protected override void Attach()
		{
			base.Attach();
			// Resolved on attach, not in the constructor, so the service belongs to the context
			// this DLC is attached to.
			m_ProgressService = this.WorkingContext.DlcResolver.Get<IProgressService>();
		}
	}
}
