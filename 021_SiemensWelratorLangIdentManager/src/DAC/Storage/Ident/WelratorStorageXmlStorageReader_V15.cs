/*
 * Loads a complete storage ident from the V15 XML layout. LoadData runs four loaders in a fixed
 * order: general ident data, operand data, storage data, then the SSD part. Each loader takes the
 * previous result, and the last one is wrapped in a new SimaticStorage. The SSD attributes are
 * read as in V14. Each access object also carries a DF attribute of deref flags. Its type and
 * array type come either from inline T and AT strings or from TD and ATD child elements, which the
 * serializer passed with the load requirements decodes. Callers use the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Accessibility = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    // Represents the DOL XML Plugin for the deserialization of Idents in XML format for Version V15
    internal class WelratorStorageXmlStorageReader_V15 : StorageXmlStorageReader_V15
    {
        public static readonly WelratorStorageXmlStorageReader_V15 Instance = new WelratorStorageXmlStorageReader_V15();

        protected WelratorStorageXmlStorageReader_V15()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // All four steps read from the same XmlReader and each builds on the data returned by
            // the step before, so they must run in document order.
            var identData = LoadTempIdentData(requirements.XmlReader);
            var operandData = LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            var storageData = LoadTempStorageData(requirements.XmlReader, operandData);
            var welratorStorage = new SimaticStorage(LoadTempWelratorStorageData(requirements.XmlReader, storageData, requirements.ImTypeStringSerializer));

            return welratorStorage;
        }

        protected TempSimaticStorageData LoadTempWelratorStorageData(XmlReader reader,
            TempStorageData tempStorageData, IImTypeStringSerializer serializer)
        {
            if (reader.Name != @"SSD")
            {
                throw new IdentStorageManagerException("WelratorStorage: reader not on SSD element");
            }

            var storageHelper = WelratorStorageXmlStorageHelper.Instance;

            // The defaults are the same as in V14: Public, NONE, Variable, AmUndefined, true and
            // false.
            var accessibility = reader.ParseAttribute("ACC", s => storageHelper.String2Acc[s], Accessibility.Public);
            var section = reader.ParseAttribute("S", s => storageHelper.String2Section[s], Section.NONE);
            var pa = reader.ParseAttribute("AA", s => storageHelper.String2Pa[s], ParameterArea.Variable);
            var accessModifier = reader.ParseEnum("AM", AccessModifier.AmUndefined);
            var absOffset = reader.ParseUIntAttribute("AO");
            var isSymbolicOnly = reader.ParseBoolAttribute("SO", true);
            var isReadOnly = reader.ParseBoolAttribute("RO", false);

            var mid = reader["MID"];
            // A missing or empty MID leaves the id path null.
            var idPath = string.IsNullOrEmpty(mid) ? null : new MemberID(mid).IdPathArray;


            // go to access objects
            reader.ReadToFollowing("AOS");

            var accessObjects = Read_AccessObjects(reader, serializer);

            // A null access-object list becomes a null array, not an empty one.
            return new TempSimaticStorageData(absOffset, idPath, section, pa, accessModifier, accessObjects?.ToArray(),
                isSymbolicOnly, isReadOnly, accessibility, tempStorageData);
        }

        // AccessObjects must be on reader to read
        private List<IAccessObject> Read_AccessObjects(XmlReader xr, IImTypeStringSerializer serializer)
        {
            if (xr.Name != @"AOS")
            {
                throw new InvalidOperationException(@"reader not on AOS element, but on: " + xr.Name);
            }

            var res = new List<IAccessObject>();
            xr.Read();
            if (xr.Name == @"AO")
            {
                // The loop ends when ReadToNextSibling finds no further AO and leaves the reader
                // on the AOS end tag.
                while (xr.NodeType != XmlNodeType.EndElement)
                {
                    var name = xr.ParseStringAttribute(@"N");

                    var refIndexString = xr.ParseStringAttribute(@"RIDI");
                    var refIndexList = new List<int>();
                    // RIDI "3.0.7" becomes [3, 0, 7]; an empty or missing value gives an empty
                    // array.
                    if (!String.IsNullOrEmpty(refIndexString))
                        refIndexList.AddRange(
                            xr.ParseStringAttribute(@"RIDI").Split(new char[] { '.' }).Select(int.Parse).ToArray());

                    var relBitOff = xr.ParseUIntAttribute(@"BO");
                    var bitSize = xr.ParseIntAttribute(@"BS", 0);
                    // DF is read as an unsigned integer and turned into DerefFlags.
                    var derefFlagsUi = xr.ParseUIntAttribute("DF");
                    DerefFlags flags;
                    try
                    {
                        flags = (DerefFlags)derefFlagsUi;
                    }
                    catch (Exception)
                    {
                        throw new IdentStorageManagerException("Stored DerefFlag Value is no valid value for the enum");
                    }

                    // The type is read before the array type because either reader may move the
                    // XmlReader forward onto a TD or ATD child, and TD comes before ATD.
                    var imType = ReadTypeData(xr, serializer);
                    var imArrayType = ReadArrayTypeData(xr, serializer);

                    res.Add(new AccessObject(name, refIndexList.ToArray(), imType, imArrayType, relBitOff, bitSize, 
                        flags, null));
                    xr.ReadToNextSibling("AO");
                }
                xr.Read();
            }
            xr.Read();

            return res.Count == 0 ? null : res;
        }

        /// <summary>
        /// Uses the inline T attribute when it is non-empty, leaving the reader where it is.
        /// Otherwise it steps to the next node, which must be a TD element, and decodes it with the
        /// serializer from its TDF and T attributes.
        /// </summary>
        private IImType ReadTypeData(XmlReader reader, IImTypeStringSerializer serializer)
        {
            String swType = reader["T"];
            if (!String.IsNullOrEmpty(swType))
                return ImTypeFactory.CreateImTypeFromOperandSoftwareType(OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(swType));
            else
            {
                reader.Read();
                if (reader.Name != "TD")
                {
                    throw new IdentStorageManagerException("AccessObject: reader not on TypeData element");
                }

                // The TDF and T attributes of the TD element are paired into the serializer's
                // input.
                var serializerData = new ImTypeSerializerData(reader["TDF"], reader["T"]);
                return serializer.Deserialize(serializerData);
            }
        }

        /// <summary>
        /// Follows the ReadTypeData pattern with AT and an ATD child, but after decoding it reads
        /// once more to move the reader off ATD.
        /// </summary>
        private IImType ReadArrayTypeData(XmlReader reader, IImTypeStringSerializer serializer)
        {
            string swType = reader["AT"];
            if (!String.IsNullOrEmpty(swType))
                return ImTypeFactory.CreateImTypeFromOperandSoftwareType(OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(swType));
            else
            {
                reader.Read();
                if (reader.Name != "ATD")
                {
                    throw new IdentStorageManagerException("AccessObject: reader not on ArrayTypeData element");
                }

                var serializerData = new ImTypeSerializerData(reader["TDF"], reader["T"]);
                var imArrayType = serializer.Deserialize(serializerData);
                // Moves past ATD so the caller's ReadToNextSibling searches from beyond the
                // decoded child.
                reader.Read();
                return imArrayType;
            }
        }
    }
}
