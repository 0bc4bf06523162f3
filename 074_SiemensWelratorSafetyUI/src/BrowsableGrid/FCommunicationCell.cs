using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using System;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
    /// <summary>
    ///  Represents a common implementation of <see cref="IFCommunicationCell"/>
    /// </summary>
    class FCommunicationCell : IFCommunicationCell
    {
        /// <summary>
        /// Initializes an instance of <see cref="FCommunicationCell"/>.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        public FCommunicationCell(IFCommunicationBrowsable row, string column)
        {
            // Every member dereferences Row and Column, so both are required here.
            Row = row ?? throw new ArgumentNullException(nameof(row));
            Column = column ?? throw new ArgumentNullException(nameof(column));
        }

        /// <inheritdoc/>
        public bool IsSelected => Row.IsCellSelected(this);

        /// <inheritdoc/>
        public IFCommunicationBrowsable Row { get; }

        /// <inheritdoc/>
        public string Column { get; }

        /// <inheritdoc/>
        public string Text => GetPropertyValue(Row[Column]);

        /// <inheritdoc/>
        public bool IsReadOnly => Row[Column].ReadOnly;

        /// <inheritdoc/>
        public void SetValue(string value)
        {
            // Read-only cells and null text are ignored without an error, so the stored value
            // stays unchanged.
            if (!Row[Column].ReadOnly && value != null)
            {
                Row[Column].PropertyValue = ConvertValue(Row[Column], value);
            }
        }

        /// <summary>
        /// Converts the string value using the <see cref="Automation.Basics.DataBinding.IPropertyAdapter.TypeConverter"/> of the <paramref name="propertyAdapter"/>.
        /// </summary>
        /// <param name="propertyAdapter">The properity adapter containing the <see cref="TypeConverter"/>.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private object ConvertValue(IPropertyAdapter propertyAdapter, string value)
        {
            TypeConverter typeConverter = propertyAdapter.TypeConverter;
            if (typeConverter != null)
            {
                return typeConverter.ConvertFrom(DecorateValue(typeConverter, value));
            }

            // Without a converter, the typed text is stored as the string itself.
            return value;
        }

        /// <summary>
        /// Decorates the value according to the <see cref="TypeConverter"/> used for the <see cref="IPropertyAdapter"/>.
        /// </summary>
        /// <param name="typeConverter">The type converter.</param>
        /// <param name="value">The value to conver.</param>
        /// <returns>The converted value.</returns>
        /// <exception cref="InvalidOperationException">If the type converter can't be converted into any of the expected types.</exception>
        private object DecorateValue(TypeConverter typeConverter, string value)
        {
            // A converter that accepts plain strings is preferred. MultiLanguageString is only the
            // fallback, and a converter accepting neither throws.
            if (typeConverter.CanConvertFrom(typeof(string)))
            {
                return value;
            }

            if (typeConverter.CanConvertFrom(typeof(MultiLanguageString)))
            {
                return new MultiLanguageString(value);
            }

            throw new InvalidOperationException(string.Format("TypeConveter {0} cannot correctly from {1} or {2}", typeConverter, typeof(string), typeof(MultiLanguageString)));
        }

        /// <summary>
        /// Gets the properity value using the <see cref="Automation.Basics.DataBinding.IPropertyAdapter.TypeConverter"/> of the <paramref name="propertyAdapter"/>.
        /// </summary>
        /// <param name="propertyAdapter">The properity adapter containing the <see cref="TypeConverter"/>.</param>
        /// <returns>The properity value.</returns>
        private string GetPropertyValue(IPropertyAdapter propertyAdapter)
        {
            // Falls back to the raw value's ToString when there is no converter or the converter
            // returns null.
            return propertyAdapter.TypeConverter?.ConvertTo(propertyAdapter.PropertyValue, typeof(string))?.ToString() ?? propertyAdapter.PropertyValue.ToString();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Text;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Equality depends only on row and column, not on the text, so the hash combines the
            // same two parts.
            return Row.GetHashCode()
                ^ Column.GetHashCode();
        }

        /// <inheritdoc/>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // Any IFCommunicationCell can be compared, not only this class.
            if (!(obj is IFCommunicationCell cell))
            {
                throw new InvalidOperationException(string.Format("Type of objetc to compare is not valid {0} != {1}", obj.GetType(), GetType()));
            }

            // Cells are ordered by their displayed text using the current culture's comparison.
            // Two cells that are not equal can still compare as 0.
            return Text.CompareTo(cell.Text);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as IFCommunicationCell);
        }

        /// <inheritdoc/>
        public bool Equals(IFCommunicationCell other)
        {
            return other != null
                && other.Row.Equals(Row)
                && other.Column.Equals(Column);
        }
    }
}
