/*
 * Holds the attributes of a call: an optional name, a block type and the UId handled by the base
 * class. Import fills them from XML attributes, and two Fill overloads fill them from call data
 * models, where a name is set only when the callee is not a local variable. There are two export
 * paths with different output. The instance Export writes the base attributes, then the block type
 * as its enum name (left out when Unknown), then the name. The static Export writes the name, then
 * a short block code that is always present, then the UId. Equals compares the fields one by one,
 * and Clone copies through the copy constructor.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using DolBlockType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using MultilingualText = Siemens.Automation.Basics.MultilingualText;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class CallInfoAttributesOpns : GeneralAttributesOpns
    {
        public string Name { get; set; }

        public Boolean IsNameDefined { get; set; }

        ///<summary>
        ///Represents the type of a block
        ///</summary>
        public DolBlockType BlockType { get; set; }

        public override void Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            // When a UId is present, it replaces parentUId so that later validation messages point
            // at this element.
            this.ImportUId(xmlReader, parentUId);
            if (this.IsUIdDefined)
                parentUId = this.UId.ToString();
            var nameValue = xmlReader.GetAttribute("Name");
            // An empty Name attribute is treated as absent and is not checked; a non-empty one is
            // stored and marks the name as defined before it goes to CheckForName.
            if (!String.IsNullOrEmpty(nameValue))
            {
                this.Name = nameValue;
                this.IsNameDefined = true;
                Siemens.Welrator.PlcLanguages.BlockLogic.OpnsStaticHelper.CheckForName(nameValue, "Name", "CallInfo", parentUId);
            }
            var blockTypeValue = xmlReader.GetAttribute("BlockType");
            DolBlockType dolBlockType;
            // The match is case-insensitive, so "function" parses as Function. A missing attribute
            // (null) or an unknown text fails the parse and is passed on to
            // ThrowWrongTypeException.
            if (!Enum.TryParse(blockTypeValue, true, out dolBlockType))
            {
                OpnsStaticHelper2.ThrowWrongTypeException("BlockType", "BlockType", blockTypeValue, parentUId);
            }
            this.BlockType = dolBlockType;
        }

        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null) throw new ArgumentNullException("xmlWriter");
            base.Export(xmlWriter, flags);

            // Unknown is left out, so no BlockType attribute is written for it.
            if (this.BlockType != DolBlockType.Unknown)
            {
                xmlWriter.WriteAttributeString("BlockType", this.BlockType.ToString());
            }

            if (this.IsNameDefined)
            {
                xmlWriter.WriteAttributeString("Name", this.Name.ToString());
            }
        }

        internal static CallInfoAttributesOpns Fill(Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ISTLCallInfoDataEOM callInfo)
        {
            if (callInfo == null) throw new ArgumentNullException("callInfo");

            CallInfoAttributesOpns attributes = new CallInfoAttributesOpns();

            // A name is taken only when the callee is not a local variable; for a local callee
            // IsNameDefined stays false.
            if (callInfo.CalleeData.LocalVariable == null)
            {
                attributes.Name = callInfo.CalleeData.GlobalVariable.Name;
                attributes.IsNameDefined = true;
            }

            // When the cast gives null or its BlockType is null, the result is the enum's zero
            // value.
            attributes.BlockType = ((Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockTypeDataEOM)callInfo.IdentData.Call)?.BlockType ?? default(DolBlockType);
            return attributes;
        }

        internal static CallInfoAttributesOpns Fill(Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM callInfoData)
        {
            CallInfoAttributesOpns attributes = new CallInfoAttributesOpns();

            if (callInfoData.LocalVariable == null)
            {
                attributes.Name = callInfoData.Call.Name;
                attributes.IsNameDefined = true;
            }

            // Same fallback to the enum's zero value as the other Fill when the call's block type
            // is null.
            attributes.BlockType = callInfoData.Call.BlockType ?? default(DolBlockType);
            return attributes;
        }

        ///<summary>
        ///Exports a callInfo attributes Opns with the given XmlWriter.
        ///<param name="xmlWriter">The Xml Writer used to write the openness object</param>
        ///<param name="attributes">The attributes of the CallInfo object</param>
        ///</summary>
        public static void Export(XmlWriter xmlWriter, CallInfoAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            if (attributes.IsNameDefined)
            {
                xmlWriter.WriteAttributeString("Name", attributes.Name);
            }

            // Unlike the instance Export, this one always writes BlockType, using the short code.
            // For example, FunctionBlockInDB is written as "FB".
            String openessBlockType = GetOpennessBlockType(attributes.BlockType);
            xmlWriter.WriteAttributeString("BlockType", openessBlockType);

            ExportUId(attributes, xmlWriter);
        }

        /// <summary>
        /// Pairs of related types share one code: DataBlock and InstanceDataBlock both give "DB".
        /// Any type not listed falls back to its enum name, so Unknown is written as "Unknown".
        /// </summary>
        private static String GetOpennessBlockType(DolBlockType blockType)
        {
            switch (blockType)
            {
                case DolBlockType.DataBlock:
                case DolBlockType.InstanceDataBlock:
                    {
                        return "DB";
                    }

                case DolBlockType.FunctionBlock:
                case DolBlockType.FunctionBlockInDB:
                    {
                        return "FB";
                    }

                case DolBlockType.Function:
                case DolBlockType.FunctionInDB:
                    {
                        return "FC";
                    }

                case DolBlockType.OrganisationBlock:
                    {
                        return "OB";
                    }

                case DolBlockType.UserDataType:
                    {
                        return "UDT";
                    } 

                case DolBlockType.TypeBlock:
                    {
                        return "FBT";
                    }

                default:
                    {
                        return blockType.ToString();
                    }
            }
        }

        /// <summary>
        /// A null or non-CallInfo object returns false. isImport does not affect the result.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            CallInfoAttributesOpns callInfo = obj as CallInfoAttributesOpns;
            if (callInfo == null)
            {
                return false;
            }
            // UId values are compared even when neither side defines a UId.
            bool result = IsUIdDefined.Equals(callInfo.IsUIdDefined) && UId.Equals(callInfo.UId);
            result &= IsNameDefined.Equals(callInfo.IsNameDefined);
            // Exactly one null name makes the objects unequal. Two null names pass the == check in
            // the else branch, as do two equal strings, which are compared by ordinal value.
            if (Name == null && callInfo.Name != null)
            {
                result &= false;
			}
            else if (Name != null && callInfo.Name == null)
            {
                result &= false;
            }
            else
            {
                result &= Name == callInfo.Name;
            }
            result &= BlockType.Equals(callInfo.BlockType);
            return result;
        }

        public override object Clone()
        {
            return new CallInfoAttributesOpns(this);
        }

        /// <summary>
        /// Copies the block type, the name, the UId and both defined flags.
        /// </summary>
        public CallInfoAttributesOpns(CallInfoAttributesOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
            BlockType = opns.BlockType;
            IsNameDefined = opns.IsNameDefined;
            IsUIdDefined = opns.IsUIdDefined;
            Name = opns.Name;
            UId = opns.UId;
        }

        /// <summary>
        /// Chains to the name-and-type constructor, so the name is marked as defined before the UId
        /// is set.
        /// </summary>
        public CallInfoAttributesOpns(string name, DolBlockType type, int uid)
            : this(name, type)
        {
            UId = uid;
            IsUIdDefined = true;
        }

        public CallInfoAttributesOpns(string name, DolBlockType type)
        {
            Name = name;
            IsNameDefined = true;
            BlockType = type;
        }

        /// <summary>
        /// Builds a call without a name: only the block type and the UId are set and marked.
        /// </summary>
        public CallInfoAttributesOpns(DolBlockType type, int uid)
        {
            IsNameDefined = false;
            BlockType = type;
            UId = uid;
            IsUIdDefined = true;
        }

        public CallInfoAttributesOpns()
        {
        }
    }
}
