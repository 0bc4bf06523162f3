/*
 * Declares one callback, OnChildCollectionDisposed, with no arguments.
 */
namespace Siemens.Welrator.Safety.UI
{
	internal interface IChildCollectionDisposed
	{
		void OnChildCollectionDisposed();
	}
}
