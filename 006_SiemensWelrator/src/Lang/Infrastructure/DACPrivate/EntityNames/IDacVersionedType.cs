/*
 * Extends IDacLibrary for versioned types, returning the version object's name and namespace and
 * the version itself as MultiLanguageString, plus a property adapter for the version property.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    internal interface IDacVersionedType : IDacLibrary
    {
        MultiLanguageString GetNameOfVersionObject();

        MultiLanguageString GetNamespaceOfVersionObject();

        MultiLanguageString GetVersion();

        IPropertyAdapter GetPropertyAdapterForVersionProperty();
    }
}
