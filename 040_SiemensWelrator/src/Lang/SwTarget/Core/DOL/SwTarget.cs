using System;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;

namespace Siemens.Welrator.Lang.SwTarget.Core.DOL
{
    /// <summary>
    /// One software target: its id and the attributes its data access reads from the controller target.
    /// </summary>
    internal class SwTarget : ISwTargetPrivate
    {
        /// <summary>
        /// The address scope of the classic controllers (S7-300/400), as block creation names it.
        /// </summary>
        private const string ClassicAddressScope = "S7300400";

        private readonly ITargetDataAccess m_TargetDataAccess;

        internal SwTarget(byte[] id, ITargetDataAccess targetDataAccess)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            m_TargetDataAccess = targetDataAccess ?? throw new ArgumentNullException(nameof(targetDataAccess));
        }

        public byte[] Id { get; }

        public string Name => m_TargetDataAccess.Name;

        public bool IsClassicPlc => m_TargetDataAccess.AddressScope == ClassicAddressScope;

        public bool IsVPlc => m_TargetDataAccess.IsVPlc;

        public string ConfigObjectTypeName => m_TargetDataAccess.ConfigObjectTypeName;

        public string InvariantTypeName => m_TargetDataAccess.InvariantTypeName;
    }
}
