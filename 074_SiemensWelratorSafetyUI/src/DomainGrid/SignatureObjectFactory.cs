using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FBL;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.UI.Utilities;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// Creates <see cref="SignatureObject"/>s for the SafetyView.
	/// </summary>
	internal class SignatureObjectFactory : DomainGridObjectFactoryBase
	{
		private SignatureObjectFactory()
		{
		}

		/// <summary>
		/// Gets a <see cref="IDomainGridObjectCollection"/> from the property containers of the context
		/// </summary>
		///  <param name="context"></param>
		protected override IDomainGridObjectCollection OnGetRootItems(object context)
		{
			if (!(context is IDomainGridContext))
			{
				// Any other context type throws instead of returning empty.
				throw new InvalidOperationException("The context object must be of type IDomainGridContext");
			}
			var iContext = (IDomainGridContext)context;

			var resultCollection = new List<IDomainGridObject>();

			// One row is created per property container, in the context's order.
			foreach (IPropertyContainer gridPropertyContainer in iContext.PropertyContainerCollection)
			{
				resultCollection.Add(new SignatureObject(gridPropertyContainer));
			}

			var signatureObject = new DomainGridObjectCollectionBase<IDomainGridObject>(resultCollection);
			// The root collection is stored on the context so the view can reach it.
			iContext.RootNodes = signatureObject;
			return signatureObject;
		}

		/// <summary>
		/// Helper method for the joint signatures columns
		/// </summary>
		/// <param name="offlineSignatureColumnWidth"></param>
		/// <param name="onlineSigantureColumnWidth"></param>
		/// <returns></returns>
		[UsedImplicitly]
		public int CalculateSignatureColumnWidth(int offlineSignatureColumnWidth, int onlineSigantureColumnWidth)
		{
			// This is the mean of the offline and online widths. Integer division truncates: (101
			// + 100) / 2 = 100.
			return (offlineSignatureColumnWidth + onlineSigantureColumnWidth) / 2;
		}
	}
}
