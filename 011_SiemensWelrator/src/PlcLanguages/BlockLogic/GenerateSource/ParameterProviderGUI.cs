/*
 * Supplies the blocks, the export option and the target file for source generation from a command
 * run in the user interface. The blocks and the option come from the command; the file comes from
 * a save dialog that is prefilled with the first block's name and filtered to the extension for
 * the requested source type. The option mapping and the extension lookup are shared with
 * ParameterProviderOpenness, so both providers hand the exporter the same option values.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;

    /// <summary>
    /// The parameters of generating a source from blocks in the user interface: the blocks selected, the option the
    /// editor passes with the command, and the file the user picks in the save dialog.
    /// </summary>
    internal class ParameterProviderGUI : IGenerateSourceParameterProvider
    {
        private const string c_GenerateOption = "GenerateOption";

        private readonly IWorkingContext m_WorkingContext;
        private readonly ISaveFileDialog m_SaveFileDialog;
        private readonly ICommand m_Command;

        public ParameterProviderGUI(IWorkingContext workingContext, ISaveFileDialog saveFileDialog, ICommand command)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_SaveFileDialog = saveFileDialog ?? throw new ArgumentNullException(nameof(saveFileDialog));
            m_Command = command ?? throw new ArgumentNullException(nameof(command));
        }

        /// <summary>The file the user chose for the source; null where the dialog was cancelled.</summary>
        public string GetAndValidateFilePath(SourceFileType expectedFileType)
        {
            string extension = ParameterProviderOpenness.GetFileExtension(expectedFileType);
            ICoreObject firstBlock = m_Command.CommandObjects.OfType<ICoreObject>().FirstOrDefault();
            // The filter string takes the description|pattern form of file dialogs. For an
            // extension e it is "E (*.e)|*.e". With no block among the command objects, firstBlock
            // is null and no default name is given.
            m_SaveFileDialog.Initialize(null, firstBlock?.GetName(), extension, extension.ToUpperInvariant() + " (*." + extension + ")|*." + extension);
            // Cancelling or confirming with an empty name both give null, so callers must treat
            // null as "do not generate".
            if (m_SaveFileDialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(m_SaveFileDialog.FileName))
            {
                return null;
            }
            return m_SaveFileDialog.FileName;
        }

        public IList<ICoreObject> GetAndValidateBlockList()
        {
            // Command objects that are not ICoreObject are dropped, and the rest keep their order.
            List<ICoreObject> blocks = m_Command.CommandObjects.OfType<ICoreObject>().ToList();
            if (blocks.Count == 0)
            {
                throw new GenerateSourceException(ErrorID.NoParameters);
            }
            return blocks;
        }

        public GenerateOption GetGenerateOption()
        {
            // A missing argument table, a missing key or a value of another type all fail the
            // check below. Unlike the Openness provider, there is no default option here.
            object option = m_Command.Arguments?[c_GenerateOption];
            if (!(option is GenerateOption))
            {
                throw new GenerateSourceException(ErrorID.NoParameters);
            }
            return ParameterProviderOpenness.ToExportOption((GenerateOption)option);
        }
    }
}
