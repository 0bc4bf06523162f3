namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Connection to a named pin of a part.
    /// </summary>
    internal interface IPartConnectionData :IConnectionBaseData
    {
        string PinName { get; }

        /// <summary>
        /// gets a value indicating whether this part connection is a
        ///  call part dynamic parameter connection (has to be linked to a <see cref="ICallPartData"/>).
        /// </summary>
        bool IsCallPartParameterConnectionData { get; }
    }
}
