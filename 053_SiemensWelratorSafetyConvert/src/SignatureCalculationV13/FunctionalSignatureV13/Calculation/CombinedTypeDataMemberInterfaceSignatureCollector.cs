/*
 * Builds the signature entry for multi-instance members and provides a shared helper that its
 * struct subclass uses. Collecting the instance's children is delegated to the block calculator,
 * which writes into a local list. If compensation data is registered under the version GUID of the
 * instance's library block, zero padding bytes and a compensation value are attached to that list.
 * The list is then wrapped, with section and position, into one MultiInstance entry added to the
 * caller's list. AddSubMemberIfSet turns a named member value into a primitive name/type/value
 * entry and ignores unset values.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.BlockInterface;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using System.Globalization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal class CombinedTypeDataMemberInterfaceSignatureCollector : ElementaryDataMemberInterfaceSignatureCollector
    {
        #region Private fields
        /// <summary>
        /// Created on first use through the calculator's signature factory, then reused for every
        /// later member handled by this collector instance.
        /// </summary>
        private IInterfaceCompensationValueProvider m_InterfaceCompensationValueProvider;
        private IInterfaceCompensationValueProvider InterfaceCompensationValueProvider
        {
            get
            {
                return m_InterfaceCompensationValueProvider ?? (m_InterfaceCompensationValueProvider = m_BlockInterfaceSignatureCalculator.FSignatureFactory.GetInterfaceCompensationValueProvider());
            }
        }

        #endregion
        #region Constructor
        public CombinedTypeDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild descriptionVisualization)
            : base(blockInterfaceSignatureCalculator, descriptionVisualization)
        {
        }
        #endregion

        #region IDataMemberInterfaceSignatureCollectorInternal members
        public override bool IsOfCombinedType
        {
            get { return true; }
        }

        public override void CollectForInterfaceSignature(IFDataMember fDataMember, ICompileInterfaceMember compileInterfaceMember, uint interfacePos,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
            bool onlyExplicitValues, ValueDatas blockValues)
        {
            ValueDatas valueDataList = new ValueDatas();
            // Fills the local list rather than blockValues, so the instance's children end up
            // nested inside the entry built below.
            m_BlockInterfaceSignatureCalculator.CalculateForMultiInstance(fDataMember, compileInterfaceMember, interfaceMemberRelevancyChecker, onlyExplicitValues, valueDataList);

            // Must run after the children are collected, because any padding entry is appended
            // behind the children's values in the same list.
            CheckForCompensation(compileInterfaceMember, valueDataList);

            IValueData valueData = ValueData.Create(ValueDataType.MultiInstance);
            AddSingleValue(compileInterfaceMember.Section.ToString(), valueData, MakeDescription(InterfaceMemberValueType.Section, compileInterfaceMember.Name));
            AddSingleValue(interfacePos, valueData, MakeDescription(InterfaceMemberValueType.Position, compileInterfaceMember.Name));
            AddSingleValue(valueDataList, valueData, MakeDescription(InterfaceMemberValueType.Value, compileInterfaceMember.Name));

            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.MultiInstance, compileInterfaceMember.Name));
        }
        /// <summary>
        /// A null or empty value adds nothing, so an unset member leaves no trace in the signature.
        /// Otherwise one Primitive entry is added holding the member name, its type name from the
        /// calculator, and the value, in that order.
        /// </summary>
        protected void AddSubMemberIfSet(ICompileInterfaceMember member, string value,
            ValueDatas blockValues)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string type = m_BlockInterfaceSignatureCalculator.GetTypeName(member);
                IValueData valueData = ValueData.Create(ValueDataType.Primitive);
                AddSingleValue(member.Name, valueData, MakeDescription(InterfaceMemberValueType.Name, member.Name));
                AddSingleValue(type, valueData, MakeDescription(InterfaceMemberValueType.Type, member.Name));
                AddSingleValue(value, valueData, MakeDescription(InterfaceMemberValueType.ConstantValue, member.Name));
                blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.Name, member.Name));
            }
        }
        #endregion
        #region Private methods
        private void CheckForCompensation(ICompileInterfaceMember compileInterfaceMember, ValueDatas subValueDatas)
        {
            // Compensation applies only to a member whose owning block is a code block and whose
            // instance block is an F block with a library-block extension. In any other case the
            // list is left untouched.
            if (compileInterfaceMember.Block is IFCodeBlock
                && compileInterfaceMember.MultiInstanceBlock is IFBlock)
            {
                IFLibraryBlock fLibraryBlock = (compileInterfaceMember.MultiInstanceBlock as IFBlock).FBlockExtension as IFLibraryBlock;
                if (fLibraryBlock != null)
                {
                    IInterfaceCompensationData interfaceCompensationData;
                    // The lookup key is the library block's version GUID as upper-case text,
                    // converted with the invariant culture so that the key does not depend on the
                    // machine's locale.
                    bool foundData = InterfaceCompensationValueProvider
                        .TryGetCompensationData(fLibraryBlock.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture), out interfaceCompensationData);
                    // Data that is found but has no content is handled the same as missing data.
                    if (foundData && interfaceCompensationData.HasContent)
                    {
                        Compensate(compileInterfaceMember, subValueDatas,
                            interfaceCompensationData.CrcByteDelta.Value, interfaceCompensationData.CompensationValue.Value);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// A byteCount of zero or less adds no padding entry, but compensationValue is stored on
        /// the list in every case. For example, a byte delta of 3 appends one Primitive entry
        /// holding three zero bytes, each described as compensation.
        /// </summary>
        private void Compensate(ICompileInterfaceMember compileInterfaceMember, ValueDatas subValueDatas, int byteCount, uint compensationValue)
        {
            if(byteCount > 0)
            {
                IValueData valueData = ValueData.Create(ValueDataType.Primitive);
                for (int i = 0; i < byteCount; i++)
                {
                    valueData.AddDataElement(ValueDataElement.Create((byte)0, MakeDescription(InterfaceMemberValueType.Compensation,compileInterfaceMember.Name)));
                }
                subValueDatas.Add(valueData, MakeDescription(InterfaceMemberValueType.Compensation, compileInterfaceMember.Name));
            }
            subValueDatas.CompensationValue = compensationValue;
        }
        #endregion
    }
}
