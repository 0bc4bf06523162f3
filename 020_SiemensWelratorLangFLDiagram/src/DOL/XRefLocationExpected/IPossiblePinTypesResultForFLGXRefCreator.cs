namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
    using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

    /// <summary>
    /// Holds the extended information: The pin and owner, in addition to Result2 of <see cref="IPossiblePinTypesResult"/>
    /// </summary>
    internal interface IPossiblePinTypesResultForFLGXRefCreator : IPossiblePinTypesResult
    {
        /// <summary>
        /// This is the operand (pin) whose possible types were evaluated.
        /// </summary>
        IFlgCheckOperand CheckPin { get; }

        /// <summary>
        /// This is the graphic element that owns CheckPin.
        /// </summary>
        IFLGElement Owner { get; }
    }
}
