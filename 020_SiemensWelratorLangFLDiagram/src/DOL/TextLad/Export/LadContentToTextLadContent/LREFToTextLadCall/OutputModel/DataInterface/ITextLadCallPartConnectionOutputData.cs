namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface
{
    /// <summary>
    /// One end of an output wire, identified by the call part uid plus either a kind or a name.
    /// </summary>
    internal interface ITextLadCallPartConnectionOutputData
    {
        #region properties

        /// <summary>
        /// gets the local uid of TextLadCallPart
        /// </summary>
        int UId { get; }

        /// <summary>
        /// gets the direction of this connection 
        /// </summary>
        ParameterDirection Direction { get; }

        /// <summary>
        /// gets the kind of this connection 
        /// </summary>
        ParameterKind Kind { get; }

        /// <summary>
        /// gets the name 
        /// </summary>
        string Name { get; }

        #endregion Properties
    }
}
