/*
 * Exposes a block extension change event that nothing here raises; it only reports whether
 * subscribers remain.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal class ExtensionCannotChange : IExtensionChanged
    {
        public event EventHandler BlockExtensionChanged;

        public bool NoRegistrationsLeft => BlockExtensionChanged == null;
    }
}
