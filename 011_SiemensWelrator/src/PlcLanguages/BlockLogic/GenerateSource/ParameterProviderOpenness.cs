/*
 * Reads and checks the parameters of source generation that come with a command through the
 * automation interface. The file comes from the "sourceFile" entry of the command's "Parameters"
 * pairs, the blocks come from the command objects, and the option comes from its argument. Each
 * getter throws GenerateSourceException with its own ErrorID on bad input. The static helpers map
 * a caller's option to the exporter's option and a source type to its file extension, and the GUI
 * provider uses them too.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// The parameters of generating a source from blocks through the automation interface: the blocks, the option and
    /// the file (the "sourceFile" of the command's "Parameters", as 031's document export hands it) come with the
    /// command and are checked here (an existing file is not overwritten).
    /// </summary>
    internal class ParameterProviderOpenness : IGenerateSourceParameterProvider
    {
        private const string c_GenerateOption = "GenerateOption";

        private const string c_Parameters = "Parameters";
        private const string c_SourceFile = "sourceFile";

        private readonly ICoreObject m_ControllerTarget;
        private readonly ICommand m_Command;

        public ParameterProviderOpenness(ICoreObject controllerTarget, ICommand command)
        {
            // A null controller target is allowed and turns off the check that every block belongs
            // to it.
            m_ControllerTarget = controllerTarget;
            m_Command = command ?? throw new ArgumentNullException(nameof(command));
        }

        public string GetAndValidateFilePath(SourceFileType expectedFileType)
        {
            // Anything other than a key/value sequence, or no such argument, leaves parameters
            // null.
            var parameters = m_Command.Arguments?[c_Parameters] as IEnumerable<KeyValuePair<string, object>>;
            // The key match is case-sensitive, and the value must be a FileInfo. A plain string
            // path, or no matching pair (FirstOrDefault then gives a pair with a null Value),
            // yields a null path.
            string filePath = (parameters?.FirstOrDefault(parameter => parameter.Key == c_SourceFile).Value as FileInfo)?.FullName;
            if (string.IsNullOrEmpty(filePath))
            {
                throw new GenerateSourceException(ErrorID.Opns_Fbk_ArgumentNullWithArgumentName, "filePath");
            }

            string fullPath;
            try
            {
                // A relative path resolves against the process's current directory.
                fullPath = Path.GetFullPath(filePath);
            }
            catch (Exception exception) when (exception is ArgumentException || exception is NotSupportedException || exception is PathTooLongException || exception is System.Security.SecurityException)
            {
                // Only these path errors are wrapped as recoverable; any other exception
                // propagates unchanged.
                throw new GenerateSourceException(ErrorID.GetAbsolutePath, new RecoverableException(exception.Message, exception));
            }

            string extension = GetFileExtension(expectedFileType);
            // Path.GetExtension keeps the dot, so it is trimmed before the comparison, which
            // ignores case. For an expected extension "x", "out\a.X" passes, while a name without
            // an extension compares "" and fails.
            if (!string.Equals(Path.GetExtension(fullPath).TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase))
            {
                throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_Wrong_Extension, extension);
            }
            string directory = Path.GetDirectoryName(fullPath);
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                // When there is no directory part, the full path is reported instead.
                throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_DirectoryNotExist, directory ?? fullPath);
            }
            if (File.Exists(fullPath))
            {
                // An existing file is rejected rather than overwritten. The check happens only at
                // this call.
                throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_FileAlreadyExist, fullPath);
            }
            return fullPath;
        }

        public IList<ICoreObject> GetAndValidateBlockList()
        {
            // Null command objects become an empty list, so they fail with the empty-list error
            // rather than a null reference.
            List<ICoreObject> blocks = m_Command.CommandObjects?.OfType<ICoreObject>().ToList() ?? new List<ICoreObject>();
            if (blocks.Count == 0)
            {
                throw new GenerateSourceException(ErrorID.Opns_Fbk_EmptyBlockList, "blocks");
            }
            // Every block is checked, and the first deleted or foreign block throws, so no list is
            // returned if any block is invalid.
            foreach (ICoreObject block in blocks)
            {
                if (block.IsDeleted || block.IsDeleting)
                {
                    throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_BlockIsDeleted);
                }
                if (m_ControllerTarget != null && !m_ControllerTarget.Equals(block.GetTarget()))
                {
                    throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_WrongParent);
                }
            }
            return blocks;
        }

        public GenerateOption GetGenerateOption()
        {
            // No option given: the enum's default, WithoutDependencies.
            object option = m_Command.Arguments?[c_GenerateOption] ?? default(GenerateOption);
            // Only a value of some other type reaches this branch, because a missing value was
            // replaced by the default above.
            if (!(option is GenerateOption))
            {
                throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_WrongParameters);
            }
            return ToExportOption((GenerateOption)option);
        }

        /// <summary>
        /// The option the exporter works with for the option a caller gives. Guess: "without dependencies" exports the
        /// blocks given, sorted by their dependencies; "all dependencies" adds every object they depend on.
        /// </summary>
        internal static GenerateOption ToExportOption(GenerateOption option)
        {
            // Both WithoutDependencies and WithoutDependence map to DependentBlocks. Values
            // without a case, including DependentBlocks and DependentObjectsExhaustive themselves,
            // pass through unchanged.
            switch (option)
            {
                case GenerateOption.WithoutDependencies:
                case GenerateOption.WithoutDependence:
                    return GenerateOption.DependentBlocks;
                case GenerateOption.AllDependencies:
                    return GenerateOption.DependentObjectsExhaustive;
                default:
                    return option;
            }
        }

        /// <summary>The extension of a source file of the type.</summary>
        internal static string GetFileExtension(SourceFileType fileType)
        {
            // Types without a case throw, so the file path is never checked or offered for an
            // unsupported source type.
            switch (fileType)
            {
                case SourceFileType.STL:
                    return ExternalSourceFileExtensions.AWL;
                case SourceFileType.UDT:
                    return ExternalSourceFileExtensions.UDT;
                case SourceFileType.DB:
                    return ExternalSourceFileExtensions.DB;
                case SourceFileType.BRIVOBEX_CLASS:
                    return ExternalSourceFileExtensions.CLASS;
                case SourceFileType.BRIVOBEX:
                    return ExternalSourceFileExtensions.BRIVOBEX;
                default:
                    throw new GenerateSourceException(ErrorID.Openness_GenerateASCII_Extensions);
            }
        }
    }
}
