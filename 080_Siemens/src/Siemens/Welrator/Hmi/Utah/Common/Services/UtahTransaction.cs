using System;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// One undoable step: a designer transaction opened on the transaction host of a context, named for
	/// the undo list. It is finished by FinishUtahTransaction (commit or cancel); one that is disposed
	/// unfinished is committed where CommitOnDispose is set, else cancelled.
	/// </summary>
	public sealed class UtahTransaction : IDisposable
	{
		private DesignerTransaction transaction;

		private UtahTransaction(DesignerTransaction transaction, MultiLanguageStringData description)
		{
			this.transaction = transaction;
			this.MultiLanguageDescription = description;
		}

		/// <summary>The name the step has in the undo list.</summary>
		public MultiLanguageStringData MultiLanguageDescription { get; set; }

		public bool CommitOnDispose { get; set; }

		/// <summary>Opens a transaction on the host; null where there is no host.</summary>
		public static UtahTransaction CreateTransaction(MultiLanguageStringData description, ITransactionHost transactionHost)
		{
			if (transactionHost == null)
			{
				return null;
			}
			return new UtahTransaction(transactionHost.CreateTransaction(description), description);
		}

		public static UtahTransaction CreateTransaction(string description, ITransactionHost transactionHost)
		{
			return CreateTransaction(new MultiLanguageString(description), transactionHost);
		}

		/// <summary>
		/// Opens a transaction on the transaction host of the context. One that is not undoable
		/// opens no designer transaction: it only groups the changes and is finished like the others.
		/// </summary>
		public static UtahTransaction CreateTransaction(MultiLanguageStringData description, IContext context, bool undoable)
		{
			if (!undoable)
			{
				return new UtahTransaction(null, description);
			}
			return CreateTransaction(description, context?.GetService(typeof(ITransactionHost)) as ITransactionHost);
		}

		public static UtahTransaction CreateTransaction(string description, IContext context, bool undoable)
		{
			return CreateTransaction(new MultiLanguageString(description), context, undoable);
		}

		/// <summary>Opens a transaction on the transaction host of the project the context belongs to.</summary>
		public static UtahTransaction CreateGlobalTransaction(MultiLanguageStringData description, IContext context)
		{
			IContext projectContext = context;
			while (projectContext != null && !projectContext.IsProjectContext && projectContext.Parent != null)
			{
				projectContext = projectContext.Parent;
			}
			return CreateTransaction(description, projectContext, true);
		}

		public static UtahTransaction CreateGlobalTransaction(string description, IContext context)
		{
			return CreateGlobalTransaction(new MultiLanguageString(description), context);
		}

		/// <summary>The undo-list name of an action on objects, from the resources of resourceType.</summary>
		public static MultiLanguageString CreateTransactionName(string nameID, Type resourceType, IContext context, params object[] arguments)
		{
			return new MultiLanguageString(nameID, resourceType, arguments);
		}

		/// <summary>Commits or cancels the transaction; does nothing for null or a finished one.</summary>
		public static void FinishUtahTransaction(UtahTransaction utahTransaction, bool commit)
		{
			if (utahTransaction == null)
			{
				return;
			}
			DesignerTransaction open = utahTransaction.transaction;
			utahTransaction.transaction = null;
			if (open == null || open.Committed || open.Canceled)
			{
				return;
			}
			if (commit)
			{
				open.Commit();
			}
			else
			{
				open.Cancel();
			}
		}

		/// <summary>Finishes the transaction under the name it is to have in the undo list.</summary>
		public static void FinishUtahTransaction(UtahTransaction utahTransaction, bool commit, MultiLanguageStringData description)
		{
			if (utahTransaction != null)
			{
				utahTransaction.MultiLanguageDescription = description;
			}
			FinishUtahTransaction(utahTransaction, commit);
		}

		/// <summary>Cancels the transaction (its changes are undone).</summary>
		public void Cancel()
		{
			FinishUtahTransaction(this, false);
		}

		public void Dispose()
		{
			FinishUtahTransaction(this, this.CommitOnDispose);
		}
	}
}
