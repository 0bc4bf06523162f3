/*
 * Turns tags into monitor operands by pairing each tag with an ident built through the table's
 * IdentAccess. Two tag kinds are handled by overloads, and each overload produces its own operand
 * type. The ident comes from a quoted name path, a quoted name or a logical address. It may be
 * null, and the operand then falls back to the tag's own name when displayed.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VAT.VatService.DOLInternal;
using Siemens.Welrator.PlcLanguages.Extensions;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    internal class VatOperandFactory : IVatOperandFactory, Siemens.Welrator.Lang.VAT.VatService.DOLInternal.IVatOperandFactory
    {
        private IIdentAccess IdentAccess { get; }

        public VatOperandFactory(IIdentAccess identAccess)
        {
            if (identAccess == null)
            {
                throw new ArgumentNullException("identAccess");
            }

            IdentAccess = identAccess;
        }

        /// <summary>
        /// Create a new vat operand for the provided block tag.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public IVatOperand Create(IBLTag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            // The ident may be null; the operand is created anyway.
            IIdent ident = this.CreateIdentFor(tag);
            return new VatTagOperand(tag, ident);
        }

        /// <summary>
        /// Create a new vat operand for the provided tag.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public IVatOperand Create(ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            IIdent ident = this.CreateIdentFor(tag);
            return new VatTagOperand2(tag, ident);
        }

        private IIdent CreateIdentFor(ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            // Tags with inconsistent data get no ident instead of causing an exception.
            if (tag.HasInconsistentData())
            {
                return null;
            }

            if (!string.IsNullOrEmpty(tag.Name))
            {
                // Each path element name is quoted and the parts are joined with dots; for
                // example, elements Motor and Speed give "Motor"."Speed".
                string assemble = string.Join(".", tag.TagPathElements.Select(a => "\"" + a.Name + "\""));
                IIdent result = this.IdentAccess.CreateIdent(assemble, null);
                return result;
            }

            {
                // Unnamed tags fall back to their logical address, and only when the address is
                // valid; otherwise there is no ident.
                if (tag.Address.IsValid)
                {
                    string logicalAddress = tag.Address.LogicalAddress;
                    IIdent result = this.IdentAccess.CreateIdent(logicalAddress);
                    return result;
                }
            }

            return null;
        }

        private IIdent CreateIdentFor(IBLTag tag)
        {
            if (tag.HasInconsistentData())
            {
                return null;
            }

            IStructureItem structureItem = tag as IStructureItem;
            IIdent result = null;

            // Structured elements with a name path and a parent get their ident from the structure
            // item itself.
            if (this.IsStructuredTagElementWithNamePath(tag, structureItem))
            {
                result = this.IdentAccess.CreateIdent(structureItem);
            }
            else if (tag != null)
            {
                // Show in Vat: "LogischerName" or "LogischeAdresse" in precedence order.
                string name = string.Empty;
                // A non-empty name wins and is quoted, so Start becomes "Start"; otherwise the
                // logical address is used. With neither, an empty string is passed to CreateIdent.
                if (!string.IsNullOrEmpty(tag.Name))
                {
                    name = "\"" + tag.Name + "\"";
                }
                else if (!string.IsNullOrEmpty(tag.LogicalAddress))
                {
                    name = tag.LogicalAddress;
                }

                result = this.IdentAccess.CreateIdent(name);
            }

            return result;
        }

        /// <summary>
        /// All checks must pass: the NamePath attribute is supported, the tag is an IStructureItem,
        /// the quoted name path is non-empty, and there is a parent. Items without a parent take
        /// the name or address path.
        /// </summary>
        private bool IsStructuredTagElementWithNamePath(IBLTag tag, IStructureItem structureItem)
        {
            return tag != null
                   && tag.IsAttributeSupported("NamePath")
                   && structureItem != null
                   && !string.IsNullOrEmpty(structureItem.GetQuotedNamePath())
                   && structureItem.Parent != null;
        }
    }
}
