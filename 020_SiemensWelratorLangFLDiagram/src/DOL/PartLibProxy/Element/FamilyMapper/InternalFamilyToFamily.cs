/*
 * Turns an internal family record read from the library XML into a family object.
 * GetFamilyFromInternalFamily creates a Family from the parsed family type, adds its template
 * variables, and then appends pins. Pins come first from the default parameter list, then from
 * each per-target override list. Pins, code-generation hooks and template associations are all
 * added through the IFLDFamilyCreation view of the same Family instance that is returned as
 * IFLDFamily.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyMapper
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal class InternalFamilyToFamily
    {
        /// <summary>
        /// Hands back a single object under two interfaces: the return value is used for building
        /// and the out parameter goes to the caller. FamilyName must name a FamilyType member, or
        /// Enum.Parse throws.
        /// </summary>
        private static IFLDFamilyCreation GetNewFLDFamily(IFLDInternalFamily internalFamily, out IFLDFamily family)
        {
            FamilyType familyType = (FamilyType)System.Enum.Parse(typeof(FamilyType), internalFamily.FamilyName);
            Family fLDFamilyCreation = new Family(familyType, internalFamily);
            family = fLDFamilyCreation;
            return fLDFamilyCreation;
        }

        private static void AddTemplateVariablesFromFLDInternalFamily(IFLDInternalFamily fldInternalFamily, IFLDFamilyCreation familyCreation)
        {
            // A null or empty template variable array leaves the family without template parameter
            // info. Otherwise CreateTemplateParameterInfoArray is called once with all the
            // variables.
            if (fldInternalFamily.TemplateVariables != null && fldInternalFamily.TemplateVariables.Length != 0)
            {
                List<IFamilyTemplateInfo> templateInfos = new List<IFamilyTemplateInfo>();
                TemplateParameter[] templateVariables = fldInternalFamily.TemplateVariables;
                foreach (TemplateParameter item in templateVariables)
                {
                    // Each template parameter is copied with its type, position and name, and the
                    // array order is kept.
                    templateInfos.Add(new FamilyTemplateInfo(item.Type, item.Pos, item.Name));
                }

                familyCreation.CreateTemplateParameterInfoArray(templateInfos.ToArray());
            }
        }

        private static void AddParametersFromFLDInternalFamily(IFLDFamilyCreation familyCreation, IEnumerable<IInternalFamilyLibraryParameterInfo> parameterInfos, TargetType? targetType = null)
        {
            if (parameterInfos == null)
            {
                return;
            }

            foreach (IInternalFamilyLibraryParameterInfo parameterInfo in parameterInfos)
            {
                // The cardinality string must name a Cardinality member, or Enum.Parse throws
                // ArgumentException.
                Cardinality argCardinality = (Cardinality)System.Enum.Parse(typeof(Cardinality), parameterInfo.Cardinality);
                ILibraryParameterInfo libraryParameterInfo = parameterInfo;
                IFLDPartConnectionInternalUId appendUId = PinID.FromString(libraryParameterInfo.Name);
                TypeClass argTypeClass = libraryParameterInfo.Type.TypeClass;
                // A template-typed parameter whose declared type class is Invalid is appended as
                // Object. A parameter with no template reference keeps its declared type class,
                // even when that class is Invalid.
                if (!string.IsNullOrWhiteSpace(libraryParameterInfo.TemplateReferenceType) && argTypeClass == TypeClass.Invalid)
                {
                    argTypeClass = TypeClass.Object;
                }
                // targetType is null for default pins and holds the override target for override
                // pins.
                IFLDPinInstance newPin = familyCreation.AppendPin(targetType, appendUId, parameterInfo.PinDirection, libraryParameterInfo.Section, argTypeClass, argCardinality, parameterInfo.AccessKind);
                if (parameterInfo.CodeGeneration != null)
                {
                    // Each entry maps a FragmentType member name to a generator name.
                    // GenerateCodeMapper resolves the name, and the result is registered against
                    // the new pin's UId.
                    foreach (System.Collections.Generic.KeyValuePair<string, string> item in parameterInfo.CodeGeneration)
                    {
                        var fragmentType = (Siemens.Welrator.Lang.FLDiagram.DOL.Fragment.FragmentType)System.Enum.Parse(typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Fragment.FragmentType), item.Key);
                        GenerateCode generateCodeMethod = GenerateCodeMapper.GetGenerateCodeMethod(fragmentType, item.Value);
                        familyCreation.Set(newPin.UId, fragmentType, generateCodeMethod);
                    }
                }

                // Cardinality and type template associations are registered only for default pins.
                // Override pins receive their pins and code hooks but no template associations.
                if (!targetType.HasValue)
                {
                    if (!string.IsNullOrWhiteSpace(libraryParameterInfo.TemplateReferenceCardinality))
                    {
                        familyCreation.AppendTemplateAssociation(TemplateType.PortCardinality, newPin.UId, libraryParameterInfo.TemplateReferenceCardinality);
                    }

                    if (!string.IsNullOrWhiteSpace(libraryParameterInfo.TemplateReferenceType))
                    {
                        familyCreation.AppendTemplateAssociation(TemplateType.PortType, newPin.UId, libraryParameterInfo.TemplateReferenceType);
                    }
                }
            }
        }

        /// <summary>
        /// A null internal family returns null.
        /// </summary>
        public IFLDFamily GetFamilyFromInternalFamily(IFLDInternalFamily internalFamily)
        {
            IFLDFamily family = null;
            if (internalFamily != null)
            {
                IFLDFamilyCreation familyCreation = GetNewFLDFamily(internalFamily, out family);
                AddTemplateVariablesFromFLDInternalFamily(internalFamily, familyCreation);
                // Default parameters are appended first, then each override list in the
                // dictionary's enumeration order.
                AddParametersFromFLDInternalFamily(familyCreation, internalFamily.LibraryParameterInfo);
                if (internalFamily.LibraryParameterInfoTargetOverride != null)
                {
                    foreach (KeyValuePair<string, IInternalFamilyLibraryParameterInfo[]> item in internalFamily.LibraryParameterInfoTargetOverride)
                    {
                        // Each override key must name a TargetType member, or Enum.Parse throws.
                        TargetType targetTypeNode = (TargetType)System.Enum.Parse(typeof(TargetType), item.Key);
                        AddParametersFromFLDInternalFamily(familyCreation, item.Value, targetTypeNode);
                    }
                }
            }

            return family;
        }
    }
}
