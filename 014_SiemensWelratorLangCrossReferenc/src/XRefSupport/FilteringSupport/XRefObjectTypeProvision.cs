/*
 * Supplies the cross-reference object-type filter for a single value per object. GetAttributeValue
 * asks a shared utility to classify the browsable object behind the display information.
 * GetDefaultValues builds the full list of selectable object types, each paired with a
 * multilingual display text. Type names come from the resource assembly of each model type's
 * package, found through the scope object's meta model. Member, label and instruction texts come
 * from XRefFilterDisplayTexts. The two methods share no state, and each call builds its values
 * afresh.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
    /// <summary>
    /// Object type filtering capability for the cross-reference.
    /// </summary>
    class XRefObjectTypeProvision : IAttributeProvision<XRefObjectType>, IDefaultValuesProvision<XRefObjectType>
    {
        #region Methods / XRefObjectType
        /// <inheritdoc/>
        public XRefObjectType GetAttributeValue(IDisplayInformation displayInformation)
        {
            // Rejected up front, because GetBrowsable would otherwise dereference null with a less
            // specific error.
            if (displayInformation == null) { throw new ArgumentNullException( "displayInformation" ); }

            // Classification is delegated entirely and returned unchanged, so this provider adds
            // no mapping of its own; the second argument is passed as null.
            XRefObjectType result = Welrator.PlcLanguages.CrossReference.IecplXRefSupportUtil.GetSupportedXRefObjectType(
                displayInformation.GetBrowsable(),
                null);

            return result;
        }

        /// <inheritdoc/>
        public System.Collections.Generic.IReadOnlyList<Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>> GetDefaultValues(ICoreObject scopeObject)
        {
            // The scope object is needed only for its Context.Meta, which locates resource
            // assemblies, so a null scope fails here rather than on the first lookup.
            if (scopeObject == null)
            {
                throw new System.ArgumentException("valid \"scope object\" expected");
            }
            var metaInfo = scopeObject.Context.Meta;
            // Shared resource key for types whose display text is the type's own name: tags,
            // constants and technological data blocks.
            const string csResourceMarkerName = "$this.Name";

            // OB, FB and FC are all code blocks, so the CodeBlockData package's resource assembly
            // is looked up once and reused with three different keys.
            string programResourceAssembly = metaInfo.GetObjectType(CodeBlockData.FullName).Package.ResourceAssembly;
            var obName = MultilingualTextFactory.CreateResourceBased("$this.OB.Name", programResourceAssembly, CodeBlockData.FullName);
            var fbName = MultilingualTextFactory.CreateResourceBased("$this.FB.Name", programResourceAssembly, CodeBlockData.FullName);
            var fcName = MultilingualTextFactory.CreateResourceBased("$this.FC.Name", programResourceAssembly, CodeBlockData.FullName);

            // Each remaining type resolves its own package's resource assembly by full type name.
            // The OcDb entry below takes its text from the DB name key of DataBlockData.
            var ocbsccName = MultilingualTextFactory.CreateResourceBased("$this.DB.Name", metaInfo.GetObjectType(DataBlockData.FullName).Package.ResourceAssembly, DataBlockData.FullName);
            var eamTagName = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, metaInfo.GetObjectType(EAMTZTagData.FullName).Package.ResourceAssembly, EAMTZTagData.FullName);
            var udtName = MultilingualTextFactory.CreateResourceBased("$this.UDT.Name", metaInfo.GetObjectType(UserTypeData.FullName).Package.ResourceAssembly, UserTypeData.FullName);
            var constantsccName = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, metaInfo.GetObjectType(ConstantTagData.FullName).Package.ResourceAssembly, ConstantTagData.FullName);
            var tdbsccName = MultilingualTextFactory.CreateResourceBased(csResourceMarkerName, metaInfo.GetObjectType(TechnologicalDataBlockData.FullName).Package.ResourceAssembly, TechnologicalDataBlockData.FullName);

            // These texts live in this component's own resource class; nameof ties each key to an
            // existing resource property, so a renamed resource breaks the build instead of
            // showing a missing text.
            var brivobex = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_CodeBlockMember), typeof(XRefFilterDisplayTexts));
            var db = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_DataBlockMember), typeof(XRefFilterDisplayTexts));
            var udt = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_UserDataTypeMember), typeof(XRefFilterDisplayTexts));
            var label = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_Label), typeof(XRefFilterDisplayTexts));
            var tag = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_TagMember), typeof(XRefFilterDisplayTexts));
            var instruction = MultilingualTextFactory.CreateResourceBased(nameof(XRefFilterDisplayTexts.XRefFilter_Instruction), typeof(XRefFilterDisplayTexts));
            // The list order is the order handed to the caller. Each SPLXRefObjectType value is
            // cast to XRefObjectType, which keeps its numeric value, so entries line up with the
            // values the classification utility returns.
            var defaultValues = new List<Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>>()
            {
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Ob ,obName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Fb ,fbName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Fc ,fcName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.OcDb ,ocbsccName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Instruction ,instruction),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Tag ,eamTagName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Udt ,udtName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Constant ,constantsccName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Tdb ,tdbsccName),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Label ,label),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Brivobex ,brivobex),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.Db ,db),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.UdtMember ,udt),
                new Automation.XRef.ExtensionContract.XRefSupport.DefaultValue<XRefObjectType>((XRefObjectType)Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType.TagMember ,tag),
            };
            // A new list with 14 entries is returned on every call, so callers cannot affect later
            // results by holding on to one.
            return defaultValues;
        }

        #endregion
    }
}
