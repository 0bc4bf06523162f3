using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The registration of a control at the help system (its help keyword, tool tip text and help
	/// file), made as the holder is created and taken back by UnRegisterHelpSystem.
	/// </summary>
	public class HelpInfoHolder
	{
		private readonly object control;
		private IHmiHelp help;

		public HelpInfoHolder(object control, string key, string text, string file)
		{
			this.control = control;
			this.help = HelpIDResolver.GetInstance().IHelp;
			if (this.help != null && control != null)
			{
				this.help.RegisterHelp(control, key, text, file);
				this.Registered = true;
			}
		}

		/// <summary>True where the help system was there and took the registration.</summary>
		public bool Registered { get; private set; }

		public void UnRegisterHelpSystem()
		{
			if (this.Registered)
			{
				this.help.UnregisterHelp(this.control);
				this.Registered = false;
			}
			this.help = null;
		}
	}
}
