/*
 * Keeps administration items in a tree keyed by ident interface type, so items can be looked up
 * per kind of ident. The constructor builds a fixed type hierarchy rooted at IIdent and then locks
 * its structure. Add and Remove file items under the node equal to their IdentType, and node keys
 * cannot be changed afterwards. Get forwards to the base lookup, except that a shallow query for
 * IConstant merges three partitions into one result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
  internal class IdentAdministrationTypeTree : IdentManagerTreeBase<Type, IIdentAdministrationItem>
  {
    /// <summary>
    /// Each parent type is added before any of its children, so every AddNode call names a parent
    /// that already exists.
    /// </summary>
    public IdentAdministrationTypeTree()
    {
      // IIdent is the only node added with a null parent, which makes it the root.
      AddNode(null, typeof(IIdent));
      AddNode(typeof(IIdent), typeof(IOperand));
      AddNode(typeof(IIdent), typeof(ILabel));
      AddNode(typeof(IIdent), typeof(IInstruction));
      AddNode(typeof(IIdent), typeof(IBlockInterfaceInfo));
      AddNode(typeof(IIdent), typeof(INativeAreaAccess));
      AddNode(typeof(IOperand), typeof(ITypeOperand));
      AddNode(typeof(IOperand), typeof(IExpression));
      AddNode(typeof(IOperand), typeof(IConstant));
      AddNode(typeof(IOperand), typeof(IStorage));
      AddNode(typeof(IOperand), typeof(IThisBlock));
      AddNode(typeof(IOperand), typeof(IDirectType));
      AddNode(typeof(IOperand), typeof(IReferenceOperand));
      AddNode(typeof(IOperand), typeof(INamedValueTypeIdent));
      AddNode(typeof(ITypeOperand), typeof(ICodeBlockOperand));
      AddNode(typeof(ITypeOperand), typeof(IDBBlock));
      AddNode(typeof(ITypeOperand), typeof(IDataTypeBlock));
      AddNode(typeof(ITypeOperand), typeof(IFBTBlock));
      AddNode(typeof(ICodeBlockOperand), typeof(IFBBlock));
      AddNode(typeof(ICodeBlockOperand), typeof(ICBBlock));
      AddNode(typeof(ICodeBlockOperand), typeof(IFCBlock));
      AddNode(typeof(ICodeBlockOperand), typeof(IMTHBlock));
      AddNode(typeof(ICodeBlockOperand), typeof(IOBBlock));
      AddNode(typeof(IDBBlock), typeof(IAufDBBlock));
      // IDepDBBlock is the only node marked private here; Get hands its publicOnly flag on to the
      // base lookup.
      AddNode(typeof(IDBBlock), typeof(IDepDBBlock)).MarkPrivate();
      AddNode(typeof(IConstant), typeof(IAlarm));
      AddNode(typeof(IConstant), typeof(ILocalConstant));
      AddNode(typeof(IConstant), typeof(ILiteralConstant));
      AddNode(typeof(IConstant), typeof(IGlobalConstant));
      AddNode(typeof(ILiteralConstant), typeof(IAddress));
      AddNode(typeof(IConstant), typeof(INamedValueIdent));
      AddNode(typeof(IStorage), typeof(ISimaticStorage));
      AddNode(typeof(IStorage), typeof(INativeIdent));
      AddNode(typeof(IStorage), typeof(INativeRegister));
      AddNode(typeof(INativeIdent), typeof(INativeIndirect));
      AddNode(typeof(ISimaticStorage), typeof(IBlockAccess));
      AddNode(typeof(ISimaticStorage), typeof(IInterfaceAccess));
      AddNode(typeof(ISimaticStorage), typeof(ISimpleAccess));
      AddNode(typeof(ISimaticStorage), typeof(IIndirectDBAccess));
      AddNode(typeof(IBlockAccess), typeof(IGlobalAccess));
      AddNode(typeof(IBlockAccess), typeof(IDataTypeAccess));
      AddNode(typeof(IInterfaceAccess), typeof(IMultInstAccess));
      AddNode(typeof(ISimpleAccess), typeof(IStructuredTagAccess));
      // This is set only after the last AddNode, so the whole hierarchy is in place before it is
      // locked.
      StructureFixed = true;
    }

    /// <summary>
    /// Node keys are the ident types themselves, so any request to re-key a node throws instead of
    /// returning a key.
    /// </summary>
    internal override Type GetNewKey(Type oldParentKey, Type newParentKey, Type oldKey)
    {
      throw new Welrator.PlcLanguages.IdentManager.IdentManagerException("Key of node in IdentManagerTypeTree must not be changed");
    }

    /// <summary>
    /// The item goes to the node for its IdentType, and its Id is passed along with it.
    /// </summary>
    internal void Add(IIdentAdministrationItem identAdministrationItem)
    {
      Type key = identAdministrationItem.IdentType;
      AddObject(null, key, identAdministrationItem.Id, identAdministrationItem);
    }

    /// <summary>
    /// The node is found by the item's current IdentType, so this must match the type the item was
    /// added under.
    /// </summary>
    internal void Remove(IIdentAdministrationItem identAdministrationItem)
    {
      Type key = identAdministrationItem.IdentType;
      RemoveObject(key, identAdministrationItem);
    }

    internal IList<IIdentAdministrationItem> Get(Type key, bool deep, bool publicOnly)
    {
      if (!deep && key == typeof(IConstant))
      {
        // Normalize IConstant so that normal constants are also returned here
        // due to historic reasons the IConstant option only refers to
        // constants from symbol file and literal constants
        // Constant         <- not part of 'access'
        //   LiteralConstant<- part of 'access'
        //   GlobalConstant <- part of 'access'
        // e.g. a literal constant which was not saved yet has not yet an id in the db
        // so they have to be returned with the typeof(IConstant) access.
        var globalConstants = GetObjects(key, false, publicOnly);
        // For example, Get(typeof(IConstant), false, true) yields the items under IConstant, then
        // those under ILiteralConstant, then those under IGlobalConstant; items under
        // ILocalConstant, IAlarm, INamedValueIdent or IAddress are not included.
        var literalConstants = GetObjects(typeof(ILiteralConstant), false, publicOnly);
        var fromDb = GetObjects(typeof(IGlobalConstant), false, publicOnly);
        // Each part is read shallowly, and the joined sequence is copied into a new list.
        return globalConstants.Concat(literalConstants).Concat(fromDb).ToList();
      }
      // Deep queries and all other keys skip the merge.
      return GetObjects(key, deep, publicOnly);
    }
  }
}
