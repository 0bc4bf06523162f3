/*
 * Reads the storage-specific part of an ident from the V14 XML layout, mirroring the V14 writer.
 * LoadTempWelratorStorageData expects the reader on the SSD element and reads its accessibility,
 * section, accessed area, modifier, offset, flag and member-ID attributes. It then moves on to the
 * following AOS element and hands the reader to Read_AccessObjects. The results are combined with
 * the already-loaded general storage data into a new TempSimaticStorageData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Accessibility = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    // Represents the DOL Plugin for the deserialization of Idents in XML format.  Logic is for V14.
    internal class WelratorStorageXmlStorageReader_V14 : StorageXmlStorageReader_V14
    {
        protected WelratorStorageXmlStorageReader_V14()
        {
        }

        protected TempSimaticStorageData LoadTempWelratorStorageData(XmlReader reader, TempStorageData tempStorageData)
        {
            if (reader.Name != @"SSD")
            {
                throw new IdentStorageManagerException("WelratorStorage: reader not on SSD element");
            }

            var storageHelper = WelratorStorageXmlStorageHelper.Instance;

            // These defaults match the values the V14 writer leaves out: Public for ACC, Variable
            // for AA, AmUndefined for AM, true for SO and false for RO. An SSD element holding
            // only defaults therefore reads back the same values.
            var accessibility = reader.ParseAttribute("ACC", s => storageHelper.String2Acc[s], Accessibility.Public);
            var section = reader.ParseAttribute("S", s => storageHelper.String2Section[s], Section.NONE);
            var pa = reader.ParseAttribute("AA", s => storageHelper.String2Pa[s], ParameterArea.Variable);
            var accessModifier = reader.ParseEnum("AM", AccessModifier.AmUndefined);
            var absOffset = reader.ParseUIntAttribute("AO");
            var isSymbolicOnly = reader.ParseBoolAttribute("SO", true);
            var isReadOnly = reader.ParseBoolAttribute("RO", false);

            var mid = reader["MID"];
            // A missing or empty MID gives a null id path, which the V15 synchronizer handles as
            // its own case when comparing.
            var idPath = string.IsNullOrEmpty(mid) ? null : new MemberID(mid).IdPathArray;


            // go to access objects
            reader.ReadToFollowing("AOS");

            // ReadToFollowing has moved the reader to the next AOS element in document order;
            // Read_AccessObjects throws if it is not there.
            var accessObjects = Read_AccessObjects(reader);

            // The null-conditional turns a null list, meaning no access objects were read, into a
            // null array rather than an empty one.
            return new TempSimaticStorageData(absOffset, idPath, section, pa, accessModifier, accessObjects?.ToArray(),
                isSymbolicOnly, isReadOnly, accessibility, tempStorageData);
        }

        // AccessObjects must be on reader to read
        private List<IAccessObject> Read_AccessObjects(XmlReader xr)
        {
            if (xr.Name != @"AOS")
            {
                throw new InvalidOperationException(@"reader not on AOS element, but on: " + xr.Name);
            }

            var res = new List<IAccessObject>();
            xr.Read();
            // The loop runs only when the first node after the AOS start tag is an AO element;
            // otherwise the result is null.
            if (xr.Name == @"AO")
            {
                // Each pass reads one AO element's attributes, then ReadToNextSibling moves to the
                // next AO. When no AO is left, the reader stops on the AOS end tag, which ends the
                // loop.
                while (xr.NodeType != XmlNodeType.EndElement)
                {
                    var name = xr.ParseStringAttribute(@"N");

                    var refIndexString = xr.ParseStringAttribute(@"RIDI");
                    var refIndexList = new List<int>();
                    // RIDI holds dot-separated integers, so "3.0.7" becomes [3, 0, 7]. The writer
                    // emits an empty RIDI for null indices, which reads back as an empty array.
                    if (!String.IsNullOrEmpty(refIndexString))
                        refIndexList.AddRange(
                            xr.ParseStringAttribute(@"RIDI").Split(new char[] {'.'}).Select(int.Parse).ToArray());

                    var swType = OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(xr[@"T"]);
                    var swArrayType = OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(xr[@"AT"]);
                    IImType im_type = ImTypeFactory.CreateImTypeFromOperandSoftwareType(swType);
                    IImType im_arraytype = ImTypeFactory.CreateImTypeFromOperandSoftwareType(swArrayType);

                    var relBitOff = xr.ParseUIntAttribute(@"BO");
                    var bitSize = xr.ParseIntAttribute(@"BS", 0);


                    // The V14 layout stores no deref flags, so this AccessObject constructor takes
                    // none.
                    res.Add(new AccessObject(name, refIndexList.ToArray(), im_type, im_arraytype, relBitOff, bitSize, null));
                    xr.ReadToNextSibling("AO");
                }
                xr.Read();
            }
            xr.Read();

            // An empty result is returned as null, not as an empty list.
            return res.Count == 0 ? null : res;
        }
    }
}
