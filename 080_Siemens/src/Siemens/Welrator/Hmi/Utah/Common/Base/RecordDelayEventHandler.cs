namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Handler of a delayed event: receives all the event arguments recorded while it waited.
	/// </summary>
	public delegate void RecordDelayEventHandler(object sender, RecordEventArgs e);
}
