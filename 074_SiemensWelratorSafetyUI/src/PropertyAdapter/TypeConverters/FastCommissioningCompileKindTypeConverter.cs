/*
 * Converts the fast-commissioning compile kind to its enum name and back, mapping text that cannot
 * be parsed to None.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters
{
    using System;

    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Converter class that converts a FastCommissioningCompileKind value to a string
    /// and vice versa.
    /// </summary>
    internal class FastCommissioningCompileKindTypeConverter : TypeCoverterBase<FastCommissioningCompileKind, string>
    {
        #region TypeCoverterBase implementation

        protected override FastCommissioningCompileKind ConvertFrom(string value)
        {
            FastCommissioningCompileKind compileKind;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "5" yields
            // the value 5 even if no member has it. Null, empty or unknown names give None.
            if (!Enum.TryParse(value, out compileKind))
            {
                return FastCommissioningCompileKind.None;
            }

            return compileKind;
        }

        protected override string ConvertTo(FastCommissioningCompileKind value)
        {
            return value.ToString();
        }

        #endregion
    }
}
