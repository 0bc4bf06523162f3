/*
 * Holds shared access control state. PLC managers are stored and looked up by string key, and CPU
 * identifiers can be registered as needing a password request. The state also keeps the current
 * transaction's identifier and last AccessRight. The transaction identifier is set from a CPU
 * identifier, and ResetTransaction and ResetLastOpennessMultiCommandAccessRight are separate
 * resets.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlProviderState
    {
        void AddPlc(string key,
                    IFailsafeAccessControlProviderPlcManager failsafeAccessControlProviderPlcManager);

        void RemovePlc(string key);


        bool TryGetPlc(string key,
                       out IFailsafeAccessControlProviderPlcManager
                           failsafeAccessControlProviderPlcManager);

        bool ContainsPlc(string key);

        bool IsTransactionAuthorizationNeeded(string cpuIdentifier);

        void RegisterNeedsPwRequest(string cpuIdentifier);

        IEnumerable<string> PlcsNeedsPwRequest { get; }

        string TransactionIdentifier { get; }

        void SetTransactionIdentifier(string cpuIdentifier);

        void SetLastTransactionAccessRight(string cpuIdentifier, AccessRight accessRight);

        void ResetLastOpennessMultiCommandAccessRight();

        void ResetTransaction();

        AccessRight LastTransactionAccessRight { get; }
    }
}
