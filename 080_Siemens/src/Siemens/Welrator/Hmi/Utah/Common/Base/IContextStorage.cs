namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A named storage kept in a context.
	/// </summary>
	public interface IContextStorage
	{
		/// <summary>The context that holds the storage; null once it is deleted.</summary>
		IContext Context { get; }
		string Name { get; }
		/// <summary>The data kept in the storage.</summary>
		object Data { get; set; }
	}
}
