using System.IO;
using Siemens.Automation.Basics.Collections;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Logger
{
	/// <summary>
	/// Class that is used for Loggin a STL statement list. The prefix of the Log file name 
	/// must be specified in the constructor.
	/// </summary>
	internal class STLLoggerEOM
	{
		/// <summary>
		/// Written as the "Context" line in each log and passed in when building the log file name.
		/// </summary>
		private readonly string m_FileNamePrefix;
		private readonly LogSzenario m_Szenario;

		/// <summary>
		/// Create new STL list Logger. All Logs are created in the Log-Folder.
		/// </summary>
		/// <param name="fileNamePrefix"> 
		/// File name prefix that is used. 
		/// </param>
		public STLLoggerEOM(string fileNamePrefix, LogSzenario szenario)
		{
			m_FileNamePrefix = fileNamePrefix;
			m_Szenario = szenario;
		}

        /// <summary>
        /// Dumps the given STL network into the given StreamWriter.
        /// </summary>
        /// <param name="stream">Stream to dump to</param>
        /// <param name="netName">network name</param>
        /// <param name="statementDataList">statements to dump</param>
        public static void LogStlNetwork(StreamWriter stream, string netName, IStatementDataListEOM statementDataList)
        {
            stream.WriteLine("Network name = " + netName);

            foreach (IStatementDataEOM statement in statementDataList.Statements)
            {
                CommonLogHelperSTL.LogStatementInfo(stream, statement, 1);
            }

        }

		/// <summary>
		/// Returns false and writes nothing when the log directory cannot be made; otherwise builds
		/// the whole log in memory and writes one file.
		/// </summary>
		public bool Log(string networkName, IStatementDataListEOM statementDataList)
		{
			if (CommonLogHelperSTL.EnsureLogDirectoryExists())
			{
				var fileName = CommonLogHelperSTL.GetLogFileName(m_FileNamePrefix);

				// do not write to the real file immediately but create an stream
				using (var stream = new PEMemoryStream())
				{
				    // The writer is not disposed here, because disposing it would also close the
				    // memory stream before it is copied to the file.
				    var writer = new StreamWriter(stream);

				    writer.WriteLine("Context: " + m_FileNamePrefix);
					writer.WriteLine(string.Format("Szenario: {0}", m_Szenario));

					LogStlNetwork(writer, networkName, statementDataList);

					// The flush must happen before copying; otherwise buffered text stays in the
					// writer and the file comes out short.
					writer.Flush();

					stream.Seek(0, SeekOrigin.Begin);

					// File.Create replaces any file that already has this name.
					using (var fileOutput = File.Create(fileName))
					{
						stream.WriteTo(fileOutput);
						fileOutput.Flush();
					}

				}
				return true;
			}

			return false;
		}
	}

}
