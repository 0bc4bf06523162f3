using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// What the balloon tool tips share: the control they point at, their text, title and icon.
	/// </summary>
	public class BalloonTooltipCore : IDisposable
	{
		public BalloonTooltipCore()
		{
		}

		public BalloonTooltipCore(Control parent)
		{
			this.ParentControl = parent;
		}

		public Control ParentControl { get; set; }

		public string Text { get; set; } = string.Empty;

		public string Title { get; set; } = string.Empty;

		public TooltipIcon TooltipIcon { get; set; }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
