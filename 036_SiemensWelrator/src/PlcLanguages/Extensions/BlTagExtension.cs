using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.Basics.Extensions;
using PlcBlocks = Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Common.BlockInterface;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.PlcLanguages.Extensions
{
    /// <summary>
    /// Static helper class that provides additional methods to a BlTag-Object
    /// </summary>
    public static class BlTagExtension
    {
        /// <summary>
        /// This method will be used to check, whether the given tag is an EAMTZ.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>true, if the passed BlTag is an EAMTZ, false if not.</returns>
        public static bool IsEamtzTag(this IBLTag tag)
        {
            //Check if the parameter contains a vaild object-reference
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            // Comparison ignores case, so "eamtztagdata" also matches. A null Target throws
            // NullReferenceException, not false.
            return tag.Target.Equals("EAMTZTagData", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// This method will be used to check, whether the given tag is a constant.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>true, if the passed BlTag is a constant, false if not.</returns>
        public static bool IsTagConstant(this IBLTag tag)
        {
            //Check if the parameter contains a vaild object-reference
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            // This uses the same case-insensitive match as IsEamtzTag, against a different target
            // name.
            return tag.Target.Equals("SimaticConstantTagData", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks, if the given tag is a child of a root tag of a structure tag.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>true, if the given tag is a child of a root with structure type.</returns>
        public static bool IsTagChildOfRootTag(this IBLTag tag)
        {
            //Check if the parameter contains a vaild object-reference
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            // Despite the method name, any tag with a parent counts, at any nesting depth, not
            // only direct children of the root.
            if (tag.Parent != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks, if the given tag is a structure of type array or udt.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>true, if the given tag is a structure of type array or udt, otherwise false.</returns>
        public static bool IsStructuredTag(this IBLTag tag)
        {
            //Check if the parameter contains a vaild object-reference
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            // A tag without a data type is treated as not structured rather than raising an error.
            if (tag.DataType == null)
            {
                return false;
            }

            //Check if the tag is a structure
            if (tag.DataType.Id == Automation.DomainServices.IBLDataType.TypeId.Structure)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks, if the given tag is a structured tag without a parent tag.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>True, if the given tag is a structured tag without a parent tag.</returns>
        public static bool IsStructuredRootTag(this IBLTag tag)
        {
            //Check if the parameter contains a vaild object-reference
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            //Check if the tag is a root tag and a structure tag
            if (!IsTagChildOfRootTag(tag) && IsStructuredTag(tag))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The belonging PLC of the tag-Object
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>The belonging PLC of the tag-Object as a core-object</returns>
        public static ICoreObject GetPlc(this IBLTag tag)
        {
            // Unlike the checks above, this method and the ones below have no null guard. A null
            // tag throws NullReferenceException.
            return tag.GetCoreObject().GetTarget();
        }

        /// <summary>
        /// The belonging ICoreObject of the tag-Object
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>The belonging ICoreObject of the tag-Object</returns>
        public static ICoreObject GetCoreObject(this IBLTag tag)
        {
            // The core object always comes from the root tag, so every member of a structure maps
            // to its root's object.
            return tag.GetRootTag().CoreObject;
        }

        /// <summary>
        /// Provides common way to get the root tag of the given tag.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>Root tag for the given tag</returns>
        public static IBLTag GetRootTag(this IBLTag tag)
        {
            return tag.Root;
        }

        /// <summary>
        /// Creates the <see cref="AccessPath"/> for the <see cref="IBLTag"/>.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Instance of an <see cref="AccessPath"/>.</returns>
        public static AccessPath GetAccessPath(this IBLTag tag)
        {
            // If the tag does not provide IStructureItem, the null result is passed on and the
            // access path call fails.
            return tag.GetService<Automation.DomainServices.StructureProvider.IStructureItem>().GetAccessPath();
        }

        /// <summary>
        /// Returns if the tag has a inconsistency in his tag-structure for runtime. (e.g. not a UDT-Tag but has children)
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>true, if the tag has a inconsistency in his tag-structure for runtime.</returns>
        public static bool HasInconsistentData(this IBLTag tag)
        {
            // This reports inconsistency only for tags inside a structure, or structured roots,
            // whose root is not typed as a user or system data type.
            return (tag.IsStructuredRootTag() || tag.IsTagChildOfRootTag()) && tag.RootTagIsNotOfTypeUdt();
        }

        /// <summary>
        /// Returns if the tag has the data-type of an UDT or not.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>true, if the root tag is not of type udt.</returns>
        public static bool RootTagIsNotOfTypeUdt(this IBLTag tag)
        {
            //Check if the parameter contains a vaild object-reference
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            var rootTag = tag.Root;
            var coreObject = rootTag?.DataType?.CoreObject;

            // A missing root or data type, or no core object, counts as "not a UDT". This makes
            // HasInconsistentData true for such structured tags.
            if (coreObject == null)
            {
                return true;
            }

            var typeId = coreObject.GetObjectType().Id;

            // Both user-defined and system data types count as UDT here.
            return typeId != PlcBlocks.UserTypeData.TypeId &&
                typeId != PlcBlocks.SystemDatatypeData.TypeId;

        }

        /// <summary>
        /// Returns if the root tag of tag has the data-type of an UDT or not.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>True, if the root tag is of type UDT, otherwise false.</returns>
        public static bool RootTagIsOfTypeUdt(this IBLTag tag)
        {
            return !tag.RootTagIsNotOfTypeUdt();
        }

        /// <summary>
        /// Gets the SimaticAddressRange for the IBLTag.
        /// </summary>
        /// <param name="tag">The tag-instance to be analyzed.</param>
        /// <returns>The SimaticAddressRange for the IBLTag.</returns>
        public static Automation.DomainServices.SimaticAddressRange GetAddressRange(this IBLTag tag)
        {
            Automation.DomainServices.SimaticAddressRange addressRange = Automation.DomainServices.SimaticAddressRange.None;

            //Part4 is the address range element in a area pointer
            object areaPointer = tag.LogicalAddressDescriptor?.AttributesAndValues["Part4"];

            if (areaPointer != null)
            {
                // An unboxing cast: if the stored value is not exactly this enum type, it throws
                // InvalidCastException.
                addressRange = (Automation.DomainServices.SimaticAddressRange)areaPointer;
            }

            return addressRange;
        }
    }
}
