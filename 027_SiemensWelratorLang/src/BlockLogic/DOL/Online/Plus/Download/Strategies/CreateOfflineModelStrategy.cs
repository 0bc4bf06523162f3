/*
 * Strategy that creates the offline model for a download: CreateOfflineModel returns a new
 * OfflineModel built on the given load context, and subclasses may override it.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
	internal class CreateOfflineModelStrategy : Strategy
	{
		protected CreateOfflineModelStrategy(){}
		public CreateOfflineModelStrategy( IWorkingContext workingContext ) : base( workingContext ) { }

		public virtual IOfflineModel CreateOfflineModel(IPlusLoadContext loadContext )
		{
			return new OfflineModel(loadContext);
		}
	}
}
