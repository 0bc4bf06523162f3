/*
 * Turns a given list of variable keys into a closed drop-down. The list handed to the constructor
 * is kept and offered as the only allowed values each time the grid asks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters
{
    /// <summary>Offers the values a parameter of the user block can be supplied with (the given mappings) to choose from.</summary>
    public class InterfaceArgumentCollectionConverter : EnumConverter
    {
        private readonly IList<VariableLogicalKey> m_PossibleMappings;

        public InterfaceArgumentCollectionConverter(IList<VariableLogicalKey> possibleMappings, IServiceProvider serviceProvider)
            : base(typeof(VariableLogicalKey))
        {
            // A null list is replaced by an empty one, so GetStandardValues then returns an empty
            // collection instead of throwing.
            m_PossibleMappings = possibleMappings ?? new List<VariableLogicalKey>();
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so the grid accepts only entries of the list and no typed-in value.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is copied at each call, so changes the caller makes to it show up the next
            // time the drop-down opens.
            return new StandardValuesCollection(m_PossibleMappings.ToArray());
        }
    }
}
