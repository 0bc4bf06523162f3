/*
 * Abstract base for attributes whose subclasses each supply an associated enum value through
 * GetEnum.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    public abstract class EnumerableIdentityAttribute : Attribute
    {
        protected EnumerableIdentityAttribute()
        {
        }

        public abstract Enum GetEnum();
    }
}
