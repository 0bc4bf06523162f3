/*
 * Adapts one direct-data-exchange core object to the cleaner's domain interface and exposes only
 * deletion, which it forwards to the wrapped object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    internal class DirectDataExchangeDomainObject : IDirectDataExchangeDomainObject
    {
        private readonly ICoreObject m_DirectDataExchange;
        public DirectDataExchangeDomainObject(ICoreObject directDataExchange)
        {
            // Rejecting null here means Delete never has to check the wrapped object.
            if (directDataExchange == null)
            {
                throw new ArgumentNullException("directDataExchange");
            }
            m_DirectDataExchange = directDataExchange;
        }

        public void Delete()
        {
            m_DirectDataExchange.Delete();
        }
    }
}
