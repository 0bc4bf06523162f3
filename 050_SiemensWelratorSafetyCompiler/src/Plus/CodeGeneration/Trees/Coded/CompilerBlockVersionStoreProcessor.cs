using System;
using System.Reflection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// <see cref="IBlockProcessor"/>, that stores the <see cref="ICompilerBlockVersion"/>.
    /// </summary>
    public class CompilerBlockVersionStoreProcessor : IBlockProcessor
    {
        /// <summary>
        /// String contained in <see cref="SafetyProductVersion"/> if this is a prototype safety 
        /// </summary>
        public const string PrototypeString = "prototype";

        private ICompilerBlockVersion m_Version;
        private readonly IFailsafeReleaseManagementService m_FailsafeReleaseManagementService;

        /// <summary>
        /// Creates a new instance exposed as <see cref="CompilerBlockVersionStoreProcessor"/>
        /// </summary>
        /// <param name="failsafeReleaseManagementService">The service that provides versions and variants</param>
        public CompilerBlockVersionStoreProcessor(IFailsafeReleaseManagementService failsafeReleaseManagementService)
        {
            m_FailsafeReleaseManagementService = failsafeReleaseManagementService;
        }

        /// <inheritdoc />
        void IBlockProcessor.Process(IMacroMachineData machineData, IInstructionBlock instructionBlock)
        {
            var fcBlock = (IFCodeBlock)instructionBlock.Block;

            // The version object is built once and shared by every block this processor stamps.
            var version = GetVersion(fcBlock);
            fcBlock.CompilerBlockVersion.Store(version);
        }

        private ICompilerBlockVersion GetVersion(IFCodeBlock codeBlock)
        {
            // The first block processed fixes the version details, including the settings of its
            // controller, for all later blocks.
            if (m_Version == null)
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                var assemblyName = executingAssembly.GetName();
                m_Version = codeBlock.CompilerBlockVersion.CreateNew();
                m_Version.CompilerAssemblyVersion = assemblyName.Version.ToString();
                m_Version.CompilerAssemblyName = assemblyName.Name;
                // Throws if the assembly carries no description attribute, because the attribute
                // lookup then returns null.
                m_Version.CompilerAssemblyDescription = executingAssembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description;
                m_Version.SafetySystemVersion = codeBlock.FCpu.FProgramSettings.SafetySystemVersion;
                m_Version.TargetPlcFamily = codeBlock.FCpu.TypeInformation.TargetFamily;
                m_Version.Step7ProductVersion = m_FailsafeReleaseManagementService.GetCurrentStep7Version();

                var safetyProgramVersion = m_FailsafeReleaseManagementService.GetSafetyProgramVersionFormatted(codeBlock.FCpu);

                if (m_FailsafeReleaseManagementService.IsPrototypeVersion())
                {
                    // A prototype build appends " prototype", e.g. "1.0.0" becomes "1.0.0
                    // prototype", which IsPrototypeSafetyProductVersion later detects.
                    safetyProgramVersion += " " + PrototypeString;
                }

                m_Version.SafetyProductVersion = safetyProgramVersion;
            }
            return m_Version;
        }

        /// <summary>
        /// This method check whether the provided <see cref="SafetyProductVersion"/> is prototypre or not
        /// </summary>
        /// <param name="safetyProductVersion">The string with the <see cref="SafetyProductVersion"/>, e.g. <c>"1.0.0 prototype"</c></param>
        /// <returns><c>True</c> if the version is a prototype version. Otherwise its <c>false</c></returns>
        public static bool IsPrototypeSafetyProductVersion(string safetyProductVersion)
        {
            if(safetyProductVersion == null)
            {
                throw new ArgumentNullException("safetyProductVersion");
            }

            // Plain substring test, case sensitive; any version text containing "prototype"
            // anywhere counts.
            return safetyProductVersion.Contains(PrototypeString);
        }
    }
}
