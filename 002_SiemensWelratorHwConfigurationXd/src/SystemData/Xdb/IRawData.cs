using System.IO;
using Siemens.Welrator.HwConfiguration.Itf;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
	/// <summary>
	/// Interface of nodes storing their raw data to preserve ability 
	/// to overwrite data for different purposes like update, reset of settings to defaults
	/// </summary>
	public interface IRawData
	{
		/// <summary>
		/// Returns the node's raw data as a byte array.
		/// </summary>
		byte[] Serialize();
		/// <summary>
		/// Writes the raw data to the given writer.
		/// </summary>
		void DumpData( BinaryWriter bw );
	}
}
