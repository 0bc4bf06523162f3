using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// IEqualityComparer implementation which uses passed delegate for <see cref="Equals(TObject, TObject)">Equals</see> and <see cref="GetHashCode(TObject)">GetHashCode</see>
	/// </summary>
	/// <typeparam name="TObject">Common type of objects to compare</typeparam>
	/// <typeparam name="TValue">Type returned by the passed delegate: func and type for the default EqualityComparer</typeparam>
	public class DelegateEqualityComparer<TObject, TValue> : IEqualityComparer<TObject>
	{
		/// <summary>
		/// Equality and hash code both use this projection, so objects with equal projected values
		/// count as the same.
		/// </summary>
		private readonly Func<TObject, TValue> m_Delegate;

		/// <summary>
		/// Constructor for a new instance
		/// </summary>
		/// <param name="func">Function which returns a value to compare</param>
		public DelegateEqualityComparer(Func<TObject, TValue> func)
		{
			// A null delegate is rejected here because every later Equals or GetHashCode call
			// depends on it.
			if(func == null) {
				throw new ArgumentNullException(nameof(func));
			}

			m_Delegate = func;
		}

		/// <summary>
		/// Implemented explicitly, so it can only be called through
		/// IEqualityComparer&lt;TObject&gt;; a null projected value is handled by the default
		/// comparer.
		/// </summary>
		bool IEqualityComparer<TObject>.Equals(TObject x, TObject y)
		{
			return EqualityComparer<TValue>.Default.Equals(m_Delegate(x), m_Delegate(y));
		}

		int IEqualityComparer<TObject>.GetHashCode(TObject obj)
		{
			return EqualityComparer<TValue>.Default.GetHashCode(m_Delegate(obj));
		}
	}
}
