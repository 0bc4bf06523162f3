namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
    /// <summary>
    /// DLC providing new instances of the cross-reference location check for graphs.
    /// </summary>
    public interface ICountXRefLocationCheckForGraphActionListDlc
    {
        /// <summary>
        /// Creates a new check instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        ICountXRefLocationCheckForGraphActionList GetNewInstance();
    }
}
