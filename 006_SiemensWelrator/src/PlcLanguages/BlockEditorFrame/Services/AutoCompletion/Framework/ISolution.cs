using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// One auto-completion candidate, with sort name, inserted value, finishing behaviour and sort
    /// position.
    /// </summary>
    public interface ISolution : IAutoCompleteSolution
    {
        string SortName { get; }
        string Value { get; }
        FinishingBehaviour Behaviour { get; }
        /// <summary>
        /// Negative values sort before Normal and positive values after it.
        /// </summary>
        SortPosition SortPosition { get; }
        bool Matches(string input);
        /// <summary>
        /// When the object the entry offers was last changed; MinValue where the entry keeps no time.
        /// </summary>
        System.DateTime ModificationTime { get; }
    }
}
