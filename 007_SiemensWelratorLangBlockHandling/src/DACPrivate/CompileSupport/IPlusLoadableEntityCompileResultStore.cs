using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
	/// <summary>
	/// Interface for plus loadable entity compile result store</summary>
	public interface IPlusLoadableEntityCompileResultStore
	{
		/// <summary>
		/// Sets the omsp data.
		/// </summary>
		/// <param name="omspData">List of the omsp data.</param>
		void SetOmspData(List<byte[]> omspData);
	}
}
