using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
	/// <summary>
	/// UDT which already exists, e.g. has been previousely added.
	/// </summary>
	internal interface IExistingUdt
	{
		/// <summary>
		/// Gets the name of the UDT.
		/// </summary>
		string UdtName { get; }

		/// <summary>
		/// Gets a value indicating whether has UDT specified.
		/// </summary>
		/// <value><c>true</c> if has UDT specified; otherwise, <c>false</c>.</value>
		bool HasUdt { get; }

		/// <summary>
		/// Gets an existing UDT.
		/// </summary>
		IUdt Udt { get; }
	}
}
