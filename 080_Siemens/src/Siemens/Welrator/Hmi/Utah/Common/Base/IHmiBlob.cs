namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An HMI object that holds a block of data as text (base64), e.g. stored settings.
	/// </summary>
	public interface IHmiBlob : IHmiObject
	{
		string Blob { get; set; }
	}
}
