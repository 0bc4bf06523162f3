namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    public interface ISecurityStringsWrapper
    {
    }
}
