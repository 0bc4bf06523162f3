/*
 * Captures a global constant's name, value text and type name, together with the name of the tag
 * table holding it, as plain strings. A missing value or type becomes an empty string, and null
 * arguments are rejected. Two instances are equal when their name and tag table name match,
 * whatever their value or type, so they can serve as set or dictionary keys.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Printing
{
    public class ConstantData
    {      
        public string Name { get; }
        public string Value { get; }
        public string Type { get; }

        public string TagTableName { get; }

        public ConstantData(IGlobalConstant constant, ITagtable tagtable)
        {
            if (constant == null)
            {
                throw new ArgumentNullException(nameof(constant));
            }

            if (tagtable == null)
            {
                throw new ArgumentNullException(nameof(tagtable));
            }

            Name = constant.Name;
            Value = constant.ConstantValue?.ValueString ?? "";
            Type = constant.Type?.Name ?? "";
            TagTableName = tagtable.Name;
        }

        protected bool Equals(ConstantData other)
        {
            return    other != null  
                && Name == other.Name
                && TagTableName == other.TagTableName;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means a derived instance never equals a base ConstantData, even
            // when its fields match.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ConstantData)obj);
        }
        public override int GetHashCode()
        {
            // Hashes only the two fields Equals compares, so equal objects get equal hashes; the
            // multiplier stops swapped name and table pairs from hashing alike.
            return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ (TagTableName != null ? TagTableName.GetHashCode() : 0);
        }
    }
}
