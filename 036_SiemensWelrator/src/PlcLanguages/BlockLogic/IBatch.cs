namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The batch of the PLC languages (implemented or extended by Batch, IBatchInternal, IBatchPrivate).
    /// </summary>
    public interface IBatch
    {
        /// <summary>The mnemonic the batch's sources are written in.</summary>
        Siemens.Automation.DomainModel.Mnemonic Mnemonic { get; set; }

        /// <summary>Where the batch reports its messages.</summary>
        Siemens.Automation.CommonServices.IFeedbackContext FeedbackContext { get; set; }

        /// <summary>The folder the compiled blocks go to.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject TargetFolderBlocks { get; set; }

        /// <summary>The folder the compiled data types go to.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject TargetFolderTypes { get; set; }

        /// <summary>Raised for each message the batch's parser logs while compiling.</summary>
        event CompileEvent CompileEvent;

        /// <summary>Compiles the source file into blocks; false on errors.</summary>
        bool ParseFile(string file, out int lines, out int errors, out int warnings, out Siemens.Automation.ObjectFrame.ICoreObject[] blockList);

        /// <summary>Compiles the source text into blocks; false on errors.</summary>
        bool ParseBuffer(string buf, out int lines, out int errors, out int warnings, out Siemens.Automation.ObjectFrame.ICoreObject[] blockList);

        /// <summary>Reads the source file's blocks ahead of compiling them; false on errors.</summary>
        bool PreParseFile(string file, out int lines, out int errors, out int warnings, out Siemens.Automation.ObjectFrame.ICoreObject[] blockList, out System.Collections.Generic.IDictionary<string, IPreParseResultBlock> preParseResult, bool blankVarSections = false);
    }
}
