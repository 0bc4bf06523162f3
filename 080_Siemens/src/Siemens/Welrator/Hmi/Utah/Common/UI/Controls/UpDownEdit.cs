namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The text part of an up-down box; the box handles its keys and the mouse wheel.
	/// </summary>
	public class UpDownEdit : TextBox
	{
		public UpDownEdit(UpDownBase upDown)
		{
			this.UpDown = upDown;
		}

		/// <summary>The up-down box the text part belongs to.</summary>
		public UpDownBase UpDown { get; }
	}
}
