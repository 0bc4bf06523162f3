namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    /// <summary>
    /// A template entry; Type is empty by default.
    /// </summary>
    internal interface ICallTemplate
    {
        /// <summary>
        /// Name of the template is like the template key
        /// </summary>
        string Name { get; set; }

        string Value { get; set; }

        /// <summary>
        /// Is like the call template type and empty on default
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// When set, the template is kept but its value is left out of the text.
        /// </summary>
        bool DoNotWriteValue { get; set; }
    }
}
