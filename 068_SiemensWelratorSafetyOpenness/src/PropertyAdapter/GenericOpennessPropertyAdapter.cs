using System;

namespace Siemens.Welrator.Safety.Openness.PropertyAdapter
{
    /// <summary>
    /// General purpose property adapter which allows to set up functions for property's read and write.
    /// </summary>
    internal class GenericOpennessPropertyAdapter<T> : BaseOpennessPropertyAdapter<T>
    {
        /// <summary>
        /// Method used for reading the property's value.
        /// </summary>
        private readonly Func<T> m_PropertyValueGetter;

        /// <summary>
        /// Method used for setting the property's value.
        /// </summary>
        private readonly Action<T> m_PropertyValueSetter;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericOpennessPropertyAdapter&lt;T&gt;" /> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValueGetter">The property value getter.</param>
        /// <exception cref="ArgumentNullException">If the specified object is <c>null</c>.</exception>
        public GenericOpennessPropertyAdapter(object propertyOwner, string propertyName, Func<T> propertyValueGetter)
            : base(propertyOwner, propertyName, true)
        {
            if (propertyValueGetter == null)
            {
                throw new ArgumentNullException(nameof(propertyValueGetter));
            }

            this.m_PropertyValueGetter = propertyValueGetter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericOpennessPropertyAdapter&lt;T&gt;" /> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValueGetter">The property value getter.</param>
        /// <param name="propertyValueSetter">The property value setter.</param>
        /// <exception cref="ArgumentNullException">If one of the specified arguments is <c>null</c>.</exception>
        public GenericOpennessPropertyAdapter(object propertyOwner, string propertyName, Func<T> propertyValueGetter, Action<T> propertyValueSetter)
            : base(propertyOwner, propertyName, false)
        {
            if (propertyValueGetter == null)
            {
                throw new ArgumentNullException(nameof(propertyValueGetter));
            }

            if (propertyValueSetter == null)
            {
                throw new ArgumentNullException(nameof(propertyValueSetter));
            }

            this.m_PropertyValueGetter = propertyValueGetter;
            this.m_PropertyValueSetter = propertyValueSetter;
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <returns>The property value.</returns>
        protected override T GetPropertyValue()
        {
            return m_PropertyValueGetter.Invoke();
        }

        /// <summary>
        /// Called when SetValueWithoutCommand is called.
        /// </summary>
        /// <param name="value">New value.</param>
        protected override void OnSetValueWithoutCommand(T value)
        {
            // A write with or without a command invokes the same setter, so the adapter itself has
            // no separate path that skips commands.
            m_PropertyValueSetter.Invoke(value);
        }

        /// <summary>
        /// Called when [set property value] is called.
        /// </summary>
        /// <param name="value">The new value of property.</param>
        protected override void OnSetPropertyValue(T value)
        {
            m_PropertyValueSetter.Invoke(value);
        }
    }
}
