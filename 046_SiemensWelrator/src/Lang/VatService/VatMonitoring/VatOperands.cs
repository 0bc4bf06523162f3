/*
 * Two operand wrappers, one per tag kind, each holding its tag and an optional ident. Operand
 * exposes the tag, and GetOperandString prefers the ident's display text.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    internal class VatTagOperand : IVatOperandInternal
    {
        private IBLTag Tag { get; }

        public IIdent Ident { get; }

        public VatTagOperand(IBLTag tag, IIdent ident)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            Tag = tag;

            // The ident is optional and is kept even when null.
            Ident = ident;
        }

        public object Operand => Tag;

        public string GetOperandString()
        {
            // The ident is null when the factory could not build one, for example for a tag with
            // inconsistent data, and the display name is shown instead.
            if (Ident == null)
            {
                return Tag.DisplayName;
            }

            return Ident.Display();
        }
    }

    internal class VatTagOperand2 : IVatOperandInternal
    {
        private ITag Tag { get; }

        public IIdent Ident { get; }

        public VatTagOperand2(ITag tag, IIdent ident)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            Tag = tag;
            Ident = ident;
        }

        public object Operand => Tag;

        public string GetOperandString()
        {
            // Same fallback for the other tag kind, but using Name.
            if (Ident == null)
            {
                return Tag.Name;
            }

            return Ident.Display();
        }
    }
}
