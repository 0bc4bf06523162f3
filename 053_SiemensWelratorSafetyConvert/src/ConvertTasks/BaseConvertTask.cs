using System;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
	/// <summary>
	/// This class provides the interface for a convert task.
	/// </summary>
	internal abstract class BaseConvertTask<T> : IConvertTask
	where T : class, IConvertContext
	{
		/// <summary>
		/// This method check model consistency and calls the right convert action.
		/// </summary>
		public abstract void Run();
		public T Context { get; private set; }
		protected ConvertFromVersion FromVersion { get; private set; }

		public void SetDependencies(IConvertContext context, ConvertFromVersion fromVersion)
		{
			// A context of the wrong type throws instead of leaving the task half configured.
			var vcContext = context as T;
			if (vcContext == null)
			{
				throw new InvalidOperationException($"context is not of type {typeof(T).Name}!");
			}
			Context = vcContext;
			FromVersion = fromVersion;
		}
	}
}
