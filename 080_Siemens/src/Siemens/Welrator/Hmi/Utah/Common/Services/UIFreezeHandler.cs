using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Holds back the updates of the user interface while a long operation runs: freezes nest (the
	/// last unfreeze ends them), the start and end of a freeze are announced (the frame stops and
	/// resumes drawing), and the synchronous UI update event of the application's event manager is
	/// sent when the interface is updated outside a freeze. The command states (enabled, checked) can
	/// be frozen on their own.
	/// </summary>
	public class UIFreezeHandler
	{
		private const string SynchronousUpdateUIEventName = "SynchronousUpdateUI";
		private static UIFreezeHandler instance;
		private static int uiFreezeCount;
		private static int commandUpdateUIFreezeCount;
		private IEventManager eventManager;

		private UIFreezeHandler(IEventManager eventManager)
		{
			this.eventManager = eventManager;
		}

		public event EventHandler UIFreezeStart;

		public event EventHandler UIFreezeEnd;

		public static bool IsUIFreezeActive
		{
			get { return uiFreezeCount > 0; }
		}

		public static bool IsCommandUpdateUIFreezeActive
		{
			get { return commandUpdateUIFreezeCount > 0; }
		}

		/// <summary>True once a key was pressed during the freeze (the interface is then updated at its end).</summary>
		public static bool KeyPressed { get; set; }

		/// <summary>The event sent as the interface is updated; null before the event manager is known.</summary>
		public static IEvent SynchronousUpdateUIEvent
		{
			get { return instance?.eventManager?[SynchronousUpdateUIEventName]; }
		}

		public static UIFreezeHandler GetUIFreezeHandler()
		{
			return instance ?? (instance = new UIFreezeHandler(null));
		}

		/// <summary>The handler, which takes the event manager (of the application) where it has none yet.</summary>
		public static UIFreezeHandler GetUIFreezeHandler(IEventManager eventManager)
		{
			UIFreezeHandler handler = GetUIFreezeHandler();
			if (handler.eventManager == null)
			{
				handler.eventManager = eventManager;
			}
			return handler;
		}

		public static void FreezeUI()
		{
			if (uiFreezeCount++ == 0)
			{
				instance?.UIFreezeStart?.Invoke(instance, EventArgs.Empty);
			}
		}

		public static void UnFreezeUI()
		{
			if (uiFreezeCount > 0 && --uiFreezeCount == 0)
			{
				DoRealUnFreezeUI();
			}
		}

		/// <summary>Ends the freeze whatever its depth and updates the interface.</summary>
		public static void DoRealUnFreezeUI()
		{
			uiFreezeCount = 0;
			instance?.UIFreezeEnd?.Invoke(instance, EventArgs.Empty);
			UpdateUI();
		}

		public static void FreezeCommandUpdateUI()
		{
			commandUpdateUIFreezeCount++;
		}

		public static void UnFreezeCommandUpdateUI()
		{
			if (commandUpdateUIFreezeCount > 0 && --commandUpdateUIFreezeCount == 0)
			{
				UpdateUI();
			}
		}

		/// <summary>Ends all freezes (of the interface and of the command states).</summary>
		public static void DoRealUnFreezeAll()
		{
			commandUpdateUIFreezeCount = 0;
			DoRealUnFreezeUI();
		}

		/// <summary>Stops (false) or resumes (true) the drawing of the frame: a freeze of the interface.</summary>
		public static void EnableWorkbenchUpdates(bool enable)
		{
			if (enable)
			{
				UnFreezeUI();
			}
			else
			{
				FreezeUI();
			}
		}

		public static void ResetKeyPressedState()
		{
			KeyPressed = false;
		}

		/// <summary>Sends the synchronous UI update event, unless the interface is frozen.</summary>
		public static void UpdateUI()
		{
			if (IsUIFreezeActive)
			{
				return;
			}
			EventTargets targets = SynchronousUpdateUIEvent?.Targets;
			if (targets == null)
			{
				return;
			}
			foreach (Delegate handler in targets.GetInvocationList())
			{
				handler.DynamicInvoke(instance, EventArgs.Empty);
			}
		}
	}
}
