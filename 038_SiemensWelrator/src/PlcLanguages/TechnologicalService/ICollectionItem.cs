/*
 * Declares an item that exposes a settable reference to its parent, of class type P.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
	public interface ICollectionItem<P> where P : class
	{
		P Parent { get; set; }
	}
}
