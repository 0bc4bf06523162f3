/*
 * Wraps one B-signature together with the block it belongs to and derives the texts a search
 * result shows: name, location, type and local constant name. Several properties check the
 * signature's runtime interfaces. Fixed signatures add interface naming and their fixed type,
 * persisted ones expose a local constant name, and deferred ones get an instance marker.
 * ObjectToXml serialises the signature by choosing an element name from its kind and then writing
 * the first matching attribute list from XmlAttributeFunctions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureFinderResult : IBSignatureFinderResult
    {
        public BSignatureFinderResult(IOfflineBlockBase block, IBSignature signature)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (signature == null)
            {
                throw new ArgumentNullException(nameof(signature));
            }

            Block = block;
            m_Signature = signature;
        }

        /// <summary>
        /// A deferred signature named "X" gives "X[Instance]"; every other signature type gets no
        /// suffix.
        /// </summary>
        public string Name => $"{SignatureName}{DeferredType}";


        /// <summary>
        /// Gives an empty string both for signatures that are not persisted and for persisted ones
        /// whose definition reports no local constant name.
        /// </summary>
        public string LocalConstantName => m_Signature is IPersistedBSignature persitedSignature
                                                                          ? (persitedSignature.LocalConstantDefinition.HasLocalConstantName == false
                                                                                ? ""
                                                                                : persitedSignature.LocalConstantDefinition.LocalConstantName)
                                                                          : "";


        /// <summary>
        /// Null when the signature is not a fixed one; every reader below checks for null before
        /// using it.
        /// </summary>
        private IFixedBSignature FixedBSignature => m_Signature as IFixedBSignature;

        public int Value => m_Signature.BSignatureValue;

        public int TempIndex => m_Signature.TempIndex;

        /// <summary>
        /// The helpers always start here with isFirst true and isArrayStarted false, so a non-array
        /// signature gives an empty string and an array element gives "[qualifier]".
        /// </summary>
        public string Location => GetLocation(m_Signature.SignatureType, true, false);

        private string GetLocation(FailsafeBSignatureType signatureType, bool isFirst, bool isArrayStarted)
        {
            if (signatureType == FailsafeBSignatureType.ArrayElement)
            {
                // Array elements show their qualifier in brackets, so qualifier 3 gives "[3]",
                // followed by an opening bracket only when isArrayStarted is true.
                return $"[{m_Signature.ArrayQualifier}]{GetArrayFinish(isArrayStarted)}";
            }

            return $"{GetLocationName(signatureType, isFirst)}{GetArrayFinish(isArrayStarted)}";
        }

        private string GetLocationName(FailsafeBSignatureType signatureType, bool isFirst)
        {
            // The first segment carries no type label; any later segment shows its type in
            // parentheses, such as "(Deferred)".
            return isFirst == true ? "" : $"({signatureType})";
        }

        private string GetArrayFinish(bool isArrayStarted)
        {
            return isArrayStarted ? "[" : "";
        }

        public IOfflineBlockBase Block { get; }


        /// <summary>
        /// For a fixed signature the FixedType read through IFixedBSignature follows the signature
        /// type after a single space.
        /// </summary>
        public string SignatureType => $"{m_Signature.SignatureType}{(FixedBSignature != null ? " " + FixedBSignature.FixedType : "")}";

        private string DeferredType => m_Signature.SignatureType == FailsafeBSignatureType.Deferred ? "[Instance]" : "";

        private string SignatureName
        {
            get
            {
                string signatureName = m_Signature.SignatureName;
                if (FixedBSignature != null)
                {
                    // The name read through IBSignature becomes the outer part and the name read
                    // through IFixedBSignature the inner part, so "A" and "B" give "A (Interface
                    // =B)"; an empty outer name leaves just "B".
                    signatureName = $"{((!string.IsNullOrEmpty(signatureName)) ? $"{signatureName} (Interface =" : "")}" +
                        $"{FixedBSignature.SignatureName}{((!string.IsNullOrEmpty(signatureName)) ? ")" : "")}";
                }
                return signatureName;
            }
        }


        /// <summary>
        /// Maps a signature interface to the child element names and value readers used by
        /// AddElements. The specific interfaces come before IBSignature because AddElements stops
        /// at the first key the signature implements. A reader casts to its own key's interface,
        /// which holds because it is only applied to a signature that implements that key.
        /// </summary>
        protected IDictionary<Type, IEnumerable<Tuple<string, Func<IBSignature, object>>>> XmlAttributeFunctions { get; } = new Dictionary<Type, IEnumerable<Tuple<string, Func<IBSignature, object>>>>()
        {
            {typeof(IPropagationExpectationSignature), new List<Tuple<string, Func<IBSignature, object>>>()
            {
                new Tuple<string, Func<IBSignature, object>>("BSignatureValue", s => s.BSignatureValue),
                new Tuple<string, Func<IBSignature, object>>("ExpectationIndex", s => ((IPropagationExpectationSignature)s).ExpectationIndex)
            }
            },
            {typeof(IFixedBSignature), new List<Tuple<string, Func<IBSignature, object>>>()
            {
                new Tuple<string, Func<IBSignature, object>>("BSignatureValue", s => s.BSignatureValue),
                new Tuple<string, Func<IBSignature, object>>("Name", s => s.SignatureName),
                new Tuple<string, Func<IBSignature, object>>("ArrayQualifier", s => s.ArrayQualifier),
                new Tuple<string, Func<IBSignature, object>>("FailsafeBSignatureType", s => s.SignatureType),
                new Tuple<string, Func<IBSignature, object>>("FailsafeFixedBSignatureType", s => (s as IFixedBSignature)?.FixedType.ToString() ?? "")
            }
            },
            {typeof(IBSignature), new List<Tuple<string, Func<IBSignature, object>>>()
            {
                new Tuple<string, Func<IBSignature, object>>("BSignatureValue", s => s.BSignatureValue),
                new Tuple<string, Func<IBSignature, object>>("Name", s => s.SignatureName),
                new Tuple<string, Func<IBSignature, object>>("ArrayQualifier", s => s.ArrayQualifier),
                new Tuple<string, Func<IBSignature, object>>("FailsafeBSignatureType", s => s.SignatureType)
            }
            }
        };
        private readonly Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IBSignature m_Signature;


        #region XML

        /// <summary>
        /// Produces an element named after the signature kind with one child per attribute, each
        /// carrying its text in a "value" attribute, for example a PropagationSignature element
        /// holding BSignatureValue and ExpectationIndex children.
        /// </summary>
        public XElement ObjectToXml()
        {
            XElement xmlElement = new(TypeElementName);
            AddElements(xmlElement);
            return xmlElement;
        }


        private string TypeElementName
        {
            get
            {
                // GetInterfaces returns every interface the runtime type implements, inherited
                // ones included, so the checks go from most to least specific: propagation first,
                // then fixed, else the generic name.
                if (m_Signature.GetType().GetInterfaces().Any(t => t == typeof(IPropagationExpectationSignature)))
                {
                    return "PropagationSignature";
                }

                if (m_Signature.GetType().GetInterfaces().Any(t => t == typeof(IFixedBSignature)))
                {
                    return "FailsafeFixedBSignatureType";
                }

                return "FailsafeBSignature";
            }
        }


        private void AddElements(XElement xElement)
        {
            // Every signature implements IBSignature, so at least the last key matches; the return
            // after the first matching key keeps a fixed or propagation signature from also
            // getting the generic IBSignature children.
            foreach (Type divingInterface in XmlAttributeFunctions.Keys)
            {
                if (m_Signature.GetType().GetInterfaces().Any(t => t == divingInterface))
                {
                    foreach (Tuple<string, Func<IBSignature, object>> attribute in XmlAttributeFunctions[divingInterface])
                    {
                        if (!attribute.Item1.Equals("LocalConstantName"))
                        {
                            XElement elem = new(attribute.Item1);
                            // Enum values such as the signature type are written by their names
                            // through ToString.
                            elem.Add(new XAttribute("value", attribute.Item2(m_Signature).ToString()));
                            xElement.Add(elem);
                        }
                    }
                    return;
                }
            }
        }

        #endregion
    }
}
