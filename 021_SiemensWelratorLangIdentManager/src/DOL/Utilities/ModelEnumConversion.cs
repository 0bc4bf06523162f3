using System;
using ModelIdents = Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager
{
    /// <summary>
    /// The model's attribute sets keep operand types, operand ranges, sections, parameter areas and template kinds in the model's own
    /// enums; the ident manager hands them on in the type system's, the block interface's and its own. Where one meets
    /// the other the code converts here, a member to the one of the same name (case aside, any alias of the value);
    /// one the other side lacks becomes its undefined member. The interface flags keep the same bits on both sides.
    /// </summary>
    internal static class ModelEnumConversion
    {
        private static TTo ByName<TFrom, TTo>(TFrom value, TTo undefined) where TFrom : struct where TTo : struct
        {
            foreach (string name in Enum.GetNames(typeof(TFrom)))
            {
                TTo result;
                if (Enum.Parse(typeof(TFrom), name).Equals(value) && Enum.TryParse(name, true, out result))
                {
                    return result;
                }
            }
            return undefined;
        }

        public static TypeClass ToTypeClass(this ModelIdents.OperandType type)
        {
            return ByName(type, TypeClass.Undefined);
        }

        public static ModelIdents.OperandType ToOperandType(this TypeClass type)
        {
            return ByName(type, ModelIdents.OperandType.Undef);
        }

        public static ModelIdents.OperandRange ToModelOperandRange(this OperandRange range)
        {
            return ByName(range, ModelIdents.OperandRange.None);
        }

        public static Section ToInterfaceSection(this ModelIdents.Section section)
        {
            return ByName(section, Section.Undef);
        }

        public static ModelIdents.Section ToModelSection(this Section section)
        {
            return ByName(section, ModelIdents.Section.Undef);
        }

        public static ParameterArea ToInterfaceArea(this ModelIdents.ParameterArea area)
        {
            return ByName(area, ParameterArea.Undefined);
        }

        public static InterfaceFlags ToInterfaceFlags(this ModelIdents.InterfaceFlags flags)
        {
            return (InterfaceFlags)(int)flags;
        }

        public static TemplatePos ToIdentTemplatePos(this ModelIdents.TemplatePos pos)
        {
            return ByName(pos, TemplatePos.Undef);
        }

        public static ModelIdents.TemplatePos ToModelTemplatePos(this TemplatePos pos)
        {
            return ByName(pos, ModelIdents.TemplatePos.undef);
        }

        public static TemplateType ToIdentTemplateType(this ModelIdents.TemplateType type)
        {
            return ByName(type, TemplateType.Undef);
        }

        public static ModelIdents.TemplateType ToModelTemplateType(this TemplateType type)
        {
            return ByName(type, ModelIdents.TemplateType.undef);
        }

        public static ConstantValueHandling.Format ToPlatformFormat(this ModelIdents.Format format)
        {
            // The model writes compound names with an underscore (Dec_signed), the platform without (DecSigned).
            ConstantValueHandling.Format result;
            return Enum.IsDefined(typeof(ModelIdents.Format), format) && Enum.TryParse(format.ToString().Replace("_", ""), true, out result)
                ? result
                : ConstantValueHandling.Format.Undefined;
        }

        public static ConstantValueHandling.FormatFlags ToPlatformFormatFlags(this ModelIdents.FormatFlags flags)
        {
            // Bit by bit: each model flag set becomes the platform flag of the same name, if it has one.
            var result = ConstantValueHandling.FormatFlags.None;
            foreach (ModelIdents.FormatFlags flag in Enum.GetValues(typeof(ModelIdents.FormatFlags)))
            {
                ConstantValueHandling.FormatFlags platformFlag;
                if (flag != ModelIdents.FormatFlags.No_flag && (flags & flag) == flag && Enum.TryParse(flag.ToString(), true, out platformFlag))
                {
                    result |= platformFlag;
                }
            }
            return result;
        }
    }
}
