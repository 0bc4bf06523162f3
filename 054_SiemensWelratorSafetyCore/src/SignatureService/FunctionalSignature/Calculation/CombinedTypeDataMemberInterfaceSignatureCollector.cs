/*
 * Builds the signature entry for an interface member that holds a multi-instance of another block.
 * The block calculator is asked for the nested block's values, which are collected into a separate
 * list. Zero padding and a compensation value are added to that list when the multi-instance block
 * carries library compensation data. Section, offset and the nested list are then wrapped into one
 * MultiInstance value appended to the block's values. Subclasses reuse the wrapping helpers and
 * AddSubMemberIfSet to add name, type and value entries for members.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.UdtSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Provides functionality to collect the data for the data member interface signature of <see cref="ICompileInterfaceMemberStruct"/> or <see cref="ICompileInterfaceMemberUdt"/>.
    /// </summary>
    internal class CombinedTypeDataMemberInterfaceSignatureCollector : ElementaryDataMemberInterfaceSignatureCollector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CombinedTypeDataMemberInterfaceSignatureCollector"/> class.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Reference to the interface signature <see cref="BlockInterfaceSignatureCalculator"/>
        /// from where the data collecting is invoked.</param>
        /// <param name="descriptionVisualization">For creating descriptions</param>
        public CombinedTypeDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator,
            Siemens.Welrator.Safety.Interface.IInterfaceMemberDescriptionBuild descriptionVisualization)
            : base(blockInterfaceSignatureCalculator, descriptionVisualization)
        {
        }

        /// <see cref="IInterfaceMemberSignatureCollector.IsOfCombinedType"/>
        public override bool IsOfCombinedType
        {
            get
            {
                // Fixed to true here; the struct subclass shown keeps this value.
                return true;
            }
        }

        /// <see cref="IInterfaceMemberSignatureCollector.CollectForInterfaceSignature"/>
        public override void CollectForInterfaceSignature(IBisCalculationData bisCalculationData, uint interfacePos,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
            bool onlyExplicitValues,
            ValueDatas blockValues)
        {
            // A separate list keeps the nested block's values apart from the caller's, so padding
            // and the compensation value affect only this member and the list can be nested as a
            // single entry.
            var compiledMultiinstanceValueData = new ValueDatas();
            // The nested block's members go through the same relevancy checker and explicit-value
            // setting as the outer block.
            m_BlockInterfaceSignatureCalculator.CalculateForMultiInstance(bisCalculationData,
                interfaceMemberRelevancyChecker,
                onlyExplicitValues,
                compiledMultiinstanceValueData);

            // Runs after the nested calculation so that any padding is appended behind the nested
            // values, and before the list is wrapped below.
            CheckForCompensation(bisCalculationData.CompileInterfaceMember, compiledMultiinstanceValueData);

            IValueData multiInstanceValueData = ValueData.Create(ValueDataType.MultiInstance);
            // The order of these three calls fixes the order inside the MultiInstance value:
            // section, then offset, then the nested list.
            AddSingleValue(bisCalculationData.GetSection(),
                multiInstanceValueData, MakeDescription(InterfaceMemberValueType.Section, bisCalculationData.CompileInterfaceMember.Name));
            AddSingleValue(interfacePos,
                multiInstanceValueData, MakeDescription(InterfaceMemberValueType.Offset, bisCalculationData.CompileInterfaceMember.Name));
            // The nested list is stored under the Compensation description, including any padding
            // and compensation value set above.
            AddSingleValue(compiledMultiinstanceValueData,
                multiInstanceValueData, MakeDescription(InterfaceMemberValueType.Compensation, bisCalculationData.CompileInterfaceMember.Name));

            blockValues.Add(multiInstanceValueData, MakeDescription(InterfaceMemberValueType.MultiInstance, bisCalculationData.CompileInterfaceMember.Name));
        }

        /// <summary>
        /// Adds the <see cref="IBisCalculationData.CompileInterfaceMember"/> Value of <paramref name="bisCalculationData"/> to <paramref name="blockValues"/> if it is not null or empty.
        /// </summary>
        /// <param name="bisCalculationData"><see cref="IBisCalculationData"/> which Value should be added to <paramref name="blockValues"/> if it is not null or empty.</param>
        /// <param name="value">The value of <paramref name="bisCalculationData"/>, which should be added to <paramref name="blockValues"/> if it is not null or empty.</param>
        /// <param name="blockValues">OUT - <see cref="IValueDatas"/> of the interface-signature-calculation to which the collected Values should be written including their description.</param>
        /// <returns>True if the member was not empty.</returns>
        protected bool AddSubMemberIfSet(IBisCalculationData bisCalculationData, string value, IValueDatas blockValues)
        {
            // A null or empty value adds nothing and returns false, so unset sub-members leave no
            // trace in the signature.
            if (!String.IsNullOrEmpty(value))
            {
                string typeName = bisCalculationData.GetTypeName();

                // One Primitive entry holds name, type and value, in that order.
                IValueData subMemberValueData = ValueData.Create(ValueDataType.Primitive);
                AddSingleValue(bisCalculationData.GetName(),
                    subMemberValueData,
                    MakeDescription(InterfaceMemberValueType.Name, bisCalculationData.CompileInterfaceMember.Name));
                AddSingleValue(typeName,
                    subMemberValueData,
                    MakeDescription(InterfaceMemberValueType.Type, bisCalculationData.CompileInterfaceMember.Name));
                AddSingleValue(value,
                    subMemberValueData,
                    MakeDescription(InterfaceMemberValueType.DefaultValue, bisCalculationData.CompileInterfaceMember.Name));

                // The whole triple is described with the Name value type, the same as its first
                // element.
                blockValues.Add(subMemberValueData, MakeDescription(InterfaceMemberValueType.Name, bisCalculationData.CompileInterfaceMember.Name));

                return true;
            }
            return false;
        }

        /// <summary>
        /// Cache for the provider; it stays null until a library block is actually checked for
        /// compensation.
        /// </summary>
        private IInterfaceCompensationValueProvider m_InterfaceCompensationValueProvider;

        private IInterfaceCompensationValueProvider InterfaceCompensationValueProvider
        {
            get
            {
                // Fetched from the factory on first use and reused afterwards.
                return m_InterfaceCompensationValueProvider ?? (m_InterfaceCompensationValueProvider = m_BlockInterfaceSignatureCalculator.FSignatureFactory.GetInterfaceCompensationValueProvider());
            }
        }

        private void CheckForCompensation(ICompileInterfaceMember compileInterfaceMember, ValueDatas subValueDatas)
        {
            // Compensation applies only when the member belongs to an IFCodeBlock and its
            // multi-instance block is an IFBlock; in every other case the values stay unchanged.
            if (compileInterfaceMember.Block is IFCodeBlock &&
                compileInterfaceMember.MultiInstanceBlock is IFBlock)
            {
                // Only blocks whose extension is an IFLibraryBlock can have compensation data.
                var libraryBlock = ((IFBlock)compileInterfaceMember.MultiInstanceBlock).FBlockExtension as IFLibraryBlock;

                if (libraryBlock != null)
                {
                    IInterfaceCompensationData interfaceCompensationData;
                    // The lookup key is the library version GUID in invariant upper case. A
                    // missing entry, or one with no content, leaves the values untouched.
                    if (InterfaceCompensationValueProvider.TryGetCompensationData(libraryBlock.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture), out interfaceCompensationData)
                        && interfaceCompensationData.HasContent)
                    {
                        Compensate(compileInterfaceMember, subValueDatas, interfaceCompensationData.CrcByteDelta.Value, interfaceCompensationData.CompensationValue.Value);
                    }
                }
            }
        }

        private void Compensate(ICompileInterfaceMember compileInterfaceMember, ValueDatas subValueDatas, int byteCount, uint compensationValue)
        {
            // With byteCount 3, one Primitive entry holding three zero bytes is added. With zero
            // or a negative count, no padding is added, but the compensation value below is still
            // set.
            if (byteCount > 0)
            {
                IValueData elementValue = ValueData.Create(ValueDataType.Primitive);
                for (int compensationByte = 0; compensationByte < byteCount; compensationByte++)
                {
                    elementValue.AddDataElement(ValueDataElement.Create((byte)0, MakeDescription(InterfaceMemberValueType.Padding, compileInterfaceMember.Name)));
                }

                subValueDatas.Add(elementValue, MakeDescription(InterfaceMemberValueType.Padding, compileInterfaceMember.Name));
            }
            // Set even when no padding was added.
            subValueDatas.CompensationValue = compensationValue;
        }
    }
}
