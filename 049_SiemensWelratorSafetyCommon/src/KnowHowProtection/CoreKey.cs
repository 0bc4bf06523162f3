/*
 * Carries the key and IV bytes taken from an IFCoreKey at construction as an ICoreKey, always
 * tagged with the built-in key type.
 */
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Welrator.Safety.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection
{
    internal class CoreKey : ICoreKey
    {
        public CoreKey(IFCoreKey coreKey)
        {
            this.KeyValue = coreKey.Key;
            this.IvValue = coreKey.Iv;
            this.KeyType = CoreKeyType.Builtin;
        }

        public byte[] KeyValue { get; }
        public byte[] IvValue { get; }
        public CoreKeyType KeyType { get; }
    }
}
