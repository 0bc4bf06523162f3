using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The IO type (input or output) of a transfer area on one side and direction (control
    /// <c>{prefix}IoType{suffix}</c>), shown by the names of the working context's mnemonic.
    /// </summary>
    public abstract class IOTypeController : DetailsPropertyControllerBase
    {
        protected IOTypeController(string prefix, string suffix, IDetailsControllerBase detailsController, IQCurrentMnemonicString iqCurrentMnemonicString)
            : base(prefix, "IoType", suffix, typeof(MultiLanguageString), detailsController)
        {
            IQCurrentMnemonicString = iqCurrentMnemonicString;
        }

        protected IQCurrentMnemonicString IQCurrentMnemonicString { get; }

        /// <summary>The name of the IO type (an <see cref="IoType"/> value): input or output, else empty.</summary>
        protected MultiLanguageString IqNameFromIoType(int ioType)
        {
            switch ((IoType)ioType)
            {
                case IoType.Input:
                    return IQCurrentMnemonicString.Input;
                case IoType.Output:
                    return IQCurrentMnemonicString.Output;
                default:
                    return new MultiLanguageString(string.Empty);
            }
        }

        /// <summary>The IO type of the name; <see cref="IoType.None"/> for a name that is neither.</summary>
        protected IoType IoTypeFromIqName(MultiLanguageString name)
        {
            string text = name?.ToString();
            if (text == IQCurrentMnemonicString.Input.ToString())
            {
                return IoType.Input;
            }
            return text == IQCurrentMnemonicString.Output.ToString() ? IoType.Output : IoType.None;
        }
    }
}
