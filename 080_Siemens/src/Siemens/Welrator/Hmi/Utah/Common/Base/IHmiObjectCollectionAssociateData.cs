namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>A collection whose pages are passed through a callback as they are loaded.</summary>
	public interface IHmiObjectCollectionAssociateData
	{
		CollectionAssociateDataDelegate AssociateDataDelegate { get; set; }
	}
}
