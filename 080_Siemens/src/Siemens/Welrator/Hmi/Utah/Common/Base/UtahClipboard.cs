using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The system clipboard as the editors use it. Another program may hold the clipboard for a
	/// moment, so a read or write is tried a few times before it gives up.
	/// </summary>
	public static class UtahClipboard
	{
		private const int Attempts = 5;
		private const int DelayMilliseconds = 50;

		/// <summary>The data on the clipboard (null when it cannot be read).</summary>
		public static IDataObject GetDataObject()
		{
			for (int attempt = 1; ; attempt++)
			{
				try
				{
					return Clipboard.GetDataObject();
				}
				catch (ExternalException)
				{
					if (attempt >= Attempts)
					{
						return null;
					}
					Thread.Sleep(DelayMilliseconds);
				}
			}
		}

		/// <summary>Puts the data on the clipboard; it stays there after the program ends when copy is set.</summary>
		public static void SetDataObject(object data, bool copy)
		{
			Clipboard.SetDataObject(data, copy, Attempts, DelayMilliseconds);
		}

		public static void SetDataObject(object data)
		{
			SetDataObject(data, false);
		}
	}
}
