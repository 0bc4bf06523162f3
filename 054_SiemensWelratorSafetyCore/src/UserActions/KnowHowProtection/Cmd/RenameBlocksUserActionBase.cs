/*
 * Declares RenameBlocksUserActionBase, a public class with no members beyond its default
 * constructor.
 */
namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection.Cmd
{
    public class RenameBlocksUserActionBase
    {
    }
}
