/*
 * Builds a fixed hierarchy of ident implementation types, each node also reachable through its
 * external interface type, and then freezes it. Idents are filed under the node of their runtime
 * type and keyed by RefId. Queries take either the class or the interface type, because both keys
 * point to the same node. A shallow query for constants is widened to include the literal and
 * global constant nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.IdentManager;

using ExternalIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Keys are Type objects and the stored objects are external idents.
    /// </summary>
    internal class IdentManagerTypeTree : IdentManagerTreeBase<Type, ExternalIdent.IIdent>, IIdentManagerTypeTree
    {
        /// <summary>
        /// Each parent must be added before its children, because AddObject throws for an unknown
        /// parent key, so the order of these calls matters. The trailing interface type is
        /// registered as an alias of the node.
        /// </summary>
        public IdentManagerTypeTree()
        {
            // The root, created with a null parent.
            AddNode(null, typeof(IdentBl.Ident), typeof(ExternalIdent.IIdent));
            AddNode(typeof(IdentBl.Ident), typeof(IdentBl.Operand), typeof(ExternalIdent.IOperand));
            AddNode(typeof(IdentBl.Ident), typeof(Label), typeof(ExternalIdent.ILabel));
            AddNode(typeof(IdentBl.Ident), typeof(IdentBl.Instruction), typeof(ExternalIdent.IInstruction));
            AddNode(typeof(IdentBl.Ident), typeof(IdentBl.BlockInterfaceInfo), typeof(ExternalIdent.IBlockInterfaceInfo));
            AddNode(typeof(IdentBl.Ident), typeof(IdentBl.NativeAreaAccess), typeof(INativeAreaAccess));

            AddNode(typeof(IdentBl.Operand), typeof(IdentBl.TypeOperand), typeof(ExternalIdent.ITypeOperand));
            AddNode(typeof(IdentBl.Operand), typeof(Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Expression), typeof(ExternalIdent.IExpression));
            AddNode(typeof(IdentBl.Operand), typeof(IdentBl.Constant), typeof(ExternalIdent.IConstant));
            AddNode(typeof(IdentBl.Operand), typeof(IdentBl.Storage), typeof(ExternalIdent.IStorage));
            AddNode(typeof(IdentBl.Operand), typeof(IdentBl.ThisBlock), typeof(ExternalIdent.IThisBlock));
            AddNode(typeof(IdentBl.Operand), typeof(Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.DirectType), typeof(IDirectType));
            AddNode(typeof(IdentBl.Operand), typeof(IdentBl.ReferenceOperand), typeof(IReferenceOperand));
            AddNode(typeof(IdentBl.Operand), typeof(IdentBl.NamedValueTypeIdent), typeof(ExternalIdent.INamedValueTypeIdent));

            AddNode(typeof(IdentBl.TypeOperand), typeof(IdentBl.CodeBlockOperand), typeof(ExternalIdent.ICodeBlockOperand));
            AddNode(typeof(IdentBl.TypeOperand), typeof(IdentBl.DBBlock), typeof(ExternalIdent.IDBBlock));
            AddNode(typeof(IdentBl.TypeOperand), typeof(IdentBl.DataTypeBlock), typeof(IDataTypeBlock));
            AddNode(typeof(IdentBl.TypeOperand), typeof(IdentBl.FBTBlock), typeof(ExternalIdent.IFBTBlock));

            AddNode(typeof(IdentBl.CodeBlockOperand), typeof(IdentBl.FBBlock), typeof(ExternalIdent.IFBBlock));
            AddNode(typeof(IdentBl.CodeBlockOperand), typeof(IdentBl.CBBlock), typeof(ExternalIdent.ICBBlock));
            AddNode(typeof(IdentBl.CodeBlockOperand), typeof(IdentBl.FCBlock), typeof(ExternalIdent.IFCBlock));
            AddNode(typeof(IdentBl.CodeBlockOperand), typeof(IdentBl.MTHBlock), typeof(ExternalIdent.IMTHBlock));
            AddNode(typeof(IdentBl.CodeBlockOperand), typeof(IdentBl.OBBlock), typeof(ExternalIdent.IOBBlock));

            AddNode(typeof(IdentBl.DBBlock), typeof(IdentBl.AufDBBlock), typeof(IAufDBBlock));
            // DepDBBlock is the only node in this tree marked with MarkPrivate; the publicOnly
            // flag of the queries is passed to the nodes alongside this mark.
            AddNode(typeof(IdentBl.DBBlock), typeof(IdentBl.DepDBBlock), typeof(IDepDBBlock)).MarkPrivate();

            AddNode(typeof(IdentBl.Constant), typeof(IdentBl.Alarm), typeof(ExternalIdent.IAlarm));
            AddNode(typeof(IdentBl.Constant), typeof(IdentBl.LocalConstant), typeof(ILocalConstant));
            AddNode(typeof(IdentBl.Constant), typeof(IdentBl.LiteralConstant), typeof(ILiteralConstant));
            AddNode(typeof(IdentBl.Constant), typeof(IdentBl.GlobalConstant), typeof(IGlobalConstant));

            // Address is a grandchild of Constant through LiteralConstant, so only deep queries on
            // Constant reach it.
            AddNode(typeof(IdentBl.LiteralConstant), typeof(IdentBl.Address), typeof(ExternalIdent.IAddress));

            // Although added after the LiteralConstant branch, NamedValueIdent is a direct child
            // of Constant.
            AddNode(typeof(IdentBl.Constant), typeof(IdentBl.NamedValueIdent), typeof(ExternalIdent.INamedValueIdent));

            AddNode(typeof(IdentBl.Storage), typeof(IdentBl.SimaticStorage), typeof(ExternalIdent.ISimaticStorage));
            AddNode(typeof(IdentBl.Storage), typeof(IdentBl.NativeIdent), typeof(ExternalIdent.INativeIdent));
            AddNode(typeof(IdentBl.Storage), typeof(IdentBl.NativeRegister), typeof(ExternalIdent.INativeRegister));

            AddNode(typeof(IdentBl.NativeIdent), typeof(IdentBl.NativeIndirect), typeof(ExternalIdent.INativeIndirect));

            AddNode(typeof(IdentBl.SimaticStorage), typeof(IdentBl.BlockAccess), typeof(IBlockAccess));
            AddNode(typeof(IdentBl.SimaticStorage), typeof(IdentBl.InterfaceAccess), typeof(ExternalIdent.IInterfaceAccess));
            
            AddNode(typeof(IdentBl.SimaticStorage), typeof(IdentBl.SimpleAccess), typeof(ExternalIdent.ISimpleAccess));
            AddNode(typeof(IdentBl.SimaticStorage), typeof(IdentBl.IndirectDBAccess), typeof(IIndirectDBAccess));

            AddNode(typeof(IdentBl.BlockAccess), typeof(IdentBl.GlobalAccess), typeof(ExternalIdent.IGlobalAccess));
            AddNode(typeof(IdentBl.BlockAccess), typeof(IdentBl.DataTypeAccess), typeof(IDataTypeAccess));

            AddNode(typeof(IdentBl.InterfaceAccess), typeof(IdentBl.MultInstAccess), typeof(ExternalIdent.IMultInstAccess));

            AddNode(typeof(IdentBl.SimpleAccess), typeof(IdentBl.StructuredTagAccess), typeof(IStructuredTagAccess));

            // From here on, removals keep empty type nodes and Clear keeps the hierarchy, dropping
            // only idents.
            StructureFixed = true;
        }

        /// <summary>
        /// Always throws, so type-node keys never change through this hook.
        /// </summary>
        internal override Type GetNewKey(Type oldParentKey, Type newParentKey, Type oldKey)
        {
            throw new IdentManagerException("Key of node in IdentManagerTypeTree must not be changed");
        }

        #region IIdentManagerTypeTree Members

        /// <summary>
        /// The runtime type is the key; when it already has a node, the null parent is ignored and
        /// the ident is stored under its RefId. A runtime type not in the hierarchy becomes a new
        /// root, and a RefId of 0 stores nothing.
        /// </summary>
        public void AddIdent(ExternalIdent.IIdent ident)
        {
            Type tree = ident.GetType();
            AddObject(null, tree, ident.RefId, ident);
        }

        /// <summary>
        /// Removes by object from the node of the runtime type; a type without a node is ignored.
        /// </summary>
        public void RemoveIdent(ExternalIdent.IIdent ident)
        {
            Type tree = ident.GetType();
            RemoveObject(tree, ident);
        }

        /// <summary>
        /// Shallow, and includes idents on private nodes.
        /// </summary>
        public IList<ExternalIdent.IIdent> GetIdentsOfType(Type key)
        {
            return GetIdentsOfType(key, false, false);
        }

        public IList<ExternalIdent.IIdent> GetIdentsOfType(Type key, bool deep, bool publicOnly)
        {
            // Example: a shallow query for IConstant returns objects stored directly on the
            // Constant node, then LiteralConstant ones, then GlobalConstant ones. LocalConstant,
            // Alarm, NamedValueIdent and Address objects are left out.
            if (deep == false
                && (key == typeof(ExternalIdent.IConstant) || key == typeof(IdentBl.Constant)))
            {
                var namedConstants = GetObjects(key, false, publicOnly);
                // Shallow, so Address idents below LiteralConstant are not included.
                var literalConstants = GetObjects(typeof(ILiteralConstant), false, publicOnly);
                var globalConstants = GetObjects(typeof(IGlobalConstant), false, publicOnly);

                return namedConstants.Concat(literalConstants).Concat(globalConstants).ToList();
            }

            return GetObjects(key, deep, publicOnly);
        }

        #endregion
    }
}
