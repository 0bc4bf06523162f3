/*
 * Builds a resolver of system-library elements for a given software target. Each call pairs the
 * working context captured at construction with that target in a new services object. Disposal
 * only records that it happened.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.Service
{
	internal class SystemLibraryElementsResolverFactory : ISystemLibraryElementsResolverFactory, IDisposable
	{
		private readonly IWorkingContext m_WorkingContext;

		private bool m_Disposed;

		public SystemLibraryElementsResolverFactory(IWorkingContext workingContext)
		{
			m_WorkingContext = (workingContext ?? throw new ArgumentNullException("workingContext"));
		}

		/// <summary>
		/// A fresh services object and resolver are created on every call, so resolvers for
		/// different targets share only the working context.
		/// </summary>
		ISystemLibraryElementsResolver ISystemLibraryElementsResolverFactory.CreateSystemLibraryElementsResolver(ISwTarget target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			SystemLibraryElementsResolverServices serviceContext = new SystemLibraryElementsResolverServices(m_WorkingContext, target);
			return new SystemLibraryElementsResolver(serviceContext);
		}

		void IDisposable.Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag turns repeated Dispose calls into no-ops.
			if (!m_Disposed)
			{
				m_Disposed = true;
			}
		}
	}
}
