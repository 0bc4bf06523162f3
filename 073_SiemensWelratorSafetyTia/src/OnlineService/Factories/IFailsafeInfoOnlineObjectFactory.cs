/*
 * Attempts to create or delete a failsafe info online object for an online target; neither call
 * returns a result.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal interface IFailsafeInfoOnlineObjectFactory
    {
        void TryCreateFailsafeInfoOnlineObject(ICoreObject onlineTarget);

        void TryDeleteFailsafeInfoOnlineObject(ICoreObject onlineTarget);
    }
}
