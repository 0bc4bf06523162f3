/*
 * Declares IUserKnowHowProtectionListener, an interface with no members, so implementing it
 * requires nothing.
 */
namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection.Cmd
{
    public interface IUserKnowHowProtectionListener
    {
    }
}
