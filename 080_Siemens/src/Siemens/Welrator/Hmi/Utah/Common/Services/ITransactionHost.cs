using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Opens the undoable transactions of a context; a transaction is named for the undo list.
	/// </summary>
	public interface ITransactionHost
	{
		IContext Context { get; set; }
		DesignerTransaction CreateTransaction(MultiLanguageStringData description);
	}
}
