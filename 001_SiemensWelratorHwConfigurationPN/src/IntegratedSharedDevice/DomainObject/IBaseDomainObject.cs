namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
	/// <summary>
	///     Base domain object interface
	/// </summary>
	internal interface IBaseDomainObject
	{
		/// <summary>
		///     Gets the id of the object
		/// </summary>
		string Id { get; }
	}
}
