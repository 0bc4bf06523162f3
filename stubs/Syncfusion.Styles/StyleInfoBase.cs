// Stands in for the Syncfusion control library (no registry serves it): a style. A property reads
// the style's own value, else the first base style's that has one, else the property's default.
using System.Collections.Generic;

namespace Syncfusion.Styles
{
    public abstract class StyleInfoBase
    {
        protected StyleInfoBase(StyleInfoStore store)
            : this(null, store)
        {
        }

        protected StyleInfoBase(StyleInfoIdentityBase identity, StyleInfoStore store)
        {
            Identity = identity;
            Store = store;
        }

        public StyleInfoIdentityBase Identity { get; }

        public StyleInfoStore Store { get; }

        protected object GetValue(string name, object defaultValue)
        {
            StyleInfoBase holder = FindHolder(name, new HashSet<StyleInfoBase>());
            return holder != null ? holder.Store.GetValue(name) : defaultValue;
        }

        protected void SetValue(string name, object value)
        {
            Store.SetValue(name, value);
        }

        protected void ResetValue(string name)
        {
            Store.ResetValue(name);
        }

        /// <summary>Whether the style holds the value itself (so it is saved with it).</summary>
        protected bool HasOwnValue(string name)
        {
            return Store.IsValueModified(name);
        }

        StyleInfoBase FindHolder(string name, HashSet<StyleInfoBase> seen)
        {
            if (!seen.Add(this))
            {
                return null;
            }
            if (Store.IsValueModified(name))
            {
                return this;
            }
            if (Identity == null)
            {
                return null;
            }
            foreach (StyleInfoBase baseStyle in Identity.GetBaseStyles(this) ?? new StyleInfoBase[0])
            {
                StyleInfoBase holder = baseStyle?.FindHolder(name, seen);
                if (holder != null)
                {
                    return holder;
                }
            }
            return null;
        }
    }
}
