/*
 * Supplies the root rows of the udas grid: a static collection with one BrowsableUda for each
 * attribute the context's UdaService supports, shown as a tree with no sorter, filter or browsable
 * provider.
 */
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
	/// <summary>
	/// Browsing support class for the udas editor.
	/// </summary>
	internal sealed class UdasBrowsingSupport : AbstractBrowsingSupport
	{
		private readonly IBrowsableCollection _rootObjects;

		#region Construction + Destruction

		public UdasBrowsingSupport(UdaUiContext uiContext)
		{
			var browsableRootCollection = new BrowsableCollection( BrowsableCollectionBehavior.Static );

			// A null context, service or list leaves the collection empty rather than failing.
			IList<UDA> udaCollection = uiContext?.UdaService?.SupportedAttributes;
			if (udaCollection != null)
			{
				foreach (UDA uda in udaCollection)
				{
					// Hidden attributes get no row, so a list of five with two hidden yields three
					// rows.
					if (!uda.Hidden)
					{
						browsableRootCollection.Add( new BrowsableUda(uda, uiContext) );
					}
				}
			}

			_rootObjects = browsableRootCollection;
		}

		#endregion

		#region IBrowsingSupport Members
		/// <summary>
		/// Sorting and filtering requests are accepted but ignored.
		/// </summary>
		protected override void OnSetSorter(IBrowsingSorter sorter)
		{
		}

		protected override void OnSetFilter(IBrowsingFilter filter)
		{
		}

		protected override IBrowsableCollection OnRootObjects
		{
			get { return _rootObjects;  }
		}

		protected override ViewDataStructure OnViewDataStructure
		{
			get { return ViewDataStructure.Tree; }
		}

		protected override IBrowsableProvider OnBrowsableProvider
		{
			get { return null; }
		}

		#endregion
	}
}
