/*
 * IFRManagerConfiguration carries one flag, taken from the online-tag-table support of an external
 * feature set or from a plain bool. TagIFRGeneratorFactory pairs TagIFRGenerator with either
 * TagSerializer or ConstantSerializer over the same tag list.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    public sealed class IFRManagerConfiguration : Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IIFRManagerConfiguration
    {
        public bool IsTagTableDownloadEnabled { get; private set; }

        public static IFRManagerConfiguration CreateInstance(IFeatureSetProvider featureSetProvider)
        {
            if (featureSetProvider == null)
            {
                // A null provider gives a configuration whose flag keeps its default of false.
                return new Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IFRManagerConfiguration();
            }

            // The returned feature set is used without a null check.
            var externalFeatureSet = featureSetProvider.GetFeatureSet<IExternalFeatureSet>();

            return new IFRManagerConfiguration
            {
                IsTagTableDownloadEnabled = externalFeatureSet.IsOnlineTagTableSupported,
            };
        }

        public static IFRManagerConfiguration CreateInstance(bool onlineTagTableSupported)
        {
            return new IFRManagerConfiguration
            {
                IsTagTableDownloadEnabled = onlineTagTableSupported,
            };
        }

    }
    public class TagIFRGeneratorFactory
    {
        public IIfrTagGenerator CreateTagGenerator(IEnumerable<IBLTag> tagList)
        {
            var serializer = new TagSerializer();
            var generator = new TagIFRGenerator(serializer, tagList);
            return generator;
        }

        /// <summary>
        /// This differs from CreateTagGenerator only in the serializer, so constants get Constant
        /// access rather than address-based SimpleAccess.
        /// </summary>
        public IIfrTagGenerator CreateConstantGenerator(IEnumerable<IBLTag> tagList)
        {
            var serializer = new ConstantSerializer();
            var generator = new TagIFRGenerator(serializer, tagList);
            return generator;
        }

    }
}
