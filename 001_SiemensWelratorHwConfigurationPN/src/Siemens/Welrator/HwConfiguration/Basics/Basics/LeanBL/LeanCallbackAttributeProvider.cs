/*
 * Lets a lean attribute provider answer attribute reads from a table of callbacks keyed by name,
 * which derived classes fill through AddGetAttributeCallback. TryGetGenericAttribute looks the
 * name up and runs the callback. TryGetAttribute and TryGetArrayAttribute call it and then check
 * the result's type. Every miss returns false, with the caller's default as the value.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.LeanBL
{
    /// <summary>
    /// A lean attribute provider (a DLC) that answers the attributes it has bound a callback to, by
    /// name; for other attributes it has no value.
    /// </summary>
    public abstract class LeanCallbackAttributeProvider<T> : GenericDlcBase<T>, ILeanAttributeProvider
        where T : LeanCallbackAttributeProvider<T>, new()
    {
        /// <summary>Works out the value of an attribute; false where it has none.</summary>
        public delegate bool GetAttributeCallback(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, object defaultValue, out object value);

        /// <summary>
        /// One callback per attribute name; the default string comparer is ordinal, so names match
        /// case-sensitively.
        /// </summary>
        private readonly Dictionary<string, GetAttributeCallback> m_GetAttributeCallbacks = new Dictionary<string, GetAttributeCallback>();

        /// <summary>Binds the callback to the attribute (a later one replaces an earlier one).</summary>
        protected void AddGetAttributeCallback(string attributeName, GetAttributeCallback callback)
        {
            m_GetAttributeCallbacks[attributeName] = callback;
        }

        public bool TryGetAttribute<TValue>(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, TValue defaultValue, out TValue value)
        {
            object result;
            // A callback that returns true with a value of another type, or with null, is still a
            // miss here, because the is-pattern fails. For example, a callback that yields a boxed
            // int when TValue is long gives false and the default.
            if (TryGetGenericAttribute(context, leanConfigObject, attributeName, accessCode, defaultValue, out result) && result is TValue typed)
            {
                value = typed;
                return true;
            }
            value = defaultValue;
            return false;
        }

        public bool TryGetArrayAttribute<TValue>(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, IArrayAccess<TValue> defaultValue, out IArrayAccess<TValue> arrayValue)
        {
            object result;
            // The same check for arrays: the result must implement IArrayAccess<TValue>.
            if (TryGetGenericAttribute(context, leanConfigObject, attributeName, accessCode, defaultValue, out result) && result is IArrayAccess<TValue> typed)
            {
                arrayValue = typed;
                return true;
            }
            arrayValue = defaultValue;
            return false;
        }

        public bool TryGetGenericAttribute(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, object defaultValue, out object value)
        {
            GetAttributeCallback callback;
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (attributeName != null && m_GetAttributeCallbacks.TryGetValue(attributeName, out callback))
            {
                // The callback's return value and out value pass through unchanged, so the
                // callback decides both whether there is a hit and what the value is.
                return callback(context, leanConfigObject, attributeName, accessCode, defaultValue, out value);
            }
            // An unbound name gives the default value and false.
            value = defaultValue;
            return false;
        }
    }
}
