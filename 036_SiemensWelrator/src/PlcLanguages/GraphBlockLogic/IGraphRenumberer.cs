using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Renumbers steps or transitions of a block. Init must be called with the block first.
    /// </summary>
    public interface IGraphRenumberer
    {
        /// <summary>
        /// Binds the renumberer to a block; both renumber methods act on that block.
        /// </summary>
        void Init(ICodeBlock codeBlock);

        /// <summary>
        /// Renumbers the steps starting by the first number. The supervision and interlock elements are adjusted respectively.
        /// Gaps between step numbers might occur, try to optimize resulting Textitems afterwards if necessary
        /// </summary>
        /// <param name="withSorting"> If true the steps will be sorted: x1 &lt; x2 &lt; ....
        ///                    If false the step renumbering is done stepwise, comparing two adjacent steps until all steps has been evaluated: x &lt;= x+1.</param>
        /// <param name="startNumber">the first number, by which the renumbering should start. This is only relevant if withSorting == true.</param>
        /// <param name="scope">Defines the scope according to that the renumbering should happen</param>
        /// <param name="focusedElementNumber">
        ///     If scope == RenumberingScope.SubsequentStepsOnly or IntermediateStepsAndSubsequentStepsOnly this parameter the start element number.
        ///     Otherwise it is ignored.
        /// </param>
        /// <param name="isFocusedStep">
        ///     If scope == RenumberingScope.SubsequentStepsOnly or IntermediateStepsAndSubsequentStepsOnly <c>true</c> focusedElementNumber is a step number
        ///     If <c>false</c> focusedElementNumber is a transition number.
        ///     Otherwise it is ignored.
        /// </param>
        void RenumberSteps(bool withSorting, int startNumber, GraphRenumberingScope scope, int? focusedElementNumber, bool? isFocusedStep);

        /// <summary>
        /// Renumbers all transitions possibly sorting the transitions.
        /// Updates the text lists of transitions.
        /// </summary>
        /// <param name="withSorting"> If true the transitions will be sorted: x1 &lt; x2 &lt; ....
        ///                    If false the transition renumbering is done stepwise, comparing two adjacent transitions until all transitions has been evaluated: x &lt;= x+1.</param>
        /// <param name="startNumber">the first number, by which the renumbering should start. This is only relevant if withSorting == true.</param>
        /// <param name="scope">Defines the scope according to that the renumbering should happen</param>
        /// <param name="focusedElementNumber">
        ///     If scope == RenumberingScope.SubsequentStepsOnly or IntermediateStepsAndSubsequentStepsOnly this parameter the start element number.
        ///     Otherwise it is ignored.
        /// </param>
        /// <param name="isFocusedStep">
        ///     If scope == RenumberingScope.SubsequentStepsOnly or IntermediateStepsAndSubsequentStepsOnly <c>true</c> focusedElementNumber is a step number
        ///     If <c>false</c> focusedElementNumber is a transition number.
        ///     Otherwise it is ignored.
        /// </param>
        void RenumberTransitions(bool withSorting, int startNumber, GraphRenumberingScope scope, int? focusedElementNumber, bool? isFocusedStep);
    }
}
