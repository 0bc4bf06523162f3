namespace Siemens.Welrator.Lang.BlockInterface.DOLExternal
{
    /// <summary>
    /// The parameter area values its users tell apart.
    /// </summary>
    public enum ParameterArea
    {
    }
}
