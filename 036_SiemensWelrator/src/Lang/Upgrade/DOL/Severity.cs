namespace Siemens.Welrator.Lang.Upgrade.DOL
{
    /// <summary>
    /// Severity of a message written to the upgrade log (the kinds 053's convert log maps its messages to).
    /// </summary>
    public enum Severity
    {
        Information,
        Internal,
        Warning,
        Error
    }
}
