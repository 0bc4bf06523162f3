namespace Siemens.Welrator.Lang.IdentManager.DOLBl
{
    /// <summary>
    /// An expression ident, the part of it that the ident business layer uses.
    /// </summary>
    public interface IExpressionPrivate
    {
    }
}
