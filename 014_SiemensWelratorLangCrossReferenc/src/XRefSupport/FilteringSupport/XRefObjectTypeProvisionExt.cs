/*
 * Extends the object-type filter so one object can report more than one type. GetAttributeValue
 * returns a list whose first element is the shared utility's classification. When that
 * classification is Tag, the tag's business logic is queried for its operand range. IsIQM_Tag maps
 * that range to an input, output or memory tag type, which is appended as a second element.
 * GetDefaultValues offers the same display list as the single-value provider, plus entries for
 * those three tag kinds and a Step7Types entry. As a result, every type GetAttributeValue can
 * produce has a selectable filter value.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices.Library.Model;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
    /// <summary>
    /// Object type filtering capability for the cross-reference, including input, output and memory tags.
    /// </summary>
    class XRefObjectTypeProvisionExt : IAttributeProvision<IList<XRefObjectType>>, IDefaultValuesProvision<XRefObjectType>
    {
        #region Methods / XRefObjectType

        /// <inheritdoc/>
        public IList<XRefObjectType> GetAttributeValue(IDisplayInformation displayInformation)
        {
            // Checked before GetBrowsable, whose result is needed twice: for classification and,
            // for tags, as the core object that reaches the tag service.
            if (displayInformation == null) { throw new ArgumentNullException("displayInformation"); }
            IBrowsable browsable = displayInformation.GetBrowsable();
            XRefObjectType result = Welrator.PlcLanguages.CrossReference.IecplXRefSupportUtil.GetSupportedXRefObjectType(
                browsable,
                null);
            // The base classification always comes first, so the list has one element, or two for
            // tags whose operand range maps to a tag kind.
            List<XRefObjectType> resultList = new List<XRefObjectType> { result };
            // Only a Tag classification triggers the business-logic lookup; every other result
            // returns the single-element list.
            if (result == (XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Tag)
            {
                // The browsable is cast to ICoreObject to reach its service provider, and the
                // business logic is fetched by service name and cast to IBLTag. If either cast
                // does not hold, an InvalidCastException propagates to the caller.
                IBLTag blTag = (IBLTag)ServiceProviderHelper.AccessService<Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector>((ICoreObject)browsable).GetBusinessLogic("Siemens.Automation.DomainServices.TagService");
                // The result variable is reused as the out argument. The base Tag value is already
                // in the list, so nothing is lost. For example, operand range 2 gives the list
                // [Tag, PlcOutputTag].
                if (IsIQM_Tag(blTag, out result))
                {
                    resultList.Add(result);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Reads the tag's operand range and reports whether it maps to one of the three tag kinds.
        /// The kind is returned through xrefObjectType.
        /// </summary>
        private bool IsIQM_Tag(IBLTag blTag, out XRefObjectType xrefObjectType)
        {
            // The out parameter must be set on every path, including the false returns for ranges
            // 4 and 5, so it starts as Unspecified.
            xrefObjectType = XRefObjectType.Unspecified;
            // The decimal value of the OperandRange category of the tag's logical address
            // descriptor selects the case below.
            int iqm_Type = blTag.LogicalAddressDescriptor.GetDecimalValueByCategory("OperandRange");
            switch (iqm_Type)
            {
                // Ranges 1, 2 and 3 map one-to-one to the input, output and memory tag types
                // offered in GetDefaultValues.
                case 1:
                    xrefObjectType = (XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.PlcInputTag;
                    return true;
                case 2:
                    xrefObjectType = (XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.PlcOutputTag;
                    return true;
                case 3:
                    xrefObjectType = (XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.PlcMemoryTag;
                    return true;
                // Ranges 4 and 5 are accepted without an extra type, so the caller keeps only the
                // Tag entry for such tags.
                case 4:
                case 5:
                    return false;
                // Any other range throws. The exception passes through GetAttributeValue, so a tag
                // with an unmapped range fails classification until a case is added here.
                default:
                    throw new InvalidOperationException($"Unknown operand range {iqm_Type}");
            }
        }

        /// <inheritdoc/>
        public System.Collections.Generic.IReadOnlyList<Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>> GetDefaultValues(ICoreObject scopeObject)
        {
            // A null scope is rejected because Context.Meta below is needed to find the resource
            // assemblies for the model type names.
            if (scopeObject == null)
            {
                throw new System.ArgumentException("valid \"scope object\" expected");
            }
            var metaInfo = scopeObject.Context.Meta;
            const string csResourceMarkerName = "$this.Name";

            // One resource assembly serves all three code block kinds, which differ only by
            // resource key.
            string programResourceAssembly = metaInfo.GetObjectType(CodeBlockData.FullName).Package.ResourceAssembly;
            var obName = MultilingualTextFactory.CreateResourceBased("$this.OB.Name", programResourceAssembly, CodeBlockData.FullName);
            var fbName = MultilingualTextFactory.CreateResourceBased("$this.FB.Name", programResourceAssembly, CodeBlockData.FullName);
            var fcName = MultilingualTextFactory.CreateResourceBased("$this.FC.Name", programResourceAssembly, CodeBlockData.FullName);

            var ocbsccName = MultilingualTextFactory.CreateResourceBased("$this.DB.Name", metaInfo.GetObjectType(DataBlockData.FullName).Package.ResourceAssembly, DataBlockData.FullName);
            var eamTagName = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, metaInfo.GetObjectType(EAMTZTagData.FullName).Package.ResourceAssembly, EAMTZTagData.FullName);
            // The three tag-kind texts come from this component's resources and correspond
            // one-to-one to the values IsIQM_Tag can produce.
            var plcInputTagName = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_PlcInputTag), typeof(XRefFilterDisplayTexts));
            var plcOutputTagName = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_PlcOutputTag), typeof(XRefFilterDisplayTexts));
            var plcMemoryTagName = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_PlcMemoryTag), typeof(XRefFilterDisplayTexts));
            var udtName = MultilingualTextFactory.CreateResourceBased("$this.UDT.Name", metaInfo.GetObjectType(UserTypeData.FullName).Package.ResourceAssembly, UserTypeData.FullName);
            var constantsccName = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, metaInfo.GetObjectType(ConstantTagData.FullName).Package.ResourceAssembly, ConstantTagData.FullName);
            var tdbsccName = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, metaInfo.GetObjectType(TechnologicalDataBlockData.FullName).Package.ResourceAssembly, TechnologicalDataBlockData.FullName);

            var brivobex = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_CodeBlockMember), typeof(XRefFilterDisplayTexts));
            var db = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_DataBlockMember), typeof(XRefFilterDisplayTexts));
            var udt = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_UserDataTypeMember), typeof(XRefFilterDisplayTexts));
            var label = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_Label), typeof(XRefFilterDisplayTexts));
            var tag = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_TagMember), typeof(XRefFilterDisplayTexts));
            var instruction = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_Instruction), typeof(XRefFilterDisplayTexts));
            // This text uses the shared name key, resolved against the resources of
            // VersionObjectBase's type rather than a model package assembly.
            var step7Types = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, typeof(VersionObjectBase));
            // The tag-kind entries follow Tag directly, so they appear next to it in the order
            // given to the caller. Otherwise the order matches the single-value provider, with
            // Step7Types at the end.
            var defaultValues = new List<Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>>()
            {
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Ob ,obName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Fb ,fbName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Fc ,fcName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.OcDb ,ocbsccName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Instruction ,instruction),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Tag ,eamTagName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.PlcInputTag ,plcInputTagName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.PlcOutputTag ,plcOutputTagName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.PlcMemoryTag ,plcMemoryTagName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Udt ,udtName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Constant ,constantsccName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Tdb ,tdbsccName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Label ,label),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Brivobex ,brivobex),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Db ,db),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.UdtMember ,udt),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.TagMember ,tag),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Step7Types ,step7Types),
            };
            // A fresh list of 18 entries is returned per call: the 14 of the single-value provider
            // plus the three tag kinds and Step7Types.
            return defaultValues;
        }
        #endregion
    }
}
