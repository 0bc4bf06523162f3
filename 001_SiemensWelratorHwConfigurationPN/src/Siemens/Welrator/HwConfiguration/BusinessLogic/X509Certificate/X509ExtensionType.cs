/*
 * Seven enum members without explicit values, so BasicConstraints is 0 and SubjectAlternativeName
 * is 6.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    public enum X509ExtensionType
    {
        BasicConstraints,
        Usage,
        ExtendedUsage,
        Comment,
        SubjectKeyIdentifier,
        AuthorityKeyIdentifier,
        SubjectAlternativeName
    }
}
