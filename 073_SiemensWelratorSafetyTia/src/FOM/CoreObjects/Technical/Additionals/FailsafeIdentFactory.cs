/*
 * Adapts an IIdentFactory to the failsafe ident factory interface by forwarding every call to it.
 * Methods that take failsafe block wrappers reject null with ArgumentNullException and pass on the
 * encapsulated core object. Some overloads fill in a fixed argument that the interface does not
 * expose, such as AccessModifier.None or false. The class holds no state besides the wrapped
 * factory.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FailsafeIdentFactory : IFailsafeIdentFactory
    {
        /// <summary>
        /// Not checked for null, so a null factory only shows up on the first forwarded call.
        /// </summary>
        private IIdentFactory IdentFactory { get; }

        internal FailsafeIdentFactory(IIdentFactory identFactory)
        {
            IdentFactory = identFactory;
        }

        public IIdent CreateGlobalAccess(CrossRefLocation xref, int dbNr, uint offset, OperandWidth width)
        {
            return IdentFactory.CreateGlobalAccess(xref, dbNr, offset, width);
        }

        public IIdent CreateGlobalAccess(CrossRefLocation xref, int dbNr, PathElement[] path)
        {
            // Always passes AccessModifier.None, as CreateIdent and CreateStorageFromStructurePath
            // do too.
            return IdentFactory.CreateGlobalAccess(xref, dbNr, path, AccessModifier.None);
        }

        public IIdent CreateGlobalAccess(CrossRefLocation xref, IOfflineBlockBase db, IMember member)
        {
            if (db == null)
            {
                throw new ArgumentNullException(nameof(db));
            }
            // The failsafe block wrapper is unwrapped to its core object, which is what the
            // wrapped factory takes.
            return IdentFactory.CreateGlobalAccess(xref, db.ExtractEncapsulatedCoreObject(), member);
        }

        public IIdent CreateConstant(CrossRefLocation xref, string name, IInitInfo initInfo, FormatFlags formatFlags)
        {
            return IdentFactory.CreateConstant(xref, name, initInfo, formatFlags);
        }

        public IIdent CreateIdent(CrossRefLocation xref, string labelString, OperandScope scope)
        {
            return IdentFactory.CreateIdent(xref, labelString, scope, AccessModifier.None);
        }

        public IInstruction CreateInstruction(CrossRefLocation? xrefLocation, IFObject block, bool inheritVersion)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            // Passing true also throws ArgumentNullException naming block, so only false is
            // accepted; the flag itself is never forwarded.
            if (inheritVersion)
            {
                throw new ArgumentNullException(nameof(block));
            }
            // The nullable cross-reference location is passed through unchanged, including null.
            return IdentFactory.CreateInstruction(xrefLocation, block.ExtractEncapsulatedCoreObject());
        }

        public ITypeOperand CreateTypeOperand(CrossRefLocation xref, IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            return IdentFactory.CreateTypeOperand(xref, block.ExtractEncapsulatedCoreObject());
        }

        public IIdent CreateTypeOperand(CrossRefLocation xref, BlockClass blockType, int blockNumber)
        {
            // The wrapped factory's last argument is always false in this overload.
            return IdentFactory.CreateTypeOperand(xref, blockType, blockNumber, false);
        }

        public IIdent CreateStorageFromStructurePath(CrossRefLocation xref, PathElement[] pathElem, OperandScope scope)
        {
            return IdentFactory.CreateStorageFromStructurePath(xref, pathElem, scope, AccessModifier.None);
        }

        public IIdent CreateInterfaceAccess(CrossRefLocation xref, uint absOffset, OperandWidth width, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea area)
        {
            return IdentFactory.CreateInterfaceAccess(xref, absOffset, width, area);
        }

        public IIdent CreateSimpleAccess(CrossRefLocation xref, OperandRange range, uint offset, OperandWidth width, SimpleAccessModifier modifier)
        {
            return IdentFactory.CreateSimpleAccess(xref, range, offset, width, modifier);
        }

        public IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation xrefCall, int refId)
        {
            // Forwards the call location and reference id unchanged.
            return IdentFactory.CreateBlockInterfaceInfo(xrefCall, refId);
        }
    }
}
