using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Documents.UI.Browsables
{   
   /// <summary>
	/// Resolves given unit files based on specified predicate as <see cref="IBrowsable"/>.
	/// </summary>
	public  interface IUnitDocumentBrowsableResolver
	{
		/// <summary>
		/// Gets the source files <see cref="IBrowsable"/> for the given <see cref="UnitBrowsable.SoftwareDevice"/> and applies predicate criteria, if any.
		/// </summary>
		/// <param name="containing">Given software device object.</param>
		/// <param name="predicate">The predicate for filtering software unit documents.</param>
		/// <returns>Returns the source files <see cref="IBrowsable"/> for a given <see cref="UnitBrowsable.SoftwareDevice"/> software device.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="containing"/> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><paramref name="containing"/> does not have type as <see cref="UnitBrowsable.SoftwareDevice"/></exception>
		IEnumerable<IBrowsable> Resolve(ICoreObject containing, Func<SplDocument, bool> predicate);
	}
}
