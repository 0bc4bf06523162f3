using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	/// <summary>
	/// Command class for searching down in the instructions tree.
	/// For detailed description of this class see <c>SearchUpDownBase</c>
	/// </summary>
	class SearchDown : SearchUpDownBase
	{
		/// <summary>
		/// Unique command id of this command.
		/// </summary>
		public const string CommandID = "IECPL.BlockEditorFrame.Instructions.Searching.Down";

		#region SearchUpDownBase Override

		/// <summary>
		/// The command search direction
		/// </summary>
		protected override Taskcards.Searching.SearchDirection SearchDirection
		{
			// This is the only difference in behaviour from SearchUp; the search itself lives in
			// the base class.
			get { return Taskcards.Searching.SearchDirection.Down; }
		}
		#endregion

		#region ICommandTarget Members
		/// <summary>
		/// Command responsible test.
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <returns>True if the incoming command is suitable for this command class.</returns>
		public override bool IsResponsible(ICommand command)
		{
			// A null command is answered with false rather than an exception, so the processor can
			// probe targets freely.
			if (command == null)
				return false;

			// An ordinal comparison; the id must match SearchText's forwarding via
			// SearchDown.CommandID exactly.
			return command.CommandID == CommandID;
		}

		/// <summary>
		/// Implementation of the command description method.
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <param name="simpleDescription">out; the description used for showing on touch devices</param>
		/// <param name="detailedDescription">out; a verbose description of the command (not used at the moment!)</param>
		/// <param name="tooltipText">out; the tooltip text that is used for this command</param>
		public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			// All three outputs share one instance, so the tooltip text also serves as simple and
			// detailed description.
			simpleDescription	= detailedDescription	= tooltipText	= new MultiLanguageString("TooltipSearchDown", typeof(CommandResources));
		}
		#endregion
	}
}
