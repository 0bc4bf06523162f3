using System;
using System.ComponentModel;
namespace Siemens.Welrator.PlcLanguages.PLCrossRef;

/// <summary>
/// The converter of the filter combo box of the assignment list: its values are the names of the
/// saved filters (with the default filter), and only those can be chosen.
/// </summary>
internal sealed class TypeConverterComboBox : StringConverter
{
    private readonly XRefAssignmentControl m_AssignmentControl;

    internal TypeConverterComboBox(XRefAssignmentControl assignmentControl)
    {
        m_AssignmentControl = assignmentControl ?? throw new ArgumentNullException(nameof(assignmentControl));
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

    /// <summary>The filter names, read anew on each call.</summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(m_AssignmentControl.FilterManager.LoadFilterNames() ?? new string[0]);
    }
}
