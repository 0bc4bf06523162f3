/*
 * Puts one or more interface members on the clipboard in up to three formats. These are a CF_TAGS
 * XML description of the member's access path (skipped for UDT blocks), a compressed
 * BlockInterfaceNavigatorClipboardObject, and a ClipboardFormatter for members that offer
 * IBrowsable. Copy and BulkCopy open a scope on the shared static BlockContextCache, and several
 * private methods read the block context from it, so they need that scope to be open. The CF_TAGS
 * text is built from nested Ident, Decl and Access elements by the Write methods.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    public static class CopyHelper
    {
        public static void BulkCopy(IIndependentFormatter formatter, IList sourceObjects, bool forCut)
        {
            // An empty string is passed on as the source block's common object ID.
            BulkCopy(formatter, sourceObjects, forCut, string.Empty);
        }

        public static void BulkCopy(IIndependentFormatter formatter, IList sourceObjects, bool forCut, string commonObjectIDofSourceBlock)
        {
            if (sourceObjects == null)
                throw new ArgumentNullException(nameof(sourceObjects));

            if (sourceObjects.Count < 1)
                return;

            // Nothing is copied unless the first item is member copy data.
            if (sourceObjects[0] is IMemberCopyData firstMemberCopyData == false)
                return;

            // Every item uses the block context of the first one; the lambda runs only when
            // BlockContext is first read inside this scope.
            using (s_ContextCache.Cache(() => firstMemberCopyData.Context))
            {
                foreach (IMemberCopyData memberCopyData in sourceObjects)
                {
                    if (memberCopyData == null)
                        continue;

                    // A section stops the whole loop, leaving the members after it uncopied; the
                    // using block still releases the cache.
                    if (memberCopyData.IsSection)
                        return;

                    AddCfTags(formatter, memberCopyData);
                    AddInternalClipboardData(formatter, memberCopyData, forCut, commonObjectIDofSourceBlock);
                    AddBrowsableClipboardData(formatter, memberCopyData);
                }
            }
        }

        public static void Copy(IIndependentFormatter formatter, IMemberCopyData memberCopyData,
            bool forCut)
        {
            if (formatter == null)
                throw new ArgumentNullException(nameof(formatter));

            // Unlike a null formatter, a null member is ignored without an exception.
            if (memberCopyData == null)
                return;

            using (s_ContextCache.Cache(() => memberCopyData.Context))
            {
                AddCfTags(formatter, memberCopyData);
                AddInternalClipboardData(formatter, memberCopyData, forCut);
                AddBrowsableClipboardData(formatter, memberCopyData);
            }
        }

        private static void AddCfTags(IIndependentFormatter formatter, IMemberCopyData memberCopyData)
        {
            // In a fresh scope this read is the one that calls the context getter.
            if (s_ContextCache.BlockContext.BlockType != "UDT")
            {
                var xmlTagEntryForCfTagsClipboard = GetCfTags(memberCopyData);
                var genericFormattableForCfTags = new GenericClipboardFormattable("CF_TAGS", xmlTagEntryForCfTagsClipboard);
                formatter.Add(genericFormattableForCfTags, ClipboardObjectRoles.Navigator);
            }
        }

        private static void AddInternalClipboardData(
            IIndependentFormatter formatter,
            IMemberCopyData memberCopyData,
            bool forCut,
            string commonObjectIDofSourceBlock = "")
        {
            // The member tree is built here, while the context scope is open; the compressed
            // wrapper renders it whenever the formatter calls Render.
            var logicalObject = new BlockInterfaceNavigatorClipboardObject(memberCopyData, commonObjectIDofSourceBlock, forCut, s_ContextCache.BlockContext);
            var physicalObject = new CompressedClipboardObject(logicalObject);
            formatter.Add(physicalObject, ClipboardObjectRoles.Navigator);
        }

        private static void AddBrowsableClipboardData(IIndependentFormatter formatter,
            IMemberCopyData memberCopyData)
        {
            // The browsable format is added only when the member offers a non-null IBrowsable
            // service.
            if (memberCopyData.TryGetService(out IBrowsable browsable) == false)
                return;

            if (browsable == null)
                return;

            var browsableTypeClipboardRenderer = new ClipboardFormatter(browsable);
            formatter.Add(browsableTypeClipboardRenderer, ClipboardObjectRoles.Standard);

            if (memberCopyData.TryGetService(out IObjectScopeProvider scopeProvider) == false)
                return;

            if (scopeProvider == null)
                return;

            // The scope path is set only when both services are present; in BulkCopy each member
            // overwrites it, so the last one with a scope provider wins.
            formatter.SourceScopePath = scopeProvider.ScopePath;
        }

        private static string GetCfTags(IMemberCopyData memberCopyData)
        {
            var stringWriter = new StringWriter();
            // A null member leaves the IdentContainer empty.
            using (var xmlWriter = XmlWriter.Create(stringWriter))
            {
                xmlWriter.WriteStartElement("IdentContainer");
                if (memberCopyData != null)
                {
                    WriteAccessFrame(memberCopyData, xmlWriter); // we have only one ident in the navigator to paste
                }
                xmlWriter.WriteEndElement(); // Close "IdentContainer" element
            }
            return stringWriter.ToString();
        }

        private static void WriteAccessFrame(IMemberCopyData memberCopyData, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Ident");
            xmlWriter.WriteAttributeString("Version", "1.0");
            xmlWriter.WriteAttributeString("Name", memberCopyData.Name);
            // Members of a DB block are written with Global scope, all others with Local scope.
            var scopeValue = s_ContextCache.BlockContext.BlockType == "DB" ? "Global" : "Local";
            xmlWriter.WriteAttributeString("Scope", scopeValue);

            // The Section attribute is left out for the Undef section.
            if(memberCopyData.Section != "Undef")
            {
                xmlWriter.WriteAttributeString("Section", memberCopyData.Section);
            }
            WriteCommentData(memberCopyData, xmlWriter);
            WriteDeclaration(memberCopyData, xmlWriter);
            WriteAccess(memberCopyData, xmlWriter);

            xmlWriter.WriteEndElement(); // Close "Ident" element
        }

        private static void WriteDeclaration(IMemberCopyData memberCopyData, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Decl");
            xmlWriter.WriteStartElement("Remanence");
            xmlWriter.WriteString(memberCopyData.Remanence);
            xmlWriter.WriteEndElement(); // Close "Remanence" element
            // Arrays never get an InitialValue element, even when a type default exists.
            if (memberCopyData.TypeDefaultValue != null && !memberCopyData.IsArray)
            {
                xmlWriter.WriteStartElement("InitialValue");
                xmlWriter.WriteString(memberCopyData.TypeDefaultValue);
                xmlWriter.WriteEndElement(); // Close "InitialValue" element
            }
            var startValue = memberCopyData.DisplayValue;
            if (startValue != null)
            {
                xmlWriter.WriteStartElement("StartValue");
                xmlWriter.WriteString(startValue);
                xmlWriter.WriteEndElement(); // Close "StartValue" element
            }
            xmlWriter.WriteEndElement(); // Close "Decl" element
        }

        private static void WriteCommentData(IMemberCopyData memberCopyData, XmlWriter xmlWriter)
        {
            var multiLanguageComments = memberCopyData.Comments;
            // An empty comment collection still writes an empty MultiLanguageComment element.
            xmlWriter.WriteStartElement("MultiLanguageComment");
            //write the existing comments
            foreach (var multiLanguageComment in multiLanguageComments)
            {
                xmlWriter.WriteStartElement("DictEntry");
                xmlWriter.WriteAttributeString("Language", multiLanguageComment.Key);
                xmlWriter.WriteString(multiLanguageComment.Value);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement(); // Close "MultiLanguageComment" element
        }

        private static void WriteAccess(IMemberCopyData memberCopyData, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Access");
            xmlWriter.WriteStartElement("SimaticStorage");
            xmlWriter.WriteAttributeString("AccessModifier", "undef");
            // For DB blocks the block itself is written as the first access object, ahead of the
            // member path.
            if(s_ContextCache.BlockContext.BlockType == "DB")
            {
                WriteGlobalAccess(xmlWriter);
            }
            var accessObjects = new System.Collections.Generic.List<IMemberCopyData>();
            // Walks from the member up to the root, keeping every entry that is neither a section
            // nor a base. An array element also consumes its parent, because WriteAccessObject
            // writes the array's name and indexes for the element. Example: element a[3] of array
            // a inside struct s gives the list [a[3], s].
            for (var currentMemberValue = memberCopyData; currentMemberValue != null; currentMemberValue = currentMemberValue.Parent)
            {
                if(!currentMemberValue.IsSection && !currentMemberValue.IsBase)
                {
                    accessObjects.Add(currentMemberValue);
                    if (currentMemberValue.LastIndex != null)
                    {
                        // Skip the array element
                        currentMemberValue = currentMemberValue.Parent;
                    }
                }
            }
            // Runs from Count - 1 down to 0, so the outermost member is written first: s, then a
            // with Index 3.
            for (var index = accessObjects.Count; --index>=0;)
            {
                WriteAccessObject(accessObjects[index], xmlWriter);
            }
            xmlWriter.WriteEndElement(); // Close "SimaticStorage" element
            xmlWriter.WriteEndElement(); // Close "Access" element
        }

        private static void WriteAccessObject(IMemberCopyData memberCopyData, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("AccessObject");
            // A member whose parent is not an array is written under its own name and type. An
            // array element is written under its array's name as Type Array, with the element type
            // and one Index element for each entry in LastIndex.
            if (memberCopyData.Parent == null || !memberCopyData.Parent.IsArray)
            {
                // In an array DB, a first-level member is addressed as THIS instead of by its
                // name.
                var memberName = (s_ContextCache.BlockContext.IsArrayDB && memberCopyData.IsFirstLevelMember) ? "THIS" : memberCopyData.Name;
                xmlWriter.WriteAttributeString("Name", EncodeName(memberName));
                xmlWriter.WriteAttributeString("Type", memberCopyData.TypeName);
            }
            else
            {
                // Here the first-level test applies to the array, not to the element.
                var arrayName = (s_ContextCache.BlockContext.IsArrayDB && memberCopyData.Parent.IsFirstLevelMember) ? "THIS" : memberCopyData.Parent.Name;
                xmlWriter.WriteAttributeString("Name", EncodeName(arrayName));
                xmlWriter.WriteAttributeString("Type", "Array");
                xmlWriter.WriteAttributeString("ArrayType", memberCopyData.TypeName);
                var lastIndex = memberCopyData.LastIndex;
                if(lastIndex != null)
                {
                    foreach (var index in lastIndex)
                    {
                        xmlWriter.WriteStartElement("Index");
                        xmlWriter.WriteValue(index);
                        xmlWriter.WriteEndElement();
                    }
                }
            }

            xmlWriter.WriteEndElement(); // Close "AccessObject" element
        }

        private static void WriteGlobalAccess(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("AccessObject");
            // Block name and operand type both pass through EncodeName, the same as member names.
            var blockname = EncodeName(s_ContextCache.BlockContext.BlockName);
            var operandType = EncodeName(s_ContextCache.BlockContext.BlockOperandType);
            xmlWriter.WriteAttributeString("Name", blockname);
            xmlWriter.WriteAttributeString("Type", operandType);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Encodes the name for XML. If the encoded name does not decode back to the original value,
        /// every part between underscores is encoded on its own and the parts are joined with "_x005F_".
        /// </summary>
        /// <param name="valueToEncode">The name to encode.</param>
        /// <returns>The encoded name.</returns>
        private static string EncodeName(string valueToEncode)
        {
            string result = System.Xml.XmlConvert.EncodeName(valueToEncode);
            string compareResult = System.Xml.XmlConvert.DecodeName(result);
            if (String.CompareOrdinal(valueToEncode, compareResult) == 0)
            {
                return result;
            }
            else
            {
                // Splitting keeps empty parts, which add nothing but still get a separator: "a__b"
                // splits into "a", "", "b" and becomes "a_x005F__x005F_b".
                String[] splits = valueToEncode.Split(new char[] { '_' });
                int length = splits.Length;
                StringBuilder stringBuilder = new StringBuilder();
                int i = 0;
                while (i < length)
                {
                    if (!String.IsNullOrEmpty(splits[i]))
                    {
                        stringBuilder.Append(System.Xml.XmlConvert.EncodeName(splits[i]));
                    }
                    i++;
                    if (i < length)
                    {
                        stringBuilder.Append("_x005F_");
                    }
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Shared by every call, so while one copy scope is open its cache entry is seen by all
        /// copy calls.
        /// </summary>
        private static readonly BlockContextCache s_ContextCache = new BlockContextCache();
    }
}
