using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Editors.KopFup.Constants
{
    /// <summary>
    /// Identifies elements of the KOP and FUP language
    /// </summary>
    internal static class FailsafeIdentifier
    {
        /// <summary>
        /// Public constant for EN - EN stands for enable input
        /// </summary>
        public const String EN = "EN";

        /// <summary>
        /// Public constant for ENO - ENO stands for enable output
        /// </summary>
        public const String ENO = "ENO";

        // Commands
        private const string SENDS7 = "SENDS7";
        /// <summary>
        /// Names are compared with OrdinalIgnoreCase, so for example "rcvs7" and "RCVS7" are
        /// treated as the same identifier.
        /// </summary>
        private const string RCVS7 = "RCVS7";
        private const string RCVDP = "RCVDP";
        private const string RD_ARRAY_I = "RD_ARRAY_I";
        private const string RD_ARRAY_DI = "RD_ARRAY_DI";
        private const string SENDDP = "SENDDP";
        private const string RCoil = "RCoil";
        private const string SCoil = "SCoil";
        private const string Sr = "Sr";
        private const string Rs = "Rs";
        private const string Move = "Move";
        private const string VKE0 = "VKE0";
        private const string VKE1 = "VKE1";
        private const string MODE = "MODE";
        private const string NContact = "NContact";
        private const string PContact = "PContact";
        private const string NBox = "NBox";
        private const string PBox = "PBox";
        private const string BIT = "BIT";
        private const string ACKOP = "ACK_OP";
        private const string IN = "IN";
        private const string IN1 = "IN1";
        private const string DP_DP_ID = "DP_DP_ID";
        private const string LADDR = "LADDR";
        private const string OUT = "OUT";
        private const string OUT1 = "OUT1";
        private const string SENDDB = "SEND_DB";
        private const string RCVDB = "RCV_DB";
        private const string ID = "ID";
        private const string RID = "R_ID";

        /// <summary>
        /// Every Is… check below uses this ordinal, case-insensitive comparison.
        /// </summary>
        private const StringComparison ComparisonType = StringComparison.OrdinalIgnoreCase;

        /// <summary>
        /// Tests if the given pin is an EN or an ENO pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsENorENO(string identifier)
        {
            // Throws a NullReferenceException if identifier is null, because identifier.Equals is
            // called on it.
            return IsEN(identifier) || IsENO(identifier);
        }


        /// <summary>
        /// Tests if the given pin is an EN pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsEN(string identifier)
            => identifier.Equals(EN, ComparisonType);

        /// <summary>
        /// Checks if a pin is EN or a non-allowed ENO gate
        /// </summary>
        /// <param name="sourcePin">pin to check</param>
        /// <param name="alllowedEnoGates">gate and the data type (gate data)</param>
        public static bool IsEnOrUnallowedEno(
            IFLGPin sourcePin,
            HashSet<GateDataTypeData> alllowedEnoGates)
        {
            // alllowedEnoGates is not checked here. It is checked in IsUnallowedEno, but only
            // after IsEN has returned false, so an EN pin with a null set still returns true.
            if (sourcePin is null)
            {
                throw new ArgumentNullException(nameof(sourcePin));
            }

            // EN pins are always rejected. ENO pins are rejected only when their gate is not in
            // the allowed set.
            return IsEN(sourcePin.FormalName) || IsUnallowedEno(sourcePin, alllowedEnoGates);
        }

        /// <summary>
        /// Checks if a pin is a non-allowed ENO gate
        /// </summary>
        /// <param name="sourcePin">pin to check</param>
        /// <param name="alllowedEnoGates">gate and the data type (gate data)</param>
        public static bool IsUnallowedEno(
            IFLGPin sourcePin,
            HashSet<GateDataTypeData> alllowedEnoGates)
        {
            // Null arguments throw even for pins that are not ENO.
            if (sourcePin is null)
            {
                throw new ArgumentNullException(nameof(sourcePin));
            }

            // An empty set is allowed and makes every ENO pin unallowed.
            if (alllowedEnoGates is null)
            {
                throw new ArgumentNullException(nameof(alllowedEnoGates));
            }

            // Pins other than ENO are never reported as unallowed ENO.
            if (IsENO(sourcePin.FormalName))
            {
                // A pin without an owner is looked up with an empty gate name, so it matches only
                // an empty-name entry in the set.
                string gateName = sourcePin.Owner?.GateName ?? string.Empty;

                // checking the gate protocol name can fail for gates that have
                // different protocol names (e.g. at least for RD/WR_GEN) due to
                // their schematic gate names.
                // thus, we need to check the datatype as well!
                TypeClass gateDataTypeName = sourcePin.Owner?.Types.SingleOrDefault(t => t.Name == "SrcType")?.Type.TypeClass ?? TypeClass.None;
                // The gate name and the source data type must both match an entry. For example,
                // the same gate name with TypeClass.None will not match an entry that carries a
                // specific type.
                if (!alllowedEnoGates.Contains(new GateDataTypeData(gateName, gateDataTypeName)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests if the given pin is an ENO pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsENO(string identifier)
            => identifier.Equals(ENO, ComparisonType);

        /// <summary>
        /// Tests if the given pin is an SENDS7 or RCVS7 pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsSENDS7orRCVS7(string identifier)
            => identifier.Equals(SENDS7, ComparisonType) || identifier.Equals(RCVS7, ComparisonType);

        /// <summary>
        /// Tests if the given pin is a SENDDP or RCVDP
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsSendDpOrRcvDp(string identifier)
            => identifier.Equals(RCVDP, ComparisonType) || identifier.Equals(SENDDP, ComparisonType);

        /// <summary>
        /// Tests if the given pin is an RD_ARRAY_I or RD_ARRAY_DI
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsReadFromArray(string identifier)
            => IsReadFromArrayInt(identifier) || IsReadFromArrayDInt(identifier);

        /// <summary>
        /// Tests if the given pin is an RD_ARRAY_I
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsReadFromArrayInt(string identifier)
            => identifier.Equals(RD_ARRAY_I, ComparisonType);

        /// <summary>
        /// Tests if the given pin is an RD_ARRAY_DI
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsReadFromArrayDInt(string identifier)
            => identifier.Equals(RD_ARRAY_DI, ComparisonType);

        /// <summary>
        /// Tests if the given pin is an Sr or Rs
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsSrOrRs(string identifier)
            => identifier.Equals(Sr, ComparisonType) || identifier.Equals(Rs, ComparisonType);

        /// <summary>
        /// Tests if the given pin is an RCoil or Scoil
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsRCoilOrSCoil(string identifier)
            => identifier.Equals(SCoil, ComparisonType) || identifier.Equals(RCoil, ComparisonType);

        /// <summary>
        /// Tests if the given pin is an RCoil or Scoil or Sr or Rs
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsFlipFlop(string identifier)
            => IsSrOrRs(identifier) || IsRCoilOrSCoil(identifier);

        /// <summary>
        /// Tests if the given pin is a MOVE pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsMove(string identifier)
            => identifier.Equals(Move, ComparisonType);

        /// <summary>
        /// Tests if the given pin is a VKE0 pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsVKE0(string identifier)
            => identifier.Equals(VKE0, ComparisonType);

        /// <summary>
        /// Tests if the given pin is a VKE1
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsVKE1(string identifier)
            => identifier.Equals(VKE1, ComparisonType);

        /// <summary>
        /// Tests if the given pin is MODE
        /// </summary>
        public static bool IsMODE(string identifier)
            => identifier.Equals(MODE, ComparisonType);

        /// <summary>
        /// Tests if the given pin is a NBox or PBox pin
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsNBoxOrPBox(string identifier)
            => identifier.Equals(NBox, ComparisonType) || identifier.Equals(PBox, ComparisonType);

        /// <summary>
        /// Tests if the given pin is a PContact or NContact
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsNContactOrPContact(string identifier)
            => identifier.Equals(NContact, ComparisonType) || identifier.Equals(PContact, ComparisonType);

        /// <summary>
        /// Tests if the given pin is BIT
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsBIT(string identifier)
            => identifier.Equals(BIT, ComparisonType);

        /// <summary>
        /// Tests if the given pin is ACK_OP
        /// </summary>
        public static bool IsACK_OP(string identifier)
            => identifier.Equals(ACKOP, ComparisonType);

        /// <summary>
        /// Tests if the given pin is IN or IN1
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsFirstInputPin(string identifier)
            => identifier.Equals(IN, ComparisonType) || identifier.Equals(IN1, ComparisonType);

        /// <summary>
        /// Tests if the given pin is DP_DP_ID
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsDpDpIdPin(string identifier)
            => identifier.Equals(DP_DP_ID, ComparisonType);

        /// <summary>
        /// Tests if the given pin is LADDR
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsLaddrPin(string identifier)
            => identifier.Equals(LADDR, ComparisonType);

        /// <summary>
        /// Tests if the given pin is OUT or OUT1
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsFirstOutputPin(string identifier)
            => identifier.Equals(OUT, ComparisonType) || identifier.Equals(OUT1, ComparisonType);

        /// <summary>
        /// Tests if the given pin is SEND_DB or RCV_DB
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsSEND_DBOrRCV_DB(string identifier)
            => identifier.Equals(SENDDB, ComparisonType) || identifier.Equals(RCVDB, ComparisonType);

        /// <summary>
        /// Tests if the given pin is ID
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsIdPin(string identifier)
            => identifier.Equals(ID, ComparisonType);

        /// <summary>
        /// Tests if the given pin is R_ID
        /// </summary>
        /// <param name="identifier">pin</param>
        public static bool IsRidPin(string identifier)
            => identifier.Equals(RID, ComparisonType);
    }
}
