using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The entity declaration data provider, as its users call it.
    /// </summary>
    public interface IEntityDeclarationDataProvider
    {
        IEnumerable<DeclarationData> GetDeclarationData(ISwTarget swTarget);

        /// <summary>Forgets what the provider cached for the target.</summary>
        void ResetCachesForTarget(ISwTarget target);

        /// <summary>Forgets what the provider cached.</summary>
        void ResetCaches();
    }
}
