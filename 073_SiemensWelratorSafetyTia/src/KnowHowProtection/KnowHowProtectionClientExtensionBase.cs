/*
 * Base for know-how protection extensions that registers the core user action service after attach
 * and resolves it again on every access to CoreUserActionService.
 */
using System.Security;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Tia.KnowHowProtection
{
    internal abstract class KnowHowProtectionClientExtensionBase : AbstractDlc
    {
        protected ICoreUserActionService CoreUserActionService => Resolve<ICoreUserActionService>();

        protected override void OnPostAttach() =>
            Register<ICoreUserActionService>(Dlcs.CoreUserActionService);
    }
}
