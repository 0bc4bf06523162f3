namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The persisted properties of an HMI object.
	/// </summary>
	public interface IHmiPersistObject
	{
		string Name { get; set; }
		/// <summary>Drops the properties kept beyond the persisted ones.</summary>
		void FreeAdditionalProperties();
	}
}
