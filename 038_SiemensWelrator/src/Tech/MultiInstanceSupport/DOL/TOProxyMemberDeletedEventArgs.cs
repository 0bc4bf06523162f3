/*
 * Event data holding an IECPL object and a MemberID, both set once in the constructor.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal class TOProxyMemberDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored as given and exposed read-only.
        /// </summary>
        public TOProxyMemberDeletedEventArgs(IIECPLObject iecplObject, MemberID memberID)
        {
            this.MemberID = memberID;
            this.IecplObject = iecplObject;
        }

        public IIECPLObject IecplObject { get; }

        public MemberID MemberID { get; }
    }
}
