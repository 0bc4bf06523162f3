using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The fingerprint of a text's contents in all its languages, by which identical texts are found
	/// (it serves as the key of their group).
	/// </summary>
	public interface IDactylogram
	{
		/// <summary>Clears the fingerprint, so that it is computed anew.</summary>
		void Reset();

		object Clone();

		/// <summary>Whether no hash was taken (all bytes zero).</summary>
		bool IsEmpty { get; }

		uint[] ToUIntArray();
	}
}
