using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// How an event reaches the event managers of parent and child contexts.
	/// </summary>
	[Flags]
	public enum EventPromoteFlags
	{
		None = 0,
		Promote = 1,
		PromoteToProject = 2,
		Down = 4,
		TopDown = 8,
		Broadcast = 16,
		GlobalOnly = 32,
		AcceptRoutedEvents = 64,
		Queueing = 128,
		NoException = 256,
		Skip = 512,
		EpfNone = None,
		EpfGlobal = GlobalOnly,
		All = Promote | PromoteToProject | Down | Broadcast
	}
}
