/*
 * Exposes an IFCommunication's Timeout as a scalar and its CommunicationGuid as an array of byte
 * values, both looked up by member name and read only when requested.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using Siemens.Welrator.Safety.Interface.Extensions;
	using Siemens.Welrator.Safety.Interface.FOM;
	using System;
	using System.Linq;

    internal class CommunicationValueSelector : ValueSelectorBase
    {
        private readonly IFCommunication m_FCommunication;

        public CommunicationValueSelector(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            this.m_FCommunication = fCommunication;
        }

        protected override void Init()
        {
            this.Add("Timeout", () => this.GetTimeout());
            // Registered under the array overload because the getter returns long[], so read it
            // with GetArrayValues; GetValue treats this key as unknown.
            this.Add("CommunicationGuid", () => this.GetCommunicationGuid());
        }

        private long[] ConvertArray(byte[] bytes)
        {
            // Widens each byte to a long, keeping order; elements lie in 0 to 255.
            return bytes.Select(t => (long)t).ToArray();
        }


        private long GetTimeout()
        {
            return this.m_FCommunication.Timeout;
        }

        private long[] GetCommunicationGuid()
        {
            return ConvertArray(this.m_FCommunication.CommunicationGuid.ToRfc4122ByteArray());
        }
    }
}
