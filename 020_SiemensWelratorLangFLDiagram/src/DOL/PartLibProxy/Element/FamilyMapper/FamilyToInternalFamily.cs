/*
 * Converts an IFLDFamily into an InternalFamily ready for FamilyXmlWriter.
 * GetInternalFamilyFromFamily takes the family name from the family's Type and copies its template
 * parameter infos. It turns the default pin dictionary, and any per-target special pin
 * dictionaries, into arrays of InternalFamilyLibraryParameterInfo with one entry per pin. Each
 * pin's GenerateArray is indexed by FragmentType value and becomes a map from fragment type name
 * to the method name GenerateCodeMapper returns.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyMapper
{
    class FamilyToInternalFamily
    {
        static Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter[] GetTemplateParameters(IFLDFamily fldFamily)
        {
            // Always returns an array, empty when TemplateParameterInfo is null; only Name, Pos
            // and Type are copied, and Min and Max are set to -1 on every entry.
            List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter> templateParameters = new List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter>();
            if (fldFamily.TemplateParameterInfo != null)
            {
                foreach (IFamilyTemplateInfo tInfo in fldFamily.TemplateParameterInfo)
                {
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter tp = new Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter()
                    {
                        Max = -1,
                        Min = -1,
                        Name = tInfo.Name,
                        Pos = tInfo.Pos,
                        Type = tInfo.Type
                    };
                    templateParameters.Add(tp);
                }
            }
            return templateParameters.ToArray();
        }

        IDictionary<string, IInternalFamilyLibraryParameterInfo[]> GetLibraryParameterInfos(SortedList<TargetType, IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>> sortedList)
        {
            // Returns null, not an empty map, when the list is null or empty, so the family gets
            // no target override and the writer skips PlcArray.
            IDictionary<string, IInternalFamilyLibraryParameterInfo[]> result = null;

            if (sortedList != null && sortedList.Count > 0)
            {
                result = new Dictionary<string, IInternalFamilyLibraryParameterInfo[]>();
                foreach (KeyValuePair<TargetType, IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>> pair in sortedList)
                {
                    // Keys become the TargetType names, and each value comes from the pin
                    // overload, which never returns null.
                    result.Add(pair.Key.ToString(), GetLibraryParameterInfos(pair.Value));
                }
            }
            return result;
        }

        private IInternalFamilyLibraryParameterInfo[] GetLibraryParameterInfos(IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pins)
        {
            // A null or empty pin dictionary gives an empty array rather than null.
            List<IInternalFamilyLibraryParameterInfo> libraryParameterInfos = new List<IInternalFamilyLibraryParameterInfo>();
            if (pins != null && pins.Count > 0)
            {
                foreach (KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> pair in pins)
                {
                    // The string form of the pin key becomes the parameter name, which the
                    // CodeGeneration entries in the XML refer to.
                    string pinName = pair.Key.ToString();
                    // Cardinality stores the text of Card; comment is empty, flags are None and
                    // payloads are null. Section, template references, fixed type, direction and
                    // access kind are copied from the pin.
                    InternalFamilyLibraryParameterInfo lpi = new InternalFamilyLibraryParameterInfo()
                    {
                        Cardinality = pair.Value.Card.ToString(),
                        CodeGeneration = GetCodeGeneration(pair.Value),
                        Comment = String.Empty,
                        InterfaceFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags.None,
                        Name = pinName,
                        PayLoadBools = null,
                        PayLoadInts = null,
                        PayLoadStrings = null,
                        Section = pair.Value.Section,
                        TemplateReferenceCardinality = pair.Value.TemplateReferenceCardinality,
                        TemplateReferenceType = pair.Value.TemplateReferenceType,
                        Type = pair.Value.FixedType,
                        PinDirection = pair.Value.Dir,
                        AccessKind = pair.Value.AccessKind
                    };
                    libraryParameterInfos.Add(lpi);
                }
            }
            return libraryParameterInfos.ToArray();
        }

        private static IDictionary<string, string> GetCodeGeneration(IFLDPinInstance pinInstance)
        {
            // Stays null when GenerateArray is null or empty, which the writer treats as no code
            // generation for this pin.
            SortedList<string, string> dict = null;
            if (pinInstance.GenerateArray != null && pinInstance.GenerateArray.Length > 0)
            {
                GenerateCode[] gcArray = pinInstance.GenerateArray;
                dict = new SortedList<string, string>();
                foreach (FragmentType fragmentType in Enum.GetValues(typeof(FragmentType)))
                {
                    // The integer value of the fragment type is the array position. With a
                    // GenerateArray of length 2, only fragment types whose value is 0 or 1 are
                    // looked at, and a null slot among those is skipped.
                    int index = (int)fragmentType;
                    if (gcArray.Length > index)
                    {
                        if (gcArray[index] != null)
                        {
                            GenerateCode gc = gcArray[index];
                            string methodName = GenerateCodeMapper.GetGenerateCodeName(fragmentType, gc);
                            string ftName = fragmentType.ToString();
                            // SortedList orders entries by name string, not by enum value; the
                            // writer regroups them by enum value anyway.
                            dict.Add(ftName, methodName);
                        }
                    }
                }
            }
            return dict;
        }

        public IFLDInternalFamily GetInternalFamilyFromFamily(IFLDFamily family)
        {
            // A null family yields null.
            IFLDInternalFamily result = null;
            if (family != null)
            {
                // The family must also implement IFLDFamilyCreation, otherwise this cast throws
                // InvalidCastException.
                IFLDFamilyCreation fldFamilyCreation = (IFLDFamilyCreation)family;
                // DefaultPins always yields an array, possibly empty, while SpecialPins that are
                // null or empty both end up as a null override.
                result = new InternalFamily()
                {
                    FamilyName = family.Type.ToString(),
                    TemplateVariables = GetTemplateParameters(family),
                    LibraryParameterInfo = GetLibraryParameterInfos(fldFamilyCreation.DefaultPins),
                    LibraryParameterInfoTargetOverride = (fldFamilyCreation.SpecialPins == null ? null : GetLibraryParameterInfos(fldFamilyCreation.SpecialPins))
                };
            }
            return result;
        }
    }
}
