namespace Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of "Numeric"-Constant-Values, widened to 64 bits.</summary>
	public interface INumericConstantValueInfo : IConstantValueInfo
	{
		/// <summary>Whether the value is signed, so that <see cref="SignedValue64"/> holds it.</summary>
		bool IsSignedValue { get; }

		/// <summary>The value as a signed 64-bit number.</summary>
		long SignedValue64 { get; }

		/// <summary>The value as an unsigned 64-bit number.</summary>
		ulong UnsignedValue64 { get; }
	}
}
