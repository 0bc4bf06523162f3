using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Opens the undoable transactions of a context: through the designer host (the undo service)
	/// of the context; none where the context has no designer host.
	/// </summary>
	public class TransactionHost : ITransactionHost
	{
		public IContext Context { get; set; }

		public DesignerTransaction CreateTransaction(MultiLanguageStringData description)
		{
			IDesignerHost designerHost = this.Context == null ? null : this.Context.GetService(typeof(IDesignerHost)) as IDesignerHost;
			return designerHost == null ? null : designerHost.CreateTransaction(description == null ? string.Empty : description.ToString());
		}
	}
}
