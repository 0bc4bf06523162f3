// Stand-in for the host framework: Siemens.Automation.AdvancedProtection struct PasswordReference, the reference to a
// password kept by the protection service (its id, stored as text in an object's attribute).
using System;

namespace Siemens.Automation.AdvancedProtection
{
    public struct PasswordReference
    {
        private PasswordReference(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        /// <summary>Reads a reference from its text; false (and the empty reference) when the text is none.</summary>
        public static bool TryParse(string text, out PasswordReference passwordReference)
        {
            if (Guid.TryParse(text, out Guid id))
            {
                passwordReference = new PasswordReference(id);
                return true;
            }
            passwordReference = default(PasswordReference);
            return false;
        }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
