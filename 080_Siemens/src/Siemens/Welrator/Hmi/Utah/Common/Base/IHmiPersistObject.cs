namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The persisted properties of an HMI object.
	/// </summary>
	public interface IHmiPersistObject
	{
		string Name { get; set; }
		System.Type HmiType { get; set; }
		IHmiObjectHandleList BackReferences { get; set; }
		IHmiObjectHandleList ForwardReferences { get; set; }
		/// <summary>Drops the properties kept beyond the persisted ones.</summary>
		void FreeAdditionalProperties();
	}
}
