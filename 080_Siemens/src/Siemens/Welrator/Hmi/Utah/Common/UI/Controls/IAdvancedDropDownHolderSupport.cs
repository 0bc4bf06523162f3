namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A control shown in a drop-down holder that has OK and Cancel buttons and may be resized.
	/// </summary>
	public interface IAdvancedDropDownHolderSupport
	{
		bool ButtonSupport { get; }
		bool SupportUserResize { get; }
		System.Drawing.Size MinSize { get; }
		System.Drawing.Size MaxSize { get; }
		void OnOK();
		void OnCancel();
	}
}
