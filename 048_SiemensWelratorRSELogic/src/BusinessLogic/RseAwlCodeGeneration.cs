/*
 * Produces AWL code for a station by handing the work to an adapter obtained from InstanceFactory,
 * then packs the returned text, the block-number list and the adapter's error code into a
 * GenerateAWLCodeReturnValue. Init has to run first, because it stores the service provider that
 * GenerateAWLCode later passes to AdaptSettingsService. After generation, and before the adapter
 * is disposed, WriteDebugInfo may write the code and a component listing to files, but only when a
 * marker file exists in the working directory. A static version string is passed to the adapter,
 * and each constructor replaces it with the assembly version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Logic.Logging;


namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// This class generates AWL code from the given configuration
    /// </summary>
    public class RseAwlCodeGeneration : IAWLCodeGeneration
    {
        #region Fields

        /// <summary>
        /// Static, so every instance shares one value; the initializer only holds until the first
        /// constructor runs and overwrites it.
        /// </summary>
        private static string c_RseVersion = "V12.00.00.00_27";
        private IServiceProvider m_ServiceProvider;
     
        private IHardwareAnalysis m_HardwareAnalysis;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initial constructor of the class.
        /// </summary>
        public RseAwlCodeGeneration()
        {
            c_RseVersion = this.GetType().Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Gets RseRelease Version of the interface operator communication libraries.
        /// </summary>
        /// <returns> RseRelease version</returns>
        public static string GetRseVersion()
        {
          return c_RseVersion;
        }

         /// <summary>
        /// Initializes the hardware analysis
        /// </summary>
        /// <param name="serviceProvider"></param>
        public void Init(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                // The check comes before any field is touched, so a null argument leaves a
                // previous Init intact.
                throw new ArgumentNullException("serviceProvider");
            }           

            // The hardware analysis gets its own ModuleFactory, built on the same provider that
            // GenerateAWLCode uses later.
            m_HardwareAnalysis = (IHardwareAnalysis)InstanceFactory.CreateInstance(typeof(IHardwareAnalysis));
            IModuleFactory moduleFactory = new ModuleFactory(serviceProvider);
            m_HardwareAnalysis.Init(serviceProvider, moduleFactory);                    
            // Stored last and read by GenerateAWLCode; without Init, AdaptSettingsService receives
            // null.
            this.m_ServiceProvider = serviceProvider;
        }

      
        /// <summary>
        /// Generate AWL Code
        /// </summary>
        /// <param name="station">Station</param>
        /// <param name="settingsProxy">Setting Proxy</param> 
        /// <returns>Generated AWL Code<seealso cref="GenerateAWLCodeReturnValue"/></returns>
        public GenerateAWLCodeReturnValue GenerateAWLCode(IStation station, IRseSettingsProxy settingsProxy)
        {
            // A null file name skips the extra component listing to a named file.
            return this.GenerateAWLCode(station, settingsProxy, null);
        }
       
        /// <summary>
        /// Generate AWL Code
        /// </summary>
        /// <param name="station">Station</param>
        /// <param name="rseSettings">Setting Proxy</param> 
        /// <param name="debugInfoFileName">File name where the debug info needs to be written.</param>
        /// <returns>Generated AWL Code<seealso cref="GenerateAWLCodeReturnValue"/></returns>
        public GenerateAWLCodeReturnValue GenerateAWLCode(IStation station, IRseSettingsProxy rseSettings, string debugInfoFileName)
        {
            // These defaults are returned unchanged when the factory yields no adapter: empty
            // code, an empty list and error code 0.
            int errorCode = 0;
            string generatedAWLCode = "";
            List<int> blockNumbers = new List<int>();

            IAwlCodeGenerationAdapter awlCodeGenerationAdapter = (IAwlCodeGenerationAdapter)InstanceFactory.CreateInstance(typeof(IAwlCodeGenerationAdapter));
            if (awlCodeGenerationAdapter != null)
            {
                // Disposal happens after the debug output, so both calls that read from the
                // adapter must stay inside this block.
                using (awlCodeGenerationAdapter)
                {
                    // The adapter must be initialized with the station before GenerateStlCode, and
                    // its error code is read only after generation.
                    awlCodeGenerationAdapter.InitStlCodeGeneration(station, new AdaptSettingsService(this.m_ServiceProvider));
                    generatedAWLCode = awlCodeGenerationAdapter.GenerateStlCode(rseSettings, GetRseVersion(), blockNumbers);
                    errorCode = awlCodeGenerationAdapter.GetErrorCode();

                    // DEBUGGING Aids - start
                    WriteDebugInfo(awlCodeGenerationAdapter, generatedAWLCode);
                    // Both null and empty names skip this write.
                    if (!string.IsNullOrEmpty(debugInfoFileName))
                    {
                        awlCodeGenerationAdapter.OuputConfiguredComponents(debugInfoFileName);
                    }
                    // DEBUGGING Aids - End
                }
            }
           
            // The list returned here is the same instance that was handed to GenerateStlCode.
            return new GenerateAWLCodeReturnValue(generatedAWLCode, blockNumbers, errorCode);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Called only to decide whether a missing output directory gets created; a path that does
        /// not match is still used afterwards.
        /// </summary>
        private static bool IsValidPath(string path)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(
            @"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            return r.IsMatch(path);
        }

        /// <summary>
        /// Write debug output
        /// </summary>
        /// <param name="awlCodeGenerationAdapter">AWL Code Generation Adapter</param>
        /// <param name="generatedAWLCode">Generated Code</param>
        private static void WriteDebugInfo(IAwlCodeGenerationAdapter awlCodeGenerationAdapter, string generatedAWLCode)
        {
            //DEBUGGING Aids - Write config infor to file only if user generated a file "ENABLERSEOUTPUTFILES.cfg"
            bool writeConfigInfo = false;
            string AwlFileName = string.Empty;
            string ConfigurationFileName = string.Empty;

            try
            {
                // The path is relative, so it is resolved against the current working directory;
                // without the file, nothing is written.
                if (File.Exists("ENABLERSEOUTPUTFILES.cfg"))
                {
                    string customConfigFilePath;                    
                    StreamReader sr = File.OpenText("ENABLERSEOUTPUTFILES.cfg");
                    customConfigFilePath = sr.ReadLine();
                    // Leading lines that start with "//" are skipped; the loop stops at the first
                    // other line or at end of file (null).
                    while (customConfigFilePath != null)
                    {
                        if (!customConfigFilePath.StartsWith(@"//", StringComparison.InvariantCulture)) break;
                        customConfigFilePath = sr.ReadLine();
                    }
                    sr.Close();

                    // Example: a file holding only "// note" leaves null here, so output goes to
                    // the temp path; a line "  D:\out " becomes "D:\out" below, giving
                    // D:\out\RseAWLCode.awl.
                    if (customConfigFilePath == null || customConfigFilePath.Length == 0)
                    {
                        RseHelper.Assert(false, "Missing or incorrect path in ENABLERSEOUTPUTFILES.cfg - system temp path used instead." );
                        customConfigFilePath = System.IO.Path.GetTempPath();                      
                    }
                    else
                    {
                        customConfigFilePath = customConfigFilePath.Trim();
                        // A line of spaces passes the empty check above and trims to "", and
                        // Path.Combine then yields bare file names in the working directory.
                        if (IsValidPath(customConfigFilePath) && !Directory.Exists(customConfigFilePath))
                              Directory.CreateDirectory(customConfigFilePath);                   
                       
                    }
                    writeConfigInfo = true;
                    AwlFileName = Path.Combine(customConfigFilePath, "RseAWLCode.awl");
                    ConfigurationFileName = Path.Combine(customConfigFilePath, "RseConfiguration.csv");
                    
                }
            }
            catch (FileNotFoundException x)
            {               
                // Only FileNotFoundException is handled, for example when the marker vanishes
                // between Exists and OpenText; other IO errors propagate to the GenerateAWLCode
                // caller.
                RseHelper.Assert(false,x.Message);
                writeConfigInfo = false;    
                AwlFileName = string.Empty;
                ConfigurationFileName = string.Empty;
               
            } 


            if (writeConfigInfo)
            {
                //delete existing files
                if (File.Exists(AwlFileName)) File.Delete(AwlFileName);
                // Deleting first makes the existence checks below pass, so output from an earlier
                // run never survives.
                if (File.Exists(ConfigurationFileName)) File.Delete(ConfigurationFileName);
                
                // write generated AWL code 
                if (AwlFileName != null && !File.Exists(AwlFileName))
                {
                    // The code is written with this explicit code page instead of
                    // File.WriteAllText's default UTF-8.
                    Encoding writeEncode =  Encoding.GetEncoding(28591);   
                    File.WriteAllText(AwlFileName, generatedAWLCode, writeEncode);                   
                }  

                // write generated configuration
                if (ConfigurationFileName != null && !File.Exists(ConfigurationFileName))
                    awlCodeGenerationAdapter.OuputConfiguredComponents(ConfigurationFileName);
            }
            // DEBUGGING Aids - End
        }
        #endregion Private Methods
     }
}
