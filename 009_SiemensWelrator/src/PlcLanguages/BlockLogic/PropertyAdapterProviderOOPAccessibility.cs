/*
 * DLC provider that creates a PropertyAdapterOOPAccessibility only for the exact property name
 * "PlcLanguages.OOP.Accessibility" and returns null for any other name. It also holds a shared
 * table mapping Accessibility values to display strings.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class PropertyAdapterProviderOOPAccessibility : DlcBase, IGenericPropertyAdapterProvider
    {
        /// <summary>
        /// Static and internal, so it is one mutable table shared across the assembly. It covers
        /// Public, Protected and Private.
        /// </summary>
        internal static Dictionary<Accessibility, MultiLanguageString> s_Accessibilities =
            new Dictionary<Accessibility, MultiLanguageString>
            {
                {Accessibility.Public, new MultiLanguageString("Public")},
                {Accessibility.Protected, new MultiLanguageString("Protected")},
                {Accessibility.Private, new MultiLanguageString("Private")},
            };

        public IPropertyAdapter GetPropertyAdapter(string propertyName, IBrowsable browsable)
        {
            // A null browsable throws even for property names this provider would not handle.
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }
            
            // Plain ordinal string equality, so names differing only in case are not matched.
            if (propertyName == "PlcLanguages.OOP.Accessibility")
            {
                return new PropertyAdapterOOPAccessibility(propertyName, browsable);
            }

            return null;
        }
    }
}
