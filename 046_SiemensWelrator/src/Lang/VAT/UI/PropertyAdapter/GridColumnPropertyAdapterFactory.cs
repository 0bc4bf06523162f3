/*
 * Creates GridColumnPropertyAdapter instances through one shared static instance and checks the
 * property name first. The adapter's constructor repeats the same check, so an empty name fails
 * with the same ArgumentException message either way.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Lang.VAT.UI.PropertyAdapter
{
    /// <summary>
    /// Simple factory builder for <see cref="GridColumnPropertyAdapter"/>.
    /// </summary>
    internal class GridColumnPropertyAdapterFactory : IGridColumnPropertyAdapterFactory
    {
        public static IGridColumnPropertyAdapterFactory Instance { get; }

        static GridColumnPropertyAdapterFactory()
        {
            Instance = new GridColumnPropertyAdapterFactory();
        }

        public IPropertyAdapter Create(string propertyName, MultiLanguageString tooltipText = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException($"'{nameof(propertyName)}' cannot be null or empty.", nameof(propertyName));
            }

            return new GridColumnPropertyAdapter(propertyName, tooltipText);
        }
    }
}
