using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The names the details of an address mapping show for the two IO types of a transfer area, in the
    /// mnemonic of the working context (international: I for input, Q for output).
    /// </summary>
    public class IQCurrentMnemonicString
    {
        public IQCurrentMnemonicString(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }

        public MultiLanguageString Input { get; } = new MultiLanguageString("I");

        public MultiLanguageString Output { get; } = new MultiLanguageString("Q");
    }
}
