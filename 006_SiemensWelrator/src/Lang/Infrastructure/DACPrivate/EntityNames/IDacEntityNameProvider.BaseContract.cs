/*
 * Declares the shared base contract that IDacLibrary and IDacProject extend, giving each a
 * unit-name property adapter, a type-in-work check with its extension text, and the parent object.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    using Siemens.Automation.Basics;

    internal interface IDacEntityNameProvider
    {
        IPropertyAdapter GetPropertyAdapterForUnitName();

        bool IsTypeAndTypeIsInWork();

        MultiLanguageString TypeInWorkExtension { get; }

        IIECPLObject GetParent();
    }
}
