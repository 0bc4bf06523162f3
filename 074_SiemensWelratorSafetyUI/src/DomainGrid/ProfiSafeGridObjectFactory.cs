/*
 * Builds the flat root list of a safety view grid by wrapping each property container of the grid
 * context in a ProfiSafeGridObject. The resulting collection is stored on the context as its root
 * nodes and also returned.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// Creates <see cref="ProfiSafeGridObject"/>s for the SafetyView.
	/// </summary>
	internal class ProfiSafeGridObjectFactory : DomainGridObjectFactoryBase
	{
		private ProfiSafeGridObjectFactory()
		{
		}

		/// <summary>
		/// Gets a <see cref="IDomainGridObjectCollection"/> from the <see cref="IFFailsafeCommonData"/>
		/// </summary>
		///  <param name="context"></param>
		protected override IDomainGridObjectCollection OnGetRootItems(object context)
		{
			// Any other context, including null, is rejected, because both the container
			// collection and RootNodes are taken from it.
			if (!(context is IDomainGridContext))
			{
				throw new InvalidOperationException("The context object must be of type IDomainGridContext");
			}
			var iContext = (IDomainGridContext)context;
			var resultCollection = new List<IDomainGridObject>();

			foreach (IPropertyContainer gridPropertyContainer in iContext.PropertyContainerCollection)
			{
				resultCollection.Add(new ProfiSafeGridObject(gridPropertyContainer));
			}

			var profiSafeGridObject = new DomainGridObjectCollectionBase<IDomainGridObject>(resultCollection);

			// The context holds the same collection instance that is returned to the caller.
			iContext.RootNodes = profiSafeGridObject;
			return profiSafeGridObject;
		}
	}
}
