namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>An alarm message, as tags and texts read it: its message text and its info text.</summary>
	public interface IHmiMessage : IHmiObject
	{
		HmiObjectHandle DefaultText { get; }

		HmiObjectHandle InfoText { get; }
	}
}
