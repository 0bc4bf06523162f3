/*
 * Plain failsafe B-signature stored as a "FailsafeBSignature" XML element. It is built either from
 * a descriptor and a value, or from XML. In the XML case the base reads the value, and this
 * constructor rebuilds the descriptor from the Name, FailsafeBSignatureType, TempIndex,
 * ArrayQualifier and LocalConstantName children. ToXmlFunctions lists the children that the base's
 * ObjectToXml writes, each with a "value" attribute.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class PersistedBSignature : PersistedBSignatureBase<IPersistedBSignatureDescriptor, IPersistedBSignature>
    {
        public PersistedBSignature(IPersistedBSignatureDescriptor signatureDescriptor, int signatureValue)
            : base(signatureDescriptor, signatureValue)
        {
        }

        public PersistedBSignature(XElement xElement, IPersistedSignatureDescriptorDeterminer descriptorDeterminer)
            : base(xElement)
        {
            // No range type is written to XML, so a signature read back always gets
            // FailsafeBSignatureRangeType.Default, whatever range it was created with.
            SignatureDescriptorBase = new PersistedBSignatureDescriptor(
                descriptorDeterminer,
                SignatureNameFromXml(xElement),
                SignatureTypeFromXml(xElement), TempIndexFromXml(xElement),
                ArrayQualifierFromXml(xElement), FailsafeBSignatureRangeType.Default,
                LocalConstantNameFromXml(xElement));
        }

        protected override string ElementName
        {
            get { return "FailsafeBSignature"; }
        }
        protected override IEnumerable<KeyValuePair<string, System.Func<IPersistedBSignature, object>>> ToXmlFunctions
        {
            get
            {
                // The yield order is the order in which child elements are written.
                yield return new KeyValuePair<string, System.Func<IPersistedBSignature, object>>("BSignatureValue", s => s.BSignatureValue);
                yield return new KeyValuePair<string, System.Func<IPersistedBSignature, object>>("TempIndex", s => s.TempIndex);
                yield return new KeyValuePair<string, System.Func<IPersistedBSignature, object>>("Name", s => s.SignatureName);
                yield return new KeyValuePair<string, System.Func<IPersistedBSignature, object>>("ArrayQualifier", s => s.ArrayQualifier);
                // The base skips this entry when the definition has no local constant name, so
                // this lambda only runs when a name exists. On reading, a missing child gives the
                // default definition.
                yield return new KeyValuePair<string, System.Func<IPersistedBSignature, object>>("LocalConstantName", s => s.LocalConstantDefinition.LocalConstantName);
                yield return new KeyValuePair<string, System.Func<IPersistedBSignature, object>>("FailsafeBSignatureType", s => s.SignatureType);
            }
        }
    }
}
