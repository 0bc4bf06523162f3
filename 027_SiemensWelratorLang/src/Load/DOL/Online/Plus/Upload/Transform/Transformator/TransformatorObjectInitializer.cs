/*
 * Combines several object initializers into one: Initialize hands the same core object to each
 * stored initializer in enumeration order.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator
{
	internal class TransformatorObjectInitializer : ICustomObjectInitializer
	{
		private readonly IEnumerable<ICustomObjectInitializer> customInitializersEnumerable;

		internal TransformatorObjectInitializer(IEnumerable<ICustomObjectInitializer> customInitializersEnumerable)
		{
			this.customInitializersEnumerable = customInitializersEnumerable;
		}

		void ICustomObjectInitializer.Initialize(ICoreObject coreObject)
		{
			// The enumerable is kept as the reference passed in and walked again on every call, so
			// a lazy sequence is re-evaluated each time.
			foreach (var initializer in customInitializersEnumerable)
			{
				initializer.Initialize(coreObject);
			}
		}
	}
}
