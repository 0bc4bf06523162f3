using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Sends the event "UndoControl" of the context with the arguments given as it is made, and the
	/// opposite as it is disposed (a using block that switches undo off, or on, for its time).
	/// </summary>
	public sealed class UndoControlHolder : IDisposable
	{
		private IContext context;
		private readonly UndoControlEventArgs args;

		public UndoControlHolder(IContext context, UndoControlEventArgs args)
		{
			this.context = context;
			this.args = args;
			Send(context, args);
		}

		public void Dispose()
		{
			if (this.context != null)
			{
				Send(this.context, new UndoControlEventArgs(!this.args.Disable));
				this.context = null;
			}
		}

		private void Send(IContext target, UndoControlEventArgs eventArgs)
		{
			IEventManager eventManager = target == null ? null : target.GetService(typeof(IEventManager)) as IEventManager;
			EventTargets targets = eventManager == null ? null : eventManager["UndoControl"].Targets;
			if (targets != null)
			{
				targets.Invoke(this, eventArgs);
			}
		}
	}
}
