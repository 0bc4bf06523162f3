using System.IO;
using System.Globalization;
using System.Reflection;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Exceptions;


namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// Fixed limits: the values come from field initializers and nothing here changes them.
    /// </summary>
    public class BlConfiguration : IConfiguration
    {
        #region Member

        int m_MaxNumberOfParallelMessages = 5;
        int m_MaximalGlobalDBsForAWLCodeGen = 10;
        /// <summary>
        /// Never assigned, so GlobalDBParam always returns 0.
        /// </summary>
        int m_GlobalDBParam;

        #endregion // Member

        #region IConfiguration Members

        /// <summary>
        /// returns maximal number of messages after which a further call
        /// must be kept in queue.
        /// </summary>
        /// <value>Integer maximal number of messages</value>
        public int MaxNumberOfParallelMessages
        {
            get
            {
                return m_MaxNumberOfParallelMessages;
            }
        }

        /// <summary>
        /// Returns the global db parameter
        /// </summary>
        public int GlobalDBParam
        {
            get
            {
                return m_GlobalDBParam;
            }
        }

        /// <summary>
        /// Provides the UCT DTA-File used for the S7_USFA attributes
        /// </summary>
        /// <returns>The full path to the file</returns>
        public string DTAFile()
        {
            var path = System.IO.Path.GetDirectoryName(new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            var dtaFile = path + Path.DirectorySeparatorChar + "s7usfasx.dta";

            // A missing file raises RseException instead of returning a path that does not exist.
            if (!System.IO.File.Exists(dtaFile))
            {
                throw new RseException(string.Format(CultureInfo.InvariantCulture, "RSE DTA '{0}' does not exists.", dtaFile));
            }

            return dtaFile;
        }

        /// <summary>
        /// Returns the maximal number of GDBs, e.g. avaliable for SYMBOL generation
        /// </summary>
        public int MaximalGlobalDBsForAWLCodeGen
        {
            get
            {
                return m_MaximalGlobalDBsForAWLCodeGen;
            }
        }

        #endregion // IConfiguration Members

    }
}
