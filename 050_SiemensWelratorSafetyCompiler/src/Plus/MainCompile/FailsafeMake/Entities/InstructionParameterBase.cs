/*
 * Common base for instruction parameters, holding a name, a parameter type and one value of type
 * TValue. The untyped Value property checks the runtime type and then funnels into TypedValue.
 * ValueChanged is raised from TypedValue, so typed and untyped assignments notify subscribers in
 * the same way.
 */
using System;

using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [System.Diagnostics.DebuggerDisplay("{Type} {Name} Value:{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(Value)}")]
    internal abstract class InstructionParameterBase<TValue>: IInstructionParameter
        where TValue : class, IValue
    {
        protected InstructionParameterBase(string name, InstructionParameterType type)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
            Type = type;
        }

        /// <inheritdoc />
        public bool HasValue => TypedValue != null;

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public InstructionParameterType Type { get; }

        public IValue Value
        {
            get => TypedValue;
            set
            {
                // Null is accepted and clears the value. A non-null value that is not a TValue
                // throws, instead of silently being stored as null.
                TValue tValue = value as TValue;
                if (value != null && tValue == null)
                {
                    throw new InvalidOperationException($"Can not assign value of type {value.GetType().FullName} to parameter with values of type {typeof(TValue).FullName}. " +
                                                        $"the parameter is of type {GetType().FullName}.");
                }
                TypedValue = tValue;
            }
        }

        public event EventHandler ValueChanged;

        private void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        // Use this function for typed assignments
        protected TValue TypedValue
        {
            get { return m_TypedValue; }
            set
            {
                // The event fires only when the stored reference changes. Assigning the same
                // instance again, or null over null, raises nothing, while an equal but distinct
                // object does raise it.
                bool notifyChange = !ReferenceEquals(m_TypedValue, value);

                m_TypedValue = value;

                if (notifyChange)
                {
                    OnValueChanged();
                }
            }
        }

        private TValue m_TypedValue;
    }
}
