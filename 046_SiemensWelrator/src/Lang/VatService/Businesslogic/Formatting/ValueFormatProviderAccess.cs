/*
 * Builds the default value format provider. It loads a value formatter factory through the DLC
 * manager and wraps a formatter created for the default mnemonic. The constructor is private, so
 * Create is the only way to get an instance.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.Formatting
{
    internal class ValueFormatProviderAccess : IValueFormatProviderAccess
    {
        private const string Key = "Siemens.Simatic.Lang.ValueFormatting.ValueFormatter";

        public IValueFormatProvider DefaultValueFormatProvider
        { get; }

        private ValueFormatProviderAccess(Siemens.Welrator.Lang.ValueFormatting.IValueFormatter formatter)
        {
            DefaultValueFormatProvider = new ValueFormatProvider(formatter);
        }

        public static IValueFormatProviderAccess Create(IDlcManager dlcManager)
        {
            // The loaded object is cast directly, so an object of another type makes this throw
            // InvalidCastException.
            Siemens.Welrator.Lang.ValueFormatting.IValueFormatterFactory valueFormatterFactory =
                (Siemens.Welrator.Lang.ValueFormatting.IValueFormatterFactory)dlcManager.Load(Key);
            // The formatter is created for Mnemonic.Default, not for the mnemonic currently set.
            Siemens.Welrator.Lang.ValueFormatting.IValueFormatter formatter = valueFormatterFactory.CreateValueFormatter(Mnemonic.Default);

            return new ValueFormatProviderAccess(formatter);
        }
    }
}
