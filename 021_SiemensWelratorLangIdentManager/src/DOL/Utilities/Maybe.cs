/*
 * Wraps one value of any type in a read-only struct.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities						
{
	internal struct Maybe<T>
	{
		public T Instance { get; }
		public Maybe(T instance)
		{
			Instance					= instance;
		}
	}
}
