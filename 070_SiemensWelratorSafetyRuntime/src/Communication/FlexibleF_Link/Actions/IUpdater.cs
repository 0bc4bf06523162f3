/*
 * Contract for bringing a communication's cover instance name and cover schema name up to date.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal interface IUpdater
    {
        void UpdateCoverInstanceName(IFCommunication fCommunication);
        void UpdateCoverSchemaName(IFCommunication fCommunication);
    }
}
