using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
	/// <summary>
	///     Represents a non existing udt
	/// </summary>
	internal class NonExistingUdt : IExistingUdt
	{
		/// <summary>
		///     Represents an udtName that does not exist as UDT.
		/// </summary>
		public NonExistingUdt(string udtName)
		{
			// An empty name is accepted. Only null is rejected.
			UdtName = udtName;

			if (udtName == null)
				throw new ArgumentNullException("udtName");
		}

	    public string UdtName { get; }

        public bool HasUdt => false;

	    public IUdt Udt
	    {
            // Accessing this always throws. Check HasUdt first, since no UDT stands behind this
            // name.
            get { throw new InvalidOperationException("Ask HasUdt before accessing."); }
	    }
	}
}
