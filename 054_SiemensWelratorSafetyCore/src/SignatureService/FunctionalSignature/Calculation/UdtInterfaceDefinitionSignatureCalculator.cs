/*
 * Computes a CRC-based signature over a UDT's compile-interface members and, alongside it, builds
 * a tree of value data that describes each member for later inspection. Members are walked
 * recursively: struct-context members hash their type and member name and get their own nested
 * container, members that are UDTs also have their UDT definition expanded inline, and every other
 * member is hashed as a leaf by name, type and optionally its resolved value. One CRC calculator
 * is passed through the whole walk and advanced in place, so the order in which children are
 * visited changes the result. Each public entry point returns the calculator's current value once
 * the walk ends.
 */
using Siemens.Welrator.Safety.Core.DebugInfrastructure;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Access;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.ICalculation;
using Siemens.Welrator.Safety.Interface.TypeSystem;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class UdtInterfaceDefinitionSignatureCalculator : IUdtInterfaceSignatureCalculator
    {
        #region Private fields

        private readonly IInterfaceMemberDescriptionBuild m_DescriptionBuild;
        protected readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// Supplies the DataMemberConverter used to turn leaf values into strings and the
        /// DataTypeMapper used for named-value-type base identifiers.
        /// </summary>
        protected IBlockInterfaceSignatureCalculatorInternal BlockInterfaceSignatureCalculator { get; }
        #endregion


        #region Construction

        public UdtInterfaceDefinitionSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator,
            IDataMemberResolver dataMemberResolver,
            IInterfaceMemberDescriptionBuild descriptionBuild)
        {
            // Each dependency is checked here, so any null argument throws ArgumentNullException
            // and later members can use the fields without checks.
            BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator ?? throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculator));
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            m_DescriptionBuild = descriptionBuild ?? throw new ArgumentNullException(nameof(descriptionBuild));
        }
        #endregion


        #region IUdtInterfaceSignatureCalculator members

        public IFSignatureValue CalculateUdtInterfaceSignature(IFSignatureCrc crcCalculator, IUdt udt, IValueDatas blockValues)
        {
            // The CRC continues from whatever the passed calculator already holds, so the returned
            // value also covers anything hashed before this call; member values are not hashed
            // because withValues keeps its default of false.
            CalculateUdtInterfaceSignatureInternal(crcCalculator, udt.UdtCompileInterface.Children, blockValues);
            return crcCalculator.CurrentValue;
        }

        /// <summary>
        /// This implementation calls recursively the interface signature to replace udt data member by appropriate values
        /// </summary>
        public IFSignatureValue CalculateUdtInterfaceSignature(IFSignatureCrc crcCalculator, ICompileInterfaceMember udtMember, IValueDatas blockValues)
        {
            // Same walk as the UDT overload, but it starts from the children of a single member
            // instead of a whole UDT interface.
            CalculateUdtInterfaceSignatureInternal(crcCalculator, udtMember.Children, blockValues);
            return crcCalculator.CurrentValue;
        }

        private void CalculateUdtInterfaceSignatureInternal(IFSignatureCrc crcCalculator,
            IEnumerable<ICompileInterfaceMember> udtChildren,
            IValueDatas blockValues,
            bool withValues = false)
        {
            foreach (var udtMemberChild in udtChildren)
            {
                // Children are processed strictly in enumeration order, and that order is part of
                // the signature.
                CalculateNestedTypeInterfaceSignatureForMember(udtMemberChild, crcCalculator, blockValues, withValues);
            }
        }

        public IFSignatureValue CalculateUdtInterfaceSignatureWithValue(IFSignatureCrc crcCalculator, IUdt udt, IValueDatas blockValues)
        {
            // This is the only entry point that passes true, which makes every leaf resolve its
            // data member and hash its value string as well.
            CalculateUdtInterfaceSignatureInternal(crcCalculator, udt.UdtCompileInterface.Children, blockValues, true);
            return crcCalculator.CurrentValue;
        }

        protected virtual bool CalculateNestedTypeInterfaceSignatureForMember(ICompileInterfaceMember member, IFSignatureCrc crcCalculator, IValueDatas blockValues, bool withValues = false)
        {
            // Only members in struct context recurse here; anything else, including members that
            // fail this check, is hashed as a single leaf.
            if (member.AreYouA(DataMemberContext.Struct))
            {
                (IValueDatas nestedValues, IValueData udtInterfaceValue) = CreateNestedTypeValueDatas(member, crcCalculator, withValues);

                foreach (var memberChild in member.Children)
                {
                    // Children write into nestedValues, which CreateNestedTypeValueDatas already
                    // attached to this member's value data, rather than into the parent's
                    // blockValues.
                    CalculateNestedTypeInterfaceSignatureForMember(memberChild, crcCalculator, nestedValues, withValues);
                }
                // The description reuses the name that CreateNestedTypeValueDatas hashed, so the
                // value tree and the CRC refer to the same type name.
                blockValues.Add(udtInterfaceValue, MakeDescription(InterfaceMemberValueType.Udt, GetNameAndValueDataTypeOfNestedType(member).name));
            }
            else
            {
                AddUdtMemberToCrc(member, ref crcCalculator, withValues, blockValues);
            }
            // Returns true on every path.
            return true;
        }

        protected (IValueDatas nestedTypeValueDatas, IValueData udtInterfaceValue) CreateNestedTypeValueDatas(IInterfaceMember member, IFSignatureCrc crcCalculator, bool withValues = false)
        {
            (string typeName, ValueDataType valueDataType) = GetNameAndValueDataTypeOfNestedType(member);
            // Type name is hashed before member name, the reverse of the leaf order in
            // AddUdtMemberToCrc, so the two member kinds feed different sequences into the CRC.
            crcCalculator.CalcFuncSigCRC_NextValue(typeName);
            crcCalculator.CalcFuncSigCRC_NextValue(member.Name);

            //Udt signature:
            IValueDatas nestedTypeValueDatas = new ValueDatas();
            IValueData udtInterfaceValue = ValueData.Create(valueDataType);
            // For a UDT member whose Udt.Name is T, whose UdtName is U and whose name is m, the
            // CRC receives T, m, U and then every child of U's interface in order.
            if (member.IsUdt)
            {
                //nested Udt (-within Udt) or nested Array(of Udt) (-within Udt)
                IValueDatas interval = new ValueDatas();
                IValueData interfaceValue = ValueData.Create(valueDataType);
                // interfaceValue first receives the UdtName as a type element and then the
                // expanded children; interval wraps it and is attached to udtInterfaceValue before
                // the type, name and nested-container elements added below.
                AddSingleValue(member.Udt.UdtName, interfaceValue, MakeDescription(InterfaceMemberValueType.Type, typeName));
                crcCalculator.CalcFuncSigCRC_NextValue(member.Udt.UdtName);//we have to ensure that every possible(Udt)-type would produce another crc value. 
                interval.Add(interfaceValue, MakeDescription(InterfaceMemberValueType.Interval, typeName));
                IValueDatas udtDatas = new ValueDatas();
                // The UDT definition is expanded into a separate udtDatas container, with the
                // caller's withValues flag passed through, so nested leaves hash values exactly
                // when the outer walk does.
                CalculateUdtInterfaceSignatureInternal(crcCalculator, member.Udt.UdtCompileInterface.Children, udtDatas, withValues);
                AddSingleValue(udtDatas, interfaceValue, MakeDescription(InterfaceMemberValueType.Interval, typeName));
                AddSingleValue(interval, udtInterfaceValue, MakeDescription(InterfaceMemberValueType.Interval, typeName));
            }

            //nested member type in NestedTypes - Udt, Udt within Udt, Array, Array if Udt within Udt, Struct, MultiInstance, NVT
            AddSingleValue(member.IsUdt ? member.Udt.UdtName : typeName, udtInterfaceValue, MakeDescription(InterfaceMemberValueType.Type, typeName));//Add type
            AddSingleValue(member.Name, udtInterfaceValue, MakeDescription(InterfaceMemberValueType.Name, typeName));//Add name
            AddSingleValue(nestedTypeValueDatas, udtInterfaceValue, MakeDescription(InterfaceMemberValueType.ValDataType, typeName));//Add value type VariantClass.UserDataType

            return (nestedTypeValueDatas, udtInterfaceValue);
        }


        /// <summary>
        /// Checks UDT, then Array, then MultiInstance, and the first match wins; every other member
        /// falls back to Struct with TypeData.DisplayName as its name.
        /// </summary>
        protected (string name, ValueDataType type) GetNameAndValueDataTypeOfNestedType(IInterfaceMember member)
        {
            (string name, ValueDataType type) nestedTypeTuple;
            if (member.AreYouA(DataMemberContext.UDT))
            {
                nestedTypeTuple = (member.Udt.Name, ValueDataType.Udt);
            }
            else if (member.AreYouA(DataMemberContext.Array))
            {
                nestedTypeTuple = (member.ArrayName, ValueDataType.Array);
            }
            else if (member.AreYouA(DataMemberContext.MultiInstance))
            {
                nestedTypeTuple = (member.MultiInstanceBlock.Name, ValueDataType.MultiInstance);
            }
            else
            {
                nestedTypeTuple = (member.TypeData.DisplayName, ValueDataType.Struct);
            }

            return nestedTypeTuple;
        }

        private void AddUdtMemberToCrc(IInterfaceMember member, ref IFSignatureCrc crcCalculator, bool bWithValue, IValueDatas blockValues)
        {
            string typeName = GetTypeName(member);
            string scaleValue = string.Empty;

            // Leaf order in the CRC is name, type and then, only when values are requested, the
            // value string.
            crcCalculator.CalcFuncSigCRC_NextValue(member.Name);
            crcCalculator.CalcFuncSigCRC_NextValue(typeName);

            if (bWithValue)
            {
                IFDataMember dataMember = m_DataMemberResolver.ResolveDataMember(member);
                // The value is read as a long and converted according to the operand type, and it
                // is upper-cased with the invariant culture so the hashed text stays the same
                // under any current culture.
                scaleValue = BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(dataMember.TypeData.OperandType, dataMember.GetValue<long>()).ToUpper(CultureInfo.InvariantCulture);
                crcCalculator.CalcFuncSigCRC_NextValue(scaleValue);
            }

            IValueData variant = ValueData.Create(ValueDataType.Primitive);
            AddSingleValue(member.Name, variant, MakeDescription(InterfaceMemberValueType.Name, member.Name));//Variant can be any interface member: Itf.ValueMemberType.NAME
            AddSingleValue(typeName, variant, MakeDescription(InterfaceMemberValueType.Type, member.Name));//Variant can be any interface member: Itf.ValueMemberType.TYPE
            if (bWithValue)
            {
                // The value element is only present when values were requested, so the shape of
                // the leaf's value data depends on the flag.
                AddSingleValue(scaleValue, variant, MakeDescription(InterfaceMemberValueType.Value, member.Name));//Variant can be any interface member: Itf.ValueMemberType.VALUE
            }
            // Each leaf adds exactly one primitive entry to the container it was given, which is
            // the nested container when the leaf sits inside a struct.
            blockValues.Add(variant, MakeDescription(InterfaceMemberValueType.Name, member.Name));//Itf.ValueMemberType.PRIMITIVE_ELEM_DICT
        }
        #endregion

        #region protected members

        public string GetTypeName(IInterfaceMember member)
        {
            // A member that references a named value type hashes DisplayName + "_base_" + the
            // common identifier of its base operand type, for example "Speed_base_X" when the
            // identifier is X, so a named type and its base type both affect the signature.
            if (member.TypeData.ReferencesNamedValueType)
            {
                return member.TypeData.DisplayName + "_base_" + BlockInterfaceSignatureCalculator.DataTypeMapper.GetCommonDataTypeIdentifier(member.TypeData.BaseOperandType);
            }
            else
            {
                return member.TypeData.DisplayName;
            }
        }

        protected IMemberDescriptionInfo MakeDescription(InterfaceMemberValueType memberValueType, string partEntity)
        {
            // All descriptions come from the injected builder, which pairs the kind of element
            // with the entity name it belongs to.
            return m_DescriptionBuild.CreateInterfaceMemberPartInfo(memberValueType, partEntity);
        }

        protected void AddSingleValue(object elem, IValueData valueData, IMemberDescriptionInfo descriptionInfo)
        {
            // Each call wraps one element with its description and appends it to valueData; an
            // element may be a string or a whole nested container.
            valueData.AddDataElement(ValueDataElement.Create(elem, descriptionInfo));
        }
        #endregion
    }
}
