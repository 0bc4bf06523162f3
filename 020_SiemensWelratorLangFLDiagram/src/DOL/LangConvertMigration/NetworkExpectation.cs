using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Utilities;
using Siemens.Automation.Utilities.Tools;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ProgrammBlocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertMigration
{
	/// <summary>
	/// Class to store that the network does not exist in language <a href="PlcProjects._LangConvertMigrationHandler.ExpectedLanguage">LangConvertMigrationHandler.ExpectedLanguage</a>.
	/// </summary>
	internal class NetworkExpectation
	{
		/// <summary>
		/// language of the source compile unit
		/// </summary>
		public ProgrammingLanguage ExpectedNetworkLanguage { get; set; }

		/// <summary>
		/// Number of the network this expectation is recorded for; it is stored alongside the
		/// compile unit so both can be reported together.
		/// </summary>
		public int NetworkNumber { get; set; }

		/// <summary>
		/// Instance of a network from where we can extract information to get the <a href="PlcProjects._SingleNetworkExpectations.ExpectedNetworkLanguage">SingleLanguageExpectations.ExpectedNetworkLanguage</a>.
		/// </summary>
		public ICompileUnit CompileUnit { get; set; }
	}
}
