/*
 * Loads attribute descriptions once from an XML resource embedded in the executing assembly and
 * serves them as system-defined UDAs through IUdaExtension. The constructor calls ReadXmlData,
 * which walks the Attribute elements and builds one immutable Attribute record per accepted
 * element through ReadAttribute, ReadSupportedBlocks, ReadSupportedSections, ReadSection and
 * ReadOperandTypes. The parameterless GetAttributes returns one UDA per loaded record. The member
 * overload keeps only records with usage MEMBER that list the member's block type, section and
 * operand type, and then adjusts the CFC_Visible default by member depth. After construction the
 * loaded list is only read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.UDAProvider
{
    /// <summary>
    /// Immutable description of one Attribute XML element. SupportedBlocks and SupportedSections
    /// stay null when the element lacks the matching child, and IsSupported then rejects the
    /// attribute for every member.
    /// </summary>
    internal sealed class Attribute
    {
        /// <summary>
        /// Stores every argument as given, without validation.
        /// </summary>
        public Attribute(string attrName, string attrID, string attrUsage, UdaType attrType, string attrDefaultValue, string resourcesFile, string nameResourceId, List<string> attrSupportedBlocks = null, PEDictionary<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section, List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>> attrSupportedSections = null)
        {
            Name = attrName;
            ID = attrID;
            Usage = attrUsage;
            Type = attrType;
            DefaultValue = attrDefaultValue;
            ResourcesFile = resourcesFile;
            NameResourceId = nameResourceId;
            SupportedBlocks = attrSupportedBlocks;
            SupportedSections = attrSupportedSections;
        }

        public string Name { get; }
        public string ID { get; }
        public string Usage { get; }
        public UdaType Type { get; }
        public string DefaultValue { get; }
        public string ResourcesFile { get; }
        public string NameResourceId { get; }
        
        /// <summary>
        /// Block type names that IsSupported compares against either the literal IDB or the block
        /// type's string form.
        /// </summary>
        public List<string> SupportedBlocks { get; }
        /// <summary>
        /// Operand types allowed per section. A section missing from the map rejects members of
        /// that section.
        /// </summary>
        public PEDictionary<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section, List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>> SupportedSections { get; }
    }

    internal sealed class CfcUdaDescriptionProvider : DlcBase, IUdaExtension
   {
       /// <summary>
       /// Filled once by the constructor and read by both GetAttributes overloads.
       /// </summary>
       private readonly List<Attribute> m_Attributes;
        
       public CfcUdaDescriptionProvider()
       {
            // Parsing runs here. A missing resource, or a section name that Enum.Parse cannot
            // read, surfaces as an exception from the constructor itself.
            m_Attributes = ReadXmlData();
       }
      
       /// <summary>
       /// Builds a new list on each call. It returns only records whose Usage is MEMBER and that
       /// pass IsSupported, and each one gets a display name resolved from the record's
       /// ResourcesFile and NameResourceId.
       /// </summary>
       IList<UDA> Siemens.Welrator.PlcLanguages.Public.BlockInterface.IUdaExtension.GetAttributes(IMember member)
       {
           if (member == null)
           {
               throw new ArgumentNullException(nameof(member));
           }
            
           List<UDA> result = new List<UDA>();
            
           foreach (Attribute attribute in m_Attributes)
           {
                // The == comparison is ordinal and case-sensitive, so a record whose USAGE text
                // is, for example, member is never returned here.
                if (attribute.Usage == "MEMBER" && IsSupported(member, attribute))
                {
                    var uda = new UDA 
                    {
                        Name = attribute.Name, 
                        Type = attribute.Type, 
                        DefaultValue = attribute.DefaultValue,
                        DisplayName = new MultiLanguageString(attribute.NameResourceId, "Siemens.Simatic.Lang.BlockInterface", "Siemens.Simatic.Lang.BlockInterface.Resources." + attribute.ResourcesFile),
                        SystemDefined = true
                    };
                    // Forces the CFC_Visible default to false for nested members. For a
                    // multi-instance external member, depths 1 and 2 keep the XML default and
                    // depth 3 is hidden. Otherwise only depth 1 keeps it, and every member of a
                    // UDT block is hidden. Array elements are hidden in both cases.
                    if (uda.Name == "CFC_Visible")
                    {
                        if (member.InsideExternalMember.TypeData.IsMultiInstance)
                        {
                            if (member.MemberID.Depth > 2 || member.MemberID.IsArrayElement)
                            {
                                uda.DefaultValue = "false";
                            }
                        }
                        else if (member.MemberID.Depth > 1 || member.MemberID.IsArrayElement ||
                            Utilities.GetDeclaration(member.InsideExternalMember).BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Udt)
                        {
                            uda.DefaultValue = "false";
                        }
                    }
                    result.Add(uda);
                }
           }
            
           return result;
       }
        
       /// <summary>
       /// Returns one UDA for every loaded record, whatever its usage or support, and sets no
       /// display name. A new list is built on each call.
       /// </summary>
       IList<UDA> Siemens.Welrator.PlcLanguages.Public.BlockInterface.IUdaExtension.GetAttributes()
       {
           List<UDA> result = new List<UDA>();
            
           foreach (Attribute attribute in m_Attributes)
           {
                result.Add(new UDA 
                {
                    Name = attribute.Name, 
                    Type = attribute.Type, 
                    DefaultValue = attribute.DefaultValue,
                    SystemDefined = true 
                });
            }
            
           return result;
       }
        
       /// <summary>
       /// A member qualifies only if all three checks pass: it is not nested inside a structure,
       /// its block type is listed in SupportedBlocks, and its section maps to an operand-type list
       /// that contains the member's operand type. For example, a member at depth 2 inside a
       /// structure returns false before any XML data is consulted.
       /// </summary>
       private static bool IsSupported(IMember member, Attribute attribute)
       {
           if (member != null && attribute != null)
           {
                MemberID memberID = member.MemberID;
               
                // Top-level members at depth 1 skip this check. Deeper members are rejected when
                // Utilities.InsideStructure reports an enclosing structure.
                if (memberID.Depth > 1 && Utilities.InsideStructure(member))
                {
                    return false;
                }
             
                List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> operandTypes;
               
               // The block check runs first and short-circuits the rest. TryGetValue returns false
               // for a section absent from the XML, which rejects the member.
               if (IsSupported(member.MemberView, attribute) &&
                   attribute.SupportedSections != null && attribute.SupportedSections.TryGetValue(member.Section, out operandTypes) && 
                   operandTypes.Contains(member.TypeData.OperandType))
               {
                   return true;
               }
           }
            
           return false;
       }
        
       private static bool IsSupported(IMemberView view, Attribute attribute)
       {
           if (view == null || attribute?.SupportedBlocks == null)
           {
               return false;
           }
           
           // Instance DBs match only the literal IDB and every other block matches its block type
           // string, so SupportedBlocks entries need these exact, case-sensitive spellings.
           string blockType = view.IsInstanceDB ? "IDB" : view.BlockBL.Blocktype.AsString();
          
           return attribute.SupportedBlocks.Contains(blockType);
       }
      
       /// <summary>
       /// Reads the embedded resource with LoadSecureXmlDocument and keeps one record for each
       /// Attribute element that ReadAttribute accepts. Rejected elements are dropped without
       /// notice. Returns null when the document has no root element.
       /// </summary>
       private static List<Attribute> ReadXmlData()
       {
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Siemens.Simatic.Lang.BlockInterface.Resources.CfcUdaDescription.xml");
            // GetManifestResourceStream returns null when no resource has exactly this name, and
            // that case becomes a BlockInterfaceException here.
            if (resourceStream == null)
            {
                throw new BlockInterfaceException("The resource stream Siemens.Simatic.Lang.BlockInterface.Resources.CfcUdaDescription.xml could not be accessed!");
            }
            List<Attribute> attributeList = null;
            XmlDocument xmlDoc = new StreamReader(resourceStream).LoadSecureXmlDocument();
          
            if (xmlDoc.DocumentElement != null)
            {
               // The XPath begins with //, so it searches the whole document and finds Attribute
               // elements at any depth below any Attributes element.
               XmlNodeList nodeListAttributes = xmlDoc.DocumentElement.SelectNodes("//Attributes//Attribute");
               if (nodeListAttributes != null)
               {
                    attributeList = new List<Attribute>();
                   
                    foreach (XmlNode nodeAttribute in nodeListAttributes)
                    {
                        Attribute attribute = ReadAttribute(nodeAttribute);
                        
                        if (attribute != null)
                        {
                            attributeList.Add(attribute);
                        }
                    }
               }
            }
          
            return attributeList;
       }
      
       /// <summary>
       /// Collects child elements by name and ignores unknown ones. When a name repeats, the later
       /// occurrence wins. A record is built only if Name, its ID attribute, Type and DefaultValue
       /// were all found; otherwise null is returned.
       /// </summary>
       private static Attribute ReadAttribute(XmlNode nodeAttribute)
       {
            Attribute resultAttribute = null;
          
            if (nodeAttribute != null)
            {
                string attributeName = null;
                string attributeID = null;
                string attributeUsage = null;
                string attributeType = null;
                string attributeDefaultValue = null;
                string attributeResourcesFile = null;
                string attributeNameResourceId = null;
                List<string> attributeSupportedBlocks = null;
                PEDictionary<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section, List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>> attributeSupportedSections = null;
               
                // Iterate over all child nodes    
                for (int iChild = 0; iChild < nodeAttribute.ChildNodes.Count; iChild++)
                {
                    string nodeName = nodeAttribute.ChildNodes[iChild].Name;
                    
                    switch (nodeName)
                    {
                        case "Name":
                        {
                            XmlAttributeCollection attributeCollection = nodeAttribute.ChildNodes[iChild].Attributes;
                            
                            // ID and USAGE are read only when the Name element has exactly two XML
                            // attributes. With any other count, ID stays null and the record is
                            // rejected below.
                            if (attributeCollection != null && attributeCollection.Count == 2)
                            {
                                attributeID = attributeCollection["ID"].InnerText;
                                attributeUsage = attributeCollection["USAGE"].InnerText;
                            }
                            
                            attributeName = nodeAttribute.ChildNodes[iChild].InnerText;
                            break;
                        }
                        case "Type":
                            attributeType = nodeAttribute.ChildNodes[iChild].InnerText;
                            break;
                        case "DefaultValue":
                            attributeDefaultValue = nodeAttribute.ChildNodes[iChild].InnerText;
                            break;
                        case "ResourcesFile" :
                            attributeResourcesFile = nodeAttribute.ChildNodes[iChild].InnerText;
                            break;
                        case "NameResourceId" :
                            attributeNameResourceId = nodeAttribute.ChildNodes[iChild].InnerText;
                            break;
                        case "SupportedBlocks":
                            attributeSupportedBlocks = ReadSupportedBlocks(nodeAttribute.ChildNodes[iChild]);
                            break;
                        case "SupportedSections":
                            attributeSupportedSections = ReadSupportedSections(nodeAttribute.ChildNodes[iChild]);
                            break;
                    }
                }
                
                // ResourcesFile, NameResourceId, SupportedBlocks and SupportedSections are
                // optional at this point and may stay null.
                if (attributeName != null && attributeID != null && attributeType != null && attributeDefaultValue != null)
                {
                    // Type text that does not parse falls back to UdaType.OtherSimpleType instead
                    // of failing. This Enum.TryParse overload is case-sensitive and also accepts
                    // numeric strings.
                    if (!Enum.TryParse(attributeType, out UdaType udaType))
                    {
                        udaType = UdaType.OtherSimpleType;
                    }
                  
                    resultAttribute = new Attribute(attributeName, attributeID, 
                        attributeUsage, udaType, 
                        attributeDefaultValue, attributeResourcesFile, attributeNameResourceId,
                        attributeSupportedBlocks, attributeSupportedSections);
                }
            }
            
            return resultAttribute;
       }
        
       /// <summary>
       /// Takes the inner text of each child node, in document order, as one block type name. The
       /// list capacity is preset to the child count.
       /// </summary>
       private static List<string> ReadSupportedBlocks(XmlNode nodeSupportedBlocks)
       {
           List<string> attributeSupportedBlocks = null;

           if (nodeSupportedBlocks != null)
           {
                attributeSupportedBlocks = new List<string>(nodeSupportedBlocks.ChildNodes.Count);
                
                for (int iChild = 0; iChild < nodeSupportedBlocks.ChildNodes.Count; iChild++)
                {
                    attributeSupportedBlocks.Add(nodeSupportedBlocks.ChildNodes[iChild].InnerText);
                }
           }
            
           return attributeSupportedBlocks;
       }

        /// <summary>
        /// Maps each section child to its operand-type list. Entries whose Name is missing or whose
        /// OperandTypes child is absent are dropped.
        /// </summary>
        private static PEDictionary<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section, List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>> ReadSupportedSections(XmlNode
           nodeSupportedSections)
       {
           PEDictionary<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section, List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>> attributeSupportedSections = null;
          
           if (nodeSupportedSections != null)
           {
               attributeSupportedSections = new PEDictionary<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section, List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>>();
               
               for (int iChild = 0; iChild < nodeSupportedSections.ChildNodes.Count; iChild++)
               {
                   Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section;
                   List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> operandTypes;
                  
                   ReadSection(nodeSupportedSections.ChildNodes[iChild], out section, out operandTypes);
                  
                   // Unkown doubles as the marker ReadSection leaves when no Name child was found.
                   // An element whose Name text is Unkown is dropped the same way.
                   if (section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Unkown && operandTypes != null)
                   {
                        attributeSupportedSections.Add(section, operandTypes);
                   }
               }
           }
            
           return attributeSupportedSections;
       }
        
       /// <summary>
       /// Starts from Unkown and null so callers can detect missing children. Enum.Parse throws for
       /// Name text that is not a Section member, and nothing up to the constructor catches it.
       /// </summary>
       private static void ReadSection(XmlNode nodeSection, out Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section, out List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> operandTypes)
       {
           section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Unkown;
           operandTypes = null;
          
           if (nodeSection != null)
           {
                for (int iChild = 0; iChild < nodeSection.ChildNodes.Count; iChild++)
                {
                    switch (nodeSection.ChildNodes[iChild].Name)
                    {
                        case "Name":
                            section = (Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section), nodeSection.ChildNodes[iChild].InnerText);
                            break;
                        case "OperandTypes":
                            operandTypes = ReadOperandTypes(nodeSection.ChildNodes[iChild]);
                            break;
                    }
                }
           }
       }
        
       /// <summary>
       /// Converts each child's inner text with AsOperandType. If OperandTypes has no children the
       /// list is empty but still stored, so that section then matches no member.
       /// </summary>
       private static List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> ReadOperandTypes(XmlNode nodeOperandTypes)
       {
           List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> operandTypes = null;
          
           if (nodeOperandTypes != null)
           {
               operandTypes = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>();
              
               for (int iChild = 0; iChild < nodeOperandTypes.ChildNodes.Count; iChild++)
               {
                   operandTypes.Add(nodeOperandTypes.ChildNodes[iChild].InnerText.AsOperandType());
               }
           }
            
           return operandTypes;
       }
    }
}
