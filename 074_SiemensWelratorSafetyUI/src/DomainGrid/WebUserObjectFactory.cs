/*
 * Builds the web user grid of a CPU. Offline and online web admin sources are combined in a
 * presenter, and each generated presentation is wrapped in a property container and a
 * WebUserObject. The resulting collection becomes the context's root. The online source uses the
 * online service registered in OnAttach.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.HWConfigLocalData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.UI.WebUsers;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// Creates <see cref="WebUserObject"/>s for the SafetyView.
	/// </summary>
	internal class WebUserObjectFactory : DomainGridObjectFactoryBase
	{
		private WebUserObjectFactory()
		{
		}

		#region implements DomainGridObjectFactoryBase

		protected override bool OnAttach()
		{
			// Registering on attach lets the Resolve call in OnGetRootItems find the online
			// service.
			Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
			return base.OnAttach();
		}

		/// <summary>
		/// Gets a <see cref="IDomainGridObjectCollection"/> from the <see cref="IFCpu"/>
		/// </summary>
		///  <param name="context"></param>
		protected override IDomainGridObjectCollection OnGetRootItems(object context)
		{
			var iContext = context as IDomainGridContext;
			if (iContext == null)
			{
				throw new InvalidOperationException("The context object must be of type IDomainGridContext");
			}

			var hwCpu = iContext.ProgrammableDevice as IFCpu;
			var resultCollection = new List<IDomainGridObject>();
			// For a device that is not an IFCpu, an empty collection is returned and RootNodes is
			// not set.
			if (hwCpu == null)
			{
				var reWebUserObject1 = new DomainGridObjectCollectionBase<IDomainGridObject>(resultCollection);
				return reWebUserObject1;
			}

			var offlineSource = new WebAdminOfflineSource(hwCpu);
			var onlineSource = new WebAdminOnlineSource(hwCpu, Resolve<IFOnlineDlc>());

			var presenter = new WebAdminPresenter(offlineSource, onlineSource);
			
			var presentations = presenter.GenerateWebAdminPresentations();
			
			foreach (var webUserPresentation in presentations)
			{
				// Each presentation gets its own container and row, so the rows follow the
				// presenter's order.
				var container = new WebUserPropertyContainer(webUserPresentation);
				var webUserObject = new WebUserObject(container);
				resultCollection.Add(webUserObject);
			}

			var reWebUserObject = new DomainGridObjectCollectionBase<IDomainGridObject>(resultCollection);
			iContext.RootNodes = reWebUserObject;
			return reWebUserObject;
		}
		#endregion implements DomainGridObjectFactoryBase
	}
}
