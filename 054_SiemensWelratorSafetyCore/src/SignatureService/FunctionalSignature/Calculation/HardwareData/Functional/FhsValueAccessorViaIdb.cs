/*
 * Supplies the byte encoding of one FHS hardware parameter component, read from a driver instance
 * data block. GetData checks that the context is idb-based and has a driver block, then
 * GetStoredValue looks up the component in the definition table. It tries each candidate dotted
 * member name in turn and takes the first that resolves. The value comes from the block
 * evtalinble's value database when there is one, otherwise from the member itself, and is XORed
 * with the correction value before being encoded as 4 or 2 bytes. When nothing is found, a
 * must-exist component yields an encoded zero; any other case gives four random bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
    /// <summary>
    /// Access to fhs hardware parameter via idb
    /// </summary>
    internal class FhsValueAccessorViaIdb : IHardwareParameterAccessor
    {
        #region Constants

        /// <summary>
        /// Member paths are dotted: the first segment names a root variable of the block interface,
        /// and each later segment names a child member.
        /// </summary>
        private const string ParCRCNameLP = "M_REC.dwCRC_SEED";
        private const string ParCRCNameXP = "M_REC.dwCRC_FPP";
        private const string ParSQPassivation12 = "M_REC.bNO_RIO_NO_CHG";
        private const string ParSQPassivation13 = "M_REC.bNO_CHG";
        /// <summary>
        /// IStartAddress tries the M_REC path before the M_SEND path, and OStartAddress uses the
        /// same two paths in the opposite order.
        /// </summary>
        private const string InputStartAddress = "M_REC.dnSTART_ADDRESS";
        private const string OutputStartAddress = "M_SEND.dnSTART_ADDRESS";

        #endregion

        #region Fields

        /// <summary>
        /// Used only to map an interface member to its compile member, which is the key for the
        /// value database lookup.
        /// </summary>
        private readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// Each entry gives the encoded type, whether a zero fallback applies, an XOR correction,
        /// and candidate names in priority order. The entries with no names never find a member, so
        /// they always encode zero: 2 bytes for the UInt16 ones and 4 bytes for IParCRC. For
        /// SQPassivation, the correction of 1 flips the lowest bit: a stored 1 encodes as
        /// {0x00,0x00} and a stored 0 as {0x01,0x00}.
        /// </summary>
        private readonly IDictionary<FHSComponents, FhsComponentDefinition> m_InterfaceMemberDictionary =
            new Dictionary<FHSComponents, FhsComponentDefinition>
            {
                {
                    FHSComponents.LStructCRC,
                    new FhsComponentDefinition(typeof(UInt32), false, 0u, ParCRCNameLP, ParCRCNameXP)
                },
                {
                    FHSComponents.SQPassivation,
                    new FhsComponentDefinition(typeof(UInt16), true, 1u, ParSQPassivation12, ParSQPassivation13)
                },
                {
                    FHSComponents.IStartAddress,
                    new FhsComponentDefinition(typeof(UInt32), false, 0u, InputStartAddress, OutputStartAddress)
                },
                {
                    FHSComponents.OStartAddress,
                    new FhsComponentDefinition(typeof(UInt32), false, 0u, OutputStartAddress, InputStartAddress)
                },
                {
                    FHSComponents.FSourceAddress,
                    new FhsComponentDefinition(typeof(UInt16), true, 0u)
                },
                {
                    FHSComponents.FDestinationAddress,
                    new FhsComponentDefinition(typeof(UInt16), true, 0u)
                },
                {
                    FHSComponents.FMonitoringTime,
                    new FhsComponentDefinition(typeof(UInt16), true, 0u)
                },
                {
                    FHSComponents.IParCRC,
                    new FhsComponentDefinition(typeof(UInt32), true, 0u)
                }
            };

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public FhsValueAccessorViaIdb(IDataMemberResolver dataMemberResolver)
        {
            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            m_DataMemberResolver = dataMemberResolver;
        }

        #endregion

        #region IHardwareParameterAccessor members

        /// <summary>
        /// Gets this instance.
        /// </summary>
        public FhwsCalculationProviderSource Source
        {
            get { return FhwsCalculationProviderSource.IntermediateCode; }
        }

        /// <summary>
        /// Gets the fhs data for encoding.
        /// </summary>
        /// <param name="calculationContext">The calculation context.</param>
        /// <param name="fhsValueComponents">The FHS value component.</param>
        /// <returns>
        /// Byte array
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// </exception>
        public byte[] GetData(
            IFhwsCalculationContext calculationContext, FHSComponents fhsValueComponents)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }

            // Only the idb-specific context exposes the driver instance data block and the block
            // evtalinble, which the lookup needs.
            IFhwsCalculationContextIdb calculationContextIdb = calculationContext as IFhwsCalculationContextIdb;
            if (calculationContextIdb == null)
            {
                throw new ArgumentException("CalculationContext must be based on idb");
            }

            if (!calculationContextIdb.HasDriverInstanceDataBlock)
            {
                throw new ArgumentException("CalculationContext without cover idb detected");
            }

            byte[] buffer;
            if (!GetStoredValue(calculationContextIdb, fhsValueComponents, out buffer))
            {
                // The random fallback is always 4 bytes, whatever the component's data type, and
                // it differs on every call.
                buffer = GetRandomValues();
            }

            return buffer;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Returns an array of random bytes
        /// </summary>
        private byte[] GetRandomValues()
        {
            // A cryptographic generator is created for each call and disposed of after filling the
            // buffer.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                random.GetBytes(bytes);
                return bytes;
            }
        }

        /// <summary>
        /// Checks for a fhs component.
        /// </summary>
        private bool GetStoredValue(
            IFhwsCalculationContextIdb calculationContext, FHSComponents fhsComponent, out byte[] value)
        {
            value = null;
            // Safe to dereference here because GetData has already rejected contexts without a
            // driver instance data block.
            IBlockInterface blockInterface = calculationContext.DriverInstanceDataBlock.BlockInterface;

            FhsComponentDefinition definition;
            if (m_InterfaceMemberDictionary.TryGetValue(fhsComponent, out definition))
            {
                IFDataMember member;
                // The first name that resolves wins, even when its value is zero; later names are
                // not tried.
                foreach (var memberName in definition.MemberNames)
                {
                    if (TryFindDataMember(blockInterface, memberName, out member))
                    {
                        uint idbValue;
                        // A value from the database takes precedence over the value stored on the
                        // member.
                        if (!TryGetValueFromDataBase(calculationContext, member, out idbValue))
                        {
                            idbValue = member.GetValue<uint>();
                        }

                        // Example: with CorrValue 1, a stored value of 1 becomes 0; with CorrValue
                        // 0 the value is unchanged.
                        idbValue ^= definition.CorrValue;
                        value = GetAsByteArray(idbValue, definition.DataType);
                        return true;
                    }
                }

                if (definition.MustExist)
                {
                    // This zero is encoded directly and is not XORed with the correction value.
                    value = GetAsByteArray(0u, definition.DataType);
                    return true;
                }
            }

            // Returns false when the component has no table entry, or when no candidate member
            // resolves and the component is not must-exist.
            return false;
        }

        private bool TryGetValueFromDataBase(
            IFhwsCalculationContextIdb calculationContext, IFDataMember member, out uint idbValue)
        {
            idbValue = 0;

            // Without a block evtalinble there is no database to query, and the caller reads the
            // member value instead.
            if (!calculationContext.HasBlockEvtalinble)
            {
                return false;
            }

            // The database is consulted only when it exists and actually holds values; otherwise
            // the member's own value is used.
            if (calculationContext.BlockEvtalinble.HasValueDatabase &&
                calculationContext.BlockEvtalinble.ValueDatabase.HasValues)
            {
                var compileMember = m_DataMemberResolver.ResolveCompileMember(member);
                long uintValue;
                ValueDatabaseType valueDatabaseType;

                // Values are looked up in the long-typed instance; the returned database type is
                // not used.
                if (calculationContext.BlockEvtalinble.ValueDatabase.GetTypeInstance<long>()
                    .TryGetValue(compileMember, out uintValue, out valueDatabaseType))
                {
                    // In the default unchecked context only the low 32 bits are kept, so for
                    // example -1 becomes 0xFFFFFFFF.
                    idbValue = (uint)uintValue;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a fhs component as byte array
        /// </summary>
        private byte[] GetAsByteArray(uint idbValue, Type dataType)
        {
            if (dataType == typeof(UInt32))
            {
                // BitConverter uses the machine's byte order; on little-endian platforms
                // 0x12345678 becomes {0x78,0x56,0x34,0x12}.
                return BitConverter.GetBytes(idbValue);
            }

            if (dataType == typeof(UInt16))
            {
                // The cast keeps only the low 16 bits, so 0x00010002 encodes as {0x02,0x00} on
                // little-endian platforms.
                return BitConverter.GetBytes((UInt16)idbValue);
            }
            
            // The table uses only UInt32 and UInt16, so this line is reached only if an entry with
            // another type is added.
            throw new InvalidOperationException("FHS component value of wrong datatype detected");
        }

        /// <summary>
        /// Tries to find a data member.
        /// </summary>
        private bool TryFindDataMember(IBlockInterface blockInterface, string memberName, out IFDataMember member)
        {
            // Example: "M_REC.dwCRC_SEED" splits into "M_REC" (the root) and "dwCRC_SEED" (a
            // child).
            string[] names = memberName.Split('.');

            // First try to get the root
            if (TryGetRootDataMember(blockInterface, names[0], out member))
            {
                // skip already checked root member and find down to the deepest level
                foreach (var name in names.Skip(1))
                {
                    // A missing child at any depth breaks the path, and the method returns false.
                    var newMember = member.GetChildByNameOrDefault(name);
                    if (newMember == null)
                    {
                        return false;
                    }

                    member = newMember;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to get the root data member.
        /// </summary>
        private bool TryGetRootDataMember(IBlockInterface blockInterface, string memberName, out IFDataMember member)
        {
            member = null;

            // Checking with HasVariable first avoids calling GetVariableByName for a name the
            // interface does not have.
            if (blockInterface.HasVariable(memberName))
            {
                member = blockInterface.GetVariableByName(memberName);
                return true;
            }

            return false;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Describes how a fhs component is read from the idb.
        /// </summary>
        private struct FhsComponentDefinition
        {
            /// <summary>
            /// Because of params, a definition with no names gets an empty array, and the name loop
            /// in GetStoredValue then runs zero times.
            /// </summary>
            public FhsComponentDefinition(Type dataType, bool mustExist, uint corrValue, params string[] memberNames)
            {
                DataType = dataType;
                MustExist = mustExist;
                CorrValue = corrValue;
                MemberNames = memberNames;
            }

            public string[] MemberNames { get; }

            public bool MustExist { get; }

            public Type DataType { get; }

            public uint CorrValue { get; }
        }

        #endregion
    }
}
