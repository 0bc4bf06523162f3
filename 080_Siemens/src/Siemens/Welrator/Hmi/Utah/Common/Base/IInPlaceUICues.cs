using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An in-place editor that shows why a value is invalid and what input it accepts.
	/// </summary>
	public interface IInPlaceUICues
	{
		Color PropertyBackColor { set; }
		IUserInputConstraints[] UserInputConstraints { set; }
		void ShowInvalidReason(string invalidReason);
	}
}
