/*
 * Turns operand type strings and type-class values into ISplSwType objects, and turns those back
 * into display strings. Every string lookup goes through GetOperandSoftwareTypeOnly. There "???"
 * maps to the unknown type; otherwise the string is resolved against the target when one was
 * given, or reduced to a type class when it was not. When the static
 * ValidateSplTypeWithOperandSoftwareType switch is on, each string lookup also builds a second
 * type from the same string and throws InvalidOperationException if number, type class or name
 * disagree.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using System;
    using Siemens.Welrator.Lang.API.TypeSystem;
    internal sealed class OperandTypeStringConverter : IOperandTypeStringConverter
    {
        /// <summary>
        /// Static, so one setting applies to every instance; when true, string lookups run the
        /// checks in GetOperandSoftwareTypeAndSplType.
        /// </summary>
        public static bool ValidateSplTypeWithOperandSoftwareType { get; set; }
        private readonly VELVOTROInfo m_Target;
        /// <summary>
        /// The target may be null, which sends string lookups down the fallback path that infers
        /// only a type class.
        /// </summary>
        internal OperandTypeStringConverter(VELVOTROInfo target)
        {
            this.m_Target = target;
        }
        private VELVOTROInfo Target
        {
            get
            {
                return this.m_Target;
            }
        }

        public ISplSwType GetOperandSoftwareType(string operandSoftwareTypeString)
        {
            ISplSwType ost, splType;
            // The second type is discarded; the call matters here only because validation may
            // throw.
            this.GetOperandSoftwareTypeAndSplType(operandSoftwareTypeString, out ost, out splType);
            return ost; //返回原Type
        }

        private ISplSwType GetOperandSoftwareTypeOnly(string operandSoftwareTypeString)
        {
            ISplSwType ost;
            // Ordinal, case-sensitive exact match, tested before the target so "???" never reaches
            // ResolveType.
            if (string.Equals("???", operandSoftwareTypeString))
            {
                ost = GetOperandSoftwareType(TypeClass.OPERANDTYPE_UNKNOWN);
            }
            else if (this.Target != null)
            {
                ost = this.Target.ResolveType(operandSoftwareTypeString);
                if (ost.TypeClass == TypeClass.OPERANDTYPE_UDT)
                {
                    // A resolved UDT whose name is just the class name "OPERANDTYPE_UDT" (any
                    // case) counts as a placeholder. The string is re-parsed, and if that yields
                    // null, a wrapper type is built with the resolved class and number but the
                    // original string as its name.
                    if (string.Equals(TypeClass.OPERANDTYPE_UDT.ToString(), ost.Name, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(operandSoftwareTypeString))
                    {
                        ost = TypeParser.ParseType(operandSoftwareTypeString) ?? GetSplType(ost.TypeClass, ost.Rid, operandSoftwareTypeString);
                    }
                }
            }
            else
            {
                // Without a target only the type class can be inferred from the string, so a
                // user-defined name cannot become a specific type.
                TypeClass operandType = OperandTypeUtilites.AsOperandType(operandSoftwareTypeString);
                ost = TypeSystemUtilities.ToOperandSoftwareType(operandType, false);
            }
            return ost;
        }

        private void GetOperandSoftwareTypeAndSplType(string operandTypeString, out ISplSwType ost, out ISplSwType splType)
        {
            ost = GetOperandSoftwareTypeOnly(operandTypeString); //返回原Type
            splType = null;
            if (ValidateSplTypeWithOperandSoftwareType)
            {
                // GetSplTypeOnly always yields a UDT-class type with number 0 whose name is the
                // string itself.
                splType = GetSplTypeOnly(operandTypeString);

                // FB and SFB skip the number check; for any other class, a resolved number of 5
                // against the comparison number 0 throws.
                switch (ost.TypeClass)
                {
                    case TypeClass.OPERANDTYPE_FB:
                    case TypeClass.OPERANDTYPE_SFB:
                        // Do nothing. The number is not compared for these types.
                        break;
                    default:
                        if (ost.Rid != splType.Rid)
                        {
                            throw new InvalidOperationException(string.Format("Number of old OperandSoftwareType '10#{0}'/'16#{1}' and new IIecplType '10#{2}'/'16#{3}' are different.", ost.Rid, ost.Rid.ToString("X"), splType.Rid.ToString(), splType.Rid.ToString("X")));
                        }
                        break;
                }

                if (ost.TypeClass != splType.TypeClass)
                {
                    // A class mismatch is tolerated only for BITARRAY8 against UDT; with a UDT
                    // comparison type, ost must be UDT or BITARRAY8 to pass.
                    if ((ost.TypeClass != TypeClass.OPERANDTYPE_BITARRAY8) || (splType.TypeClass != TypeClass.OPERANDTYPE_UDT))
                    {
                        throw new InvalidOperationException("OperandType of old OperandSoftwareType '" + ost.TypeClass.ToString() + "' and new IIecplType '" + splType.TypeClass.ToString() + "' are different.");
                    }
                }

                // Names are compared without surrounding quotes and ignoring case, so "\"MyType\""
                // matches "mytype".
                if (!string.Equals(RemoveDoubleQuotes(ost.Name), RemoveDoubleQuotes(splType.Name), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new InvalidOperationException("TypeName of old OperandSoftwareType '" + ost.Name + "' and new IIecplType '" + splType.Name + "' are different.");
                }
            }
        }

        private static string RemoveDoubleQuotes(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return source;
            }
            // Trim strips every leading and trailing quote character, not just one pair.
            return source.Trim(new char[] { '\"' });
        }

        public ISplSwType GetOperandSoftwareType(TypeClass operandType)
        {
            if (operandType == TypeClass.OPERANDTYPE_UNKNOWN)
            {
                // Unknown goes through the wrapper factory with number 0 and name "???", the same
                // text tested in GetOperandSoftwareTypeOnly.
                return GetSplType(TypeClass.OPERANDTYPE_UNKNOWN, 0, "???");
            }

            return TypeSystemUtilities.ToOperandSoftwareType(operandType, false);
        }

        public TypeClass GetOperandType(string operandTypeString)
        {
            return this.GetOperandSoftwareType(operandTypeString).TypeClass;
        }

        public string GetString(OperandSoftwareType operandSoftwareType)
        {
            string name = operandSoftwareType.ToString();
            return name;
        }

        public string GetString(TypeClass operandType)
        {
            string name;
            if (operandType == TypeClass.OPERANDTYPE_UNKNOWN)
            {
                // For the unknown class the name comes from the type built with "???", not from
                // the enum text.
                name = GetOperandSoftwareType(TypeClass.OPERANDTYPE_UNKNOWN).Name;
            }
            else
            {
                name = operandType.ToString();
            }
            return name;
        }

        public ISplSwType GetSplType(string typeString)
        {
            // Same path as GetOperandSoftwareType(string), including any validation throw.
            ISplSwType type = GetOperandSoftwareType(typeString);
            return type;
        }

        private static ISplSwType GetSplTypeOnly(string typeString)
        {
            return new UnknownFLDType(typeString, typeString, TypeClass.OPERANDTYPE_UDT, TypeCategory.ELEMENTARYTYPE, 0, -1, 0);
        }

        public string GetString(ISplSwType type)
        {
            string name = type == null ? null : type.Name;
            // A null type and a type with a null name both give an empty string.
            return name == null ? string.Empty : name;
        }

        /// <summary>
        /// Unlike GetOperandSoftwareType(TypeClass), this builds an UnknownFLDType directly with
        /// number 0, named by the enum text or "???".
        /// </summary>
        public ISplSwType GetSplType(TypeClass operandType)
        {
            if (operandType == TypeClass.OPERANDTYPE_UNKNOWN)
            {
                return new UnknownFLDType("???", "???", TypeClass.OPERANDTYPE_UNKNOWN, TypeCategory.ELEMENTARYTYPE, 0, -1, 0);
            }

            return new UnknownFLDType(operandType.ToString(), operandType.ToString(), operandType, TypeCategory.ELEMENTARYTYPE, 0, -1, 0);
        }

        public ISplSwType GetSplType(TypeClass type, uint number, string name)
        {
            return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
        }
    }
}
