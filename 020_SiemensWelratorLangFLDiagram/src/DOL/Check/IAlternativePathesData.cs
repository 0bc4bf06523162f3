namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  /// <summary>
    /// Data which is available for alternative paths only  
    /// </summary>
    internal interface IAlternativePathesData
    {
        /// <summary>
        /// The mate object of the alternative path.
        /// </summary>
        object Mate{ get; set; }
    }
}
