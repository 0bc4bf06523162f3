using System;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
	/// <summary>
	/// core class for user data type data</summary>
	public class UserDataTypeData
	{
		/// <summary>
		/// Gets the name of the user data type.</summary>
		/// <value>The name of the user data type.</value>
		public string Name { get; }

		/// <summary>
		/// Gets the number of the user data type.</summary>
		/// <value>The number of the user data type.</value>
		public int Number { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="UserDataTypeData"/> class.</summary>
		/// <param name="name">The name.</param>
		/// <param name="number">The number.</param>
		public UserDataTypeData(string name, int number)
		{
			// Same rule as BlockData and CompileUnitData: null or empty names throw, while any
			// number, including zero or negative, is kept.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Value cannot be null or empty.", "name");

			Name = name;
			Number = number;
		}
	}
}
