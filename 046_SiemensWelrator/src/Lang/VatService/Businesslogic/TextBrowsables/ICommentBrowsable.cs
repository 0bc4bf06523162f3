namespace Siemens.Welrator.Lang.VatService.Businesslogic.TextBrowsables
{
    /// <summary>
    /// The comment browsable, as its users call it.
    /// </summary>
    public interface ICommentBrowsable
    {
    }
}
