using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
	/// <summary>
	///     Represents an existing udt
	/// </summary>
	internal class ExistingUdt : IExistingUdt
	{
		/// <summary>
		///     Represents an udt that can be set, when udt exists.
		/// </summary>
		/// <exception cref="ArgumentNullException">udt is null.</exception>
		public ExistingUdt(IUdt udt)
		{
			// The property is assigned before the null check, but the exception still prevents a
			// half-built object from escaping.
			Udt = udt;

			if (udt == null)
				throw new ArgumentNullException("udt");
		}      

	    public string UdtName => Udt.UdtName;

	    /// <summary>
	    /// Always true. Callers can read Udt only after HasUdt confirms it.
	    /// </summary>
	    public bool HasUdt => true;

		public IUdt Udt { get; }
	}
}
