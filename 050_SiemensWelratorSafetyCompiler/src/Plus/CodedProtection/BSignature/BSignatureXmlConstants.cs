/*
 * Holds the element and attribute names used in signature XML, plus small helpers that read
 * children of an element. Every lookup prefixes the name with the default namespace of the parent
 * element (or of the document root), so an element in another namespace is not found. The
 * single-child helpers use Single(), which throws when the child is missing or repeated. Reading
 * Value from a missing attribute throws a NullReferenceException, and int.Parse or Enum.Parse
 * throw on text they cannot convert.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
   internal static class BSignatureXmlConstants
   {
      public const string FixedBSignatureElementName = "FailsafeFixedBSignature";
      public const string PropagationSignatureElementName = "PropagationSignature";
      public const string BSignatureElementName = "FailsafeBSignature";
      /// <summary>
      /// Each nameof constant equals its own identifier, so the XML element name is exactly the
      /// constant's name.
      /// </summary>
      public const string FailsafeFixedBSignatureType = nameof(FailsafeFixedBSignatureType);
      public const string BSignature = nameof(BSignature);
      public const string BSignatureValue = nameof(BSignatureValue);
      public const string TempIndex = nameof(TempIndex);
      public const string Name = nameof(Name);
      public const string ArrayQualifier = nameof(ArrayQualifier);
      public const string LocalConstantName = nameof(LocalConstantName);
      public const string FailsafeBSignatureType = nameof(FailsafeBSignatureType);
      public const string ExpectationIndex = nameof(ExpectationIndex);
      public const string FunctionalSignature = nameof(FunctionalSignature);
      public const string ContentName = nameof(ContentName);
      public const string FailsafeBSignatureContainer = nameof(FailsafeBSignatureContainer);
      public const string FailsafeCodedProtectionInformation = nameof(FailsafeCodedProtectionInformation);

      /// <summary>
      /// Expects exactly one matching child that carries a "value" attribute holding a whole
      /// number, such as value="42" giving 42.
      /// </summary>
      public static int ParseIntValueOfChildElement(XElement xElement, string elementName)
      {
         return int.Parse(
            GetChildElements(xElement, elementName).Single().Attribute(ValueAttribute).Value);
      }

      /// <summary>
      /// Looks only at direct children, not deeper descendants. The result is lazy and can be
      /// empty.
      /// </summary>
      public static IEnumerable<XElement> GetChildElements(XElement xElement, string elementName)
      {
         return xElement.Elements(xElement.GetDefaultNamespace() + elementName);
      }

      /// <summary>
      /// Enum.Parse is case-sensitive here and accepts a member name or a numeric string, so
      /// "Fixed" parses but "fixed" throws.
      /// </summary>
      public static TEnum ParseEnumOfChildElementAttribute<TEnum>(XElement xElement, string childElementName, string attributeName)
      {
         return (TEnum)System.Enum.Parse(typeof(TEnum), GetChildElement(xElement, childElementName).Attribute(attributeName).Value);
      }

      private static XElement GetChildElement(XElement xElement, string elementName)
      {
         return xElement.Elements(xElement.GetDefaultNamespace() + elementName).Single();
      }

      /// <summary>
      /// Lets callers test for an optional child before using the helpers that throw when the child
      /// is absent.
      /// </summary>
      public static bool HasChildElement(XElement xElement, string elementName)
      {
         return xElement.Elements(xElement.GetDefaultNamespace() + elementName).Any();
      }

      /// <summary>
      /// Searches the whole tree, not just direct children, using the root's namespace, so the
      /// document must have a root.
      /// </summary>
      public static IEnumerable<XElement> GetElements(XDocument document, string elementName)
      {
         return document.Descendants(document.Root.GetDefaultNamespace() + elementName);
      }

      /// <summary>
      /// Lowercase, unlike the PascalCase element-name constants above.
      /// </summary>
      public const string ValueAttribute = "value";

      public static string GetValueAttributeFromChildElement(XElement xElement, string elementName)
      {
         return GetChildElement(xElement, elementName).Attribute(ValueAttribute).Value;
      }
   }
}
