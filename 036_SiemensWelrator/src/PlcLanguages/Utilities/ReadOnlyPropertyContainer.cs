/*
 * Compares read-only property container wrappers by what they wrap: equality strips every nested
 * read-only wrapper layer on both sides and compares the innermost containers, so two wrappers
 * around the same container are equal.
 */
using System;
using Basics = Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class ReadOnlyPropertyContainer : Basics.DataBinding.ReadOnlyPropertyContainerWrapper, IEquatable<ReadOnlyPropertyContainer>
    {
        public ReadOnlyPropertyContainer( Basics.DataBinding.IPropertyContainer wrappedPropertyContainer ) : base( wrappedPropertyContainer )
        {
        }

        public override bool Equals( object obj )
        {
            // A null argument or one of another type becomes null here and so yields false.
            return Equals( obj as ReadOnlyPropertyContainer );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool Equals( ReadOnlyPropertyContainer other )
        {
            if(other == null)
            {
                return false;
            }

            // This instance is itself a wrapper, so unwrapping always goes at least one level
            // deep.
            var thisPropertyContainer = GetRealPropertyContainer(this);
            var otherPropertyContainer = GetRealPropertyContainer(other);
            return thisPropertyContainer.Equals(otherPropertyContainer);
        }

        private static Basics.DataBinding.IPropertyContainer GetRealPropertyContainer( Basics.DataBinding.IPropertyContainer propertyContainer )
        {
            // Recurses until a container that is not a read-only wrapper remains, e.g. a wrapper
            // of a wrapper of C returns C.
            if ( propertyContainer is Basics.DataBinding.ReadOnlyPropertyContainerWrapper readOnlyPropertyContainerWrapper )
            {
                return GetRealPropertyContainer( readOnlyPropertyContainerWrapper.WrappedPropertyConatiner );
            }

            return propertyContainer;
        }
    }
}
