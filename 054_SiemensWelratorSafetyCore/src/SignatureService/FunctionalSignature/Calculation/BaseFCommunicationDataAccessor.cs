/*
 * Exposes one F-communication's signature-relevant values through an abstract base class whose
 * subclasses supply each value. The base checks its constructor arguments, finds the
 * communication's instance data block, and resolves members of that block's compile interface by
 * name. It also builds a debug string from the subclass values, the UDT type members and the
 * PASS_VALUES children. Because BuildDebugInfo reads every abstract property, any override that
 * throws also makes DebugInfo throw.
 */
using System;

using System.Text;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal abstract class BaseFCommunicationDataAccessor : IFCommunicationDataAccessor, IDebugInfoData
    {
        /// <summary>
        /// TryGetUserEvtalinbleUdt looks up the member with this name. The field is static and not
        /// readonly, so assigning it changes the lookup for every instance of every subclass.
        /// </summary>
        protected static string s_UserEvtalinbleUdtName = "PASS_VALUES";

        protected readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// Both arguments are required. The cover instance is not checked here, so a communication
        /// without one only fails later, when Instance is read.
        /// </summary>
        protected BaseFCommunicationDataAccessor(IFCommunication fCommunication, IDataMemberResolver dataMemberResolver)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException(nameof(dataMemberResolver));
            }

            FCommunication = fCommunication;
            m_DataMemberResolver = dataMemberResolver;
        }

        protected IFCommunication FCommunication { get; }

        /// <summary>
        /// Throws FunctionalSignatureException when the communication has no cover instance.
        /// Otherwise it casts with "as", so an FBlock that is not an IFInstanceDataBlock gives null
        /// instead of throwing.
        /// </summary>
        public IFInstanceDataBlock Instance
        {
            get
            {
                if (!FCommunication.HasCommunicationCoverInstance)
                {
                    throw new FunctionalSignatureException("The FCommunication " + FCommunication.CommunicationName + " has no instance");
                }

                return FCommunication.Instance.FBlock as IFInstanceDataBlock;
            }
        }

        /// <summary>
        /// Returns false when the instance lacks the member, but it still throws through Instance
        /// when there is no cover instance at all.
        /// </summary>
        public bool TryGetUserEvtalinbleUdt(out ICompileInterfaceMember udtMember)
        {
            return m_DataMemberResolver.TryResolveCompileInterfaceMember(Instance.CompileInterface, s_UserEvtalinbleUdtName, out udtMember);
        }

        public abstract string CommunicationName { get; }
        public abstract int Timeout { get; }
        public abstract string CommunicationGuid { get; }
        public abstract int Direction { get; }
        public abstract bool HasUdt { get; }
        public abstract IUdt Udt { get; }
        public abstract int RtgNumber { get; }
        public abstract uint CommunicationStructureCrc { get; }
        public abstract bool HasPassValues { get; }

        public bool HasDebugInfo => true;

        public string DebugInfo => BuildDebugInfo();

        /// <summary>
        /// Produces a FunctionalSignature section (name, GUID, direction, timeout, UDT definition,
        /// pass values) and then a SystemSignature section (name, RtgNumber, CRC). With no UDT and
        /// no pass values the result looks like "FunctionalSignature:
        /// Name:'X',UUID:'..',Dir:'1',Timeout:'100',SystemSignature:
        /// Name:'X',RtgNumber:'3',CommunicationStructureCrc:'42',".
        /// </summary>
        public string BuildDebugInfo()
        {
            var debugInfo = new StringBuilder();

            debugInfo.Append("FunctionalSignature: ");
            debugInfo.Append("Name:'" + CommunicationName + "',");
            debugInfo.Append("UUID:'" + CommunicationGuid + "',");
            debugInfo.Append($"Dir:'{Direction}',");
            debugInfo.Append($"Timeout:'{Timeout}',");
            debugInfo.Append(GetUdtDefinition());
            debugInfo.Append(GetUdtStartValues());

            debugInfo.Append("SystemSignature: ");
            debugInfo.Append("Name:'" + CommunicationName + "',");
            debugInfo.Append($"RtgNumber:'{RtgNumber}',");
            debugInfo.Append($"CommunicationStructureCrc:'{CommunicationStructureCrc}',");

            return debugInfo.ToString();
        }

        /// <summary>
        /// Gives an empty string when HasUdt is false. Otherwise it writes each type member as
        /// "Name:Type-flag-value| ", where the flag is "yes" with the explicit value, or "NoExpVal"
        /// with "n.a.". For example, member A of type Int with explicit value 5 gives "A:Int-yes-5|
        /// ".
        /// </summary>
        private string GetUdtDefinition()
        {
            if (!HasUdt) return string.Empty;

            var udtInfo = new StringBuilder();
            udtInfo.Append(" Udt-Type-Def:");
            // The foreach casts each element of AllMembers to IFDataMember, so an element of any
            // other type throws InvalidCastException.
            foreach (IFDataMember member in Udt.TypeInterface.AllMembers)
            {
                var debugString = "n.a.";
                var noExpVal = "NoExpVal";

                if (member.HasExplicitValue)
                {
                    debugString = member.Value;
                    noExpVal = "yes";
                }

                udtInfo.Append(member.Name + ":" + member.TypeName + "-" + noExpVal
                                           + "-" + debugString + "| ");
            }

            return udtInfo.ToString();
        }

        /// <summary>
        /// Gives an empty string when the PASS_VALUES member cannot be resolved. Only children
        /// whose explicit instance value reads as an int are listed, and other children are skipped
        /// without notice.
        /// </summary>
        private string GetUdtStartValues()
        {
            if (!TryGetUserEvtalinbleUdt(out var udt)) return string.Empty;

            var passValues = new StringBuilder();
            passValues.Append(" PassValues-Def:");

            foreach (var passValue in udt.Children)
            {
                if (passValue.TryGetExplizitIdbValue<int>(out var udtValue))
                {
                    passValues.Append($"{passValue.Name}:{passValue.TypeData.DisplayName}-{udtValue}| ");
                }
            }

            return passValues.ToString();
        }

        /// <summary>
        /// Throwing counterpart of the resolver lookup, for subclass values that must exist on the
        /// instance block.
        /// </summary>
        protected ICompileInterfaceMember GetCompileInterfaceMemberFromBlock(string memberName)
        {
            if (m_DataMemberResolver.TryResolveCompileInterfaceMember(Instance.CompileInterface, memberName, out var memberValue))
            {
                return memberValue;
            }

            throw new FunctionalSignatureException($"The FCommunication instance has no member {memberName}");
        }
    }
}
