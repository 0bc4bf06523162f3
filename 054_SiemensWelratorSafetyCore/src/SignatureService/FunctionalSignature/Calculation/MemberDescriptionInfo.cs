/*
 * Pairs a member value type with its info text, both fixed by the constructor. Empty is one shared
 * instance with value type None and an empty string, handed out by the default description build.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class MemberDescriptionInfo : IMemberDescriptionInfo
    {
        public static readonly MemberDescriptionInfo Empty = new MemberDescriptionInfo(InterfaceMemberValueType.None, String.Empty);

        public InterfaceMemberValueType InterfaceMemberValueType { get; private set; }

        public string InfoData { get; private set; }

        public MemberDescriptionInfo(InterfaceMemberValueType interfaceMemberValueType, string infoData)
        {
            InterfaceMemberValueType = interfaceMemberValueType;
            InfoData = infoData;
        }
    }
}
