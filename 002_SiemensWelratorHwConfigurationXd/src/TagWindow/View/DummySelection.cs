/*
 * Wraps a core object as a service provider that answers only for a working-context provider,
 * returning itself, and forwards the working context from the core object's own services while its
 * persistence is open.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
	/// <summary>
	/// Class DummySelection
	/// </summary>
	internal class DummySelection : IWorkingContextProvider, IServiceProvider, IDisposable
	{
		private ICoreObject m_CoreObject;

		IWorkingContext IWorkingContextProvider.WorkingContext
		{
			get
			{
				// Yields null when there is no object, no persistence, or the persistence is
				// closed.
				if (m_CoreObject?.Persistence != null && m_CoreObject.Persistence.IsOpen)
				{
					if (m_CoreObject is IServiceProvider serviceProvider)
					{
						return (serviceProvider.GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider)?.WorkingContext;
					}
				}
				return null;
			}
		}

		public DummySelection(ICoreObject coreObj)
		{
			m_CoreObject = coreObj;
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IWorkingContextProvider))
			{
				return this;
			}
			// Any other service type gets null.
			return null;
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Once cleared, WorkingContext always returns null.
				m_CoreObject = null;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
