/*
 * Event data holding one ITOProxyDOL, set in the constructor.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using System;

    internal class TOProxyNameChangedEventArgs : EventArgs
    {
        public TOProxyNameChangedEventArgs(ITOProxyDOL toProxyDol)
        {
            this.TOProxyDOL = toProxyDol;
        }

        public ITOProxyDOL TOProxyDOL { get; }
    }
}
