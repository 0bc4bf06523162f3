/*
 * Models a virtual resource as a native ident. The NativeIdent base gets the nested native-ident
 * data, while Area, MemberContainer and WidestMemberBitSize are read-only pass-throughs to the
 * resource record. BuildName builds a text name from a number, a scope and a location.
 */
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents a "native" Ident for the scope of SE_IdentManagementData.
    /// </summary>
    internal sealed class VirtualResource : NativeIdent, IVirtualResource
    {
        private readonly TempVirtualResourceData m_VirtualResourceData;

        internal VirtualResource(TempVirtualResourceData tempVirtualResourceData) :
            base(tempVirtualResourceData.TmpNativeIdentData)
        {
            m_VirtualResourceData = tempVirtualResourceData;
        }

        public ParameterArea Area { get { return m_VirtualResourceData.Area; } }

        /// <summary>
        /// The member container returned is the record's NavigatorItem.
        /// </summary>
        public Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer MemberContainer { get { return m_VirtualResourceData.NavigatorItem; } }

        public uint WidestMemberBitSize { get { return m_VirtualResourceData.WidestMemberBitSize; } }

        /// <summary>
        /// For example, number 3 with the default scope yields a double quote, then
        /// virtualResourceIdent 3: SymbolicName, then the location's enum name; Enum.GetName gives
        /// null for an undefined value, which string.Format renders as nothing.
        /// </summary>
        public static string BuildName(uint number, Location location, 
          OperandScope scope = OperandScope.SymbolicName)
        {
            return string.Format("\"virtualResourceIdent {0}: {1} {2}",
                number, System.Enum.GetName(typeof(OperandScope), scope),
                System.Enum.GetName(typeof(Location), location));
        }
    }
}
