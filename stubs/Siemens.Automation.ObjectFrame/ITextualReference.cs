// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface ITextualReference, as the PLC languages name
// it: the core service of a textual reference (TRef), an object that stands for one not yet resolved, by its name,
// subtype and type.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.ObjectFrame
{
    public interface ITextualReference
    {
        /// <summary>The name of the object the reference stands for.</summary>
        string SubstituteName { get; }

        /// <summary>The subtype of the object the reference stands for.</summary>
        string SubstituteObjectSubType { get; }

        /// <summary>The type of the object the reference stands for.</summary>
        IBrowsableTypeInfo GetSubstituteBrowsableType();
    }
}
