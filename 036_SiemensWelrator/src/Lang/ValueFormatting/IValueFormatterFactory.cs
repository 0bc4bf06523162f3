/*
 * Creates value formatters from a mnemonic, from explicit mnemonic and symbol providers, or
 * without arguments, and exposes the default providers.
 */
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.ValueFormatting
{
	public interface IValueFormatterFactory
	{
		IValueFormatter CreateValueFormatter(Mnemonic mnemonic);

		IValueFormatter CreateValueFormatter(IMnemonicProvider mnemonicProvider, ISymbolProvider symbolProvider);
		IValueFormatter CreateValueFormatter();

		IMnemonicProvider GetDefaultMnemonicProvider();
		ISymbolProvider GetDefaultSymbolProvider();
	}
}
