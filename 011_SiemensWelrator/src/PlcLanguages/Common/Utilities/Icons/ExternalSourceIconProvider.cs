namespace Siemens.Welrator.PlcLanguages.Common.Utilities.Icons
{
    /// <summary>
    /// The provider of the icon of an external source, which the external source's business logic keeps (its
    /// IconProvider). Nothing asks it for an icon yet, so it has no members.
    /// </summary>
    public class ExternalSourceIconProvider
    {
    }
}
