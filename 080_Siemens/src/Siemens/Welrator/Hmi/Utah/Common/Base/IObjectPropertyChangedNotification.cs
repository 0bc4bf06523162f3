namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that tells its editor when one of its properties changed by itself.
	/// </summary>
	public interface IObjectPropertyChangedNotification
	{
		event ObjectPropertyChangedEventHandler ObjectPropertyChanged;
	}
}
