/*
 * Builds new storage idents from an existing storage's chain of access objects, and answers some
 * questions about interface accesses and offsets. The path builders share one pattern. Each access
 * object's name and deref flags are copied into a PathElement. Each index ref id is replaced by
 * the RefId of a fresh ident created from the referenced ident, keeping the old id when creation
 * returns null. The resulting path goes to CreateStorageFromStructurePath with the source's scope
 * and read-write access. The builders differ only in how the path is cut: up to the first
 * dereference, without its last step or indices, or with one member appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using DerefFlags = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DerefFlags;
using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
using Location = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions
{
  /// <summary>
  /// The class provides several "convenience" functions for identFactory.
  /// </summary>
  internal static class IdentFactoryExtensions
  {
    /// <summary>
    /// Creates a storage from the access objects of the specified storage, up to the first
    /// dereferencing access object. Index idents are copied.
    /// </summary>
    internal static IIdent GetIdentToFirstREF_TO(this IIdentFactory identFactory, ISimaticStorage simStorIdent)
    {
      if (identFactory == null)
      {
        throw new ArgumentNullException("identFactory");
      }

      if (simStorIdent == null)
      {
        throw new ArgumentNullException("simStorIdent");
      }

      IBaseAccessObject[] aos = simStorIdent.BaseAccessObjects;
      var pathList = new List<PathElement>();
      // walk through all AbsAccessObjects
      for (int idx = 0; idx < aos.Length; idx++)
      {
        DerefFlags derefFlags = aos[idx].DerefFlagsValue;
        // An element with no index ids, or one marked IgnoreNextIndirection, is copied as
        // non-indirect without indices. IgnoreNextIndirection also ends the path at that element.
        // For example, a.b.c with b marked gives the path a, b.
        if (aos[idx].RefIdIndices == null || derefFlags == DerefFlags.IgnoreNextIndirection)
        {
          pathList.Add(new PathElement(aos[idx].Name, null, DerefFlags.NonIndirect));
          if (derefFlags == DerefFlags.IgnoreNextIndirection)
          {
            break;
          }
        }
        else
        {
          // copy indices, if there is a temporary ident we take this instead
          var refIdIndices = new int[aos[idx].RefIdIndices.Length];
          for (int i = 0; i < aos[idx].RefIdIndices.Length; ++i)
          {
            var origRef = simStorIdent.IdentManager.Get(aos[idx].RefIdIndices[i]);
            // A negative id is kept as it is and the existing ident only gains a reference. A
            // non-negative id is duplicated through CreateIdent so that the new storage owns its
            // own index ident.
            if (aos[idx].RefIdIndices[i] < 0)
            {
              // references to varRef
              origRef.AddReference();  // Needed to avoid the freeing of the db/dw cell this node points to
              refIdIndices[i] = aos[idx].RefIdIndices[i];
            }
            else
            {
              IIdent refIdent = identFactory.CreateIdent(null, origRef);
              refIdIndices[i] = (refIdent == null) ? aos[idx].RefIdIndices[i] : refIdent.RefId;
            }
          }

          pathList.Add(new PathElement(aos[idx].Name, refIdIndices, derefFlags));
          // Only elements that carry index ids reach this check, so a Deref element without
          // indices does not end the walk. An indexed Deref element is itself kept in the path
          // before stopping.
          if (derefFlags == DerefFlags.Deref)
          {
            // object behind this access is unknown, forget others
            break;
          }
        }
      }

      // Returns the storage built from the path collected so far, keeping the source's scope and
      // read-write access.
      ISimaticStorage identStorage = identFactory.CreateStorageFromStructurePath(null, pathList.ToArray(), simStorIdent.Scope, AccessModifier.RW);
      return identStorage;
    }

    /// <summary>
    /// Gets the temporary IIdent of the parent of the given storage.
    /// </summary>
    /// <param name="identFactory">The ident factory.</param>
    /// <param name="simStorIdent">The given IWelratorStorage.</param>
    /// <returns>The parent IIdent.</returns>
    internal static Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetTempParentIdent(this IIdentFactory identFactory, ISimaticStorage simStorIdent)
    {
      if (identFactory == null)
      {
        throw new ArgumentNullException("identFactory");
      }

      if (simStorIdent == null)
      {
        throw new ArgumentNullException("simStorIdent");
      }

      if (simStorIdent.BaseAccessObjects != null)
      {
        // A parent exists only when the path has more than one element or the storage is indexed.
        // A single unindexed element falls through to the exception at the end of the method.
        if (simStorIdent.BaseAccessObjects.Length > 1 || simStorIdent.HasIndex != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.HasIndex.No)
        {
          // access object with more than one path elements results in new parent
          // or with indexed access takes the previous access object as parent
          if (simStorIdent.BaseAccessObjects[simStorIdent.BaseAccessObjects.Length - 1].RefIdIndices != null && simStorIdent.BaseAccessObjects[simStorIdent.BaseAccessObjects.Length - 1].RefIdIndices.Length > 0)
          {
            // When the last element is indexed, the parent keeps the whole path and only trims
            // that element's indices. For example, arr[i] gives arr.
            var aos = simStorIdent.BaseAccessObjects;

            var pathElems = new PathElement[aos.Length];

            for (var outerIdx = 0; outerIdx < pathElems.Length; outerIdx++)
            {
              DerefFlags derefFlags = aos[outerIdx].DerefFlagsValue;

              // Unlike GetIdentToFirstREF_TO, every element is copied with its own deref flags and
              // there is no early stop.
              if (aos[outerIdx].RefIdIndices == null)
              {
                pathElems[outerIdx] = new PathElement(aos[outerIdx].Name, null, derefFlags);
              }
              else
              {
                var refIdIndices = new int[aos[outerIdx].RefIdIndices.Length];

                for (var idx = 0; idx < aos[outerIdx].RefIdIndices.Length; ++idx)
                {
                  var origRef = simStorIdent.IdentManager.Get(aos[outerIdx].RefIdIndices[idx]);

                  // Here negative ids are duplicated through CreateIdent as well, instead of only
                  // gaining a reference.
                  IIdent refIdent = identFactory.CreateIdent(null, origRef);

                  refIdIndices[idx] = (refIdent == null) ? aos[outerIdx].RefIdIndices[idx] : refIdent.RefId;
                }

                pathElems[outerIdx] = new PathElement(aos[outerIdx].Name, refIdIndices, derefFlags);
              }
            }

            var indicesLastPathElem = pathElems[pathElems.Length - 1].Indices;

            // For a string character with several indices, only the last index is dropped. For
            // example, indices [i, j] become [i], which selects the string that holds the
            // character. In every other case all indices of the last element are removed. The
            // array is never null here, because the branch above checked that the last element has
            // indices.
            if (indicesLastPathElem.Length > 1 && simStorIdent.IsStringChar)
            {
              var discretIndices = new int[indicesLastPathElem.Length - 1];

              for (var idx = 0; idx < discretIndices.Length; ++idx)
              {
                discretIndices[idx] = indicesLastPathElem[idx];
              }

              pathElems[pathElems.Length - 1].Indices = discretIndices;
            }
            else
            {
              pathElems[pathElems.Length - 1].Indices = null;
            }

            ISimaticStorage simStorParent = identFactory.CreateStorageFromStructurePath(null, pathElems, simStorIdent.Scope, AccessModifier.RW);

            return simStorParent;
          }
          else if (simStorIdent is IGlobalAccess && simStorIdent.BaseAccessObjects.Length == 2)
          {
            // A global access with exactly two elements gets as parent a global ident named after
            // its first access object.
            return identFactory.CreateIdent(null, ((simStorIdent as IGlobalAccess).BaseAccessObjects[0]).Name, OperandScope.Global, AccessModifier.RW);
          }
          else
          {
            // Otherwise the parent path is every element except the last. For example, a.b.c gives
            // a.b.
            IBaseAccessObject[] aos = simStorIdent.BaseAccessObjects;

            var pathElems = new PathElement[aos.Length - 1];

            for (var outerIdx = 0; outerIdx < pathElems.Length; outerIdx++)
            {
              DerefFlags derefFlags = aos[outerIdx].DerefFlagsValue;
              if (aos[outerIdx].RefIdIndices == null)
              {
                pathElems[outerIdx] = new PathElement(aos[outerIdx].Name, null, derefFlags);
              }
              else
              {
                var refIdIndices = new int[aos[outerIdx].RefIdIndices.Length];

                for (var idx = 0; idx < aos[outerIdx].RefIdIndices.Length; ++idx)
                {
                  var origRef = simStorIdent.IdentManager.Get(aos[outerIdx].RefIdIndices[idx]);
                  IIdent refIdent = identFactory.CreateIdent(null, origRef);
                  refIdIndices[idx] = (refIdent == null) ? aos[outerIdx].RefIdIndices[idx] : refIdent.RefId;
                }

                pathElems[outerIdx] = new PathElement(aos[outerIdx].Name, refIdIndices, derefFlags);
              }
            }

            ISimaticStorage simStorParent = identFactory.CreateStorageFromStructurePath(null, pathElems, simStorIdent.Scope, AccessModifier.RW);
            return simStorParent;
          }
        }
      }

      // Reached when there are no access objects, or when the storage is a single unindexed
      // element.
      throw new BlockLogicException("No parent ident can be created for that access.");
    }

    /// <summary>
    /// Returns true only when the block in the ident manager's context is FC, FUNEO or FUNDIS and
    /// the access lies in one of the four DMPARA_FC sections. A null access gives false.
    /// </summary>
    internal static bool IsFCParaAccess(this IInterfaceAccess interfaceAccess)
    {
      if (interfaceAccess == null)
      {
        return false;
      }

      BlockClass currentBlockType = interfaceAccess.IdentManager.ExternalContext.ContextBL.Blocktype;
      if (currentBlockType != BlockClass.FC &&
          currentBlockType != BlockClass.FUNEO &&
          currentBlockType != BlockClass.FUNDIS)
      {
        return false;
      }

      // Check for DMPARA area.
      Section checkForDmParaArea = interfaceAccess.Section;
      if (checkForDmParaArea == Section.DMPARA_FC_INPUT ||
          checkForDmParaArea == Section.DMPARA_FC_OUTPUT ||
          checkForDmParaArea == Section.DMPARA_FC_IN_OUT ||
          checkForDmParaArea == Section.DMPARA_FC_RETURN)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Same test for FB and FBEO blocks. It accepts the DMPARA_FB input, output, in-out and static
    /// sections.
    /// </summary>
    internal static bool IsFBParaStatAccess(this IInterfaceAccess interfaceAccess)
    {
      if (interfaceAccess == null)
      {
        return false;
      }

      BlockClass currentBlockType = interfaceAccess.IdentManager.ExternalContext.ContextBL.Blocktype;
      if (currentBlockType != BlockClass.FB &&
          currentBlockType != BlockClass.FBEO)
      {
        return false;
      }

      // Check for DMPARA or DM area.
      Section checkForDmParaArea = interfaceAccess.Section;
      if (checkForDmParaArea == Section.DMPARA_FB_INPUT ||
          checkForDmParaArea == Section.DMPARA_FB_OUTPUT ||
          checkForDmParaArea == Section.DMPARA_FB_IN_OUT ||
          checkForDmParaArea == Section.DMPARA_FB_STATIC)
      {
        return true;
      }

      return false;
    }

    internal static uint GetBaseOffset(this ISimaticStorageExtended storage, MemoryArea area = MemoryArea.Undef)
    {
      if (storage.AccessObjects == null)
        return 0u;

      // A global access skips element 0 and looks at element 1, so it needs at least two access
      // objects.
      var firstAccessObject = storage is IGlobalAccess
        ? storage.AccessObjects[1]
        : storage.AccessObjects[0];

      if (storage.IsRootTempReference())
        return 0u;

      // An instance of an FB or DB, or an array of such instances, yields the start of the
      // requested area in the member's multi-FB layout. Any other element yields its relative bit
      // offset.
      if (firstAccessObject.Type.TypeClass == TypeClass.ARRAY &&
          (firstAccessObject.ArrayType.TypeClass == TypeClass.INSTANCE_FB ||
           firstAccessObject.ArrayType.TypeClass == TypeClass.INSTANCE_DB) ||
          firstAccessObject.Type.TypeClass == TypeClass.INSTANCE_FB ||
          firstAccessObject.Type.TypeClass == TypeClass.INSTANCE_DB)
      {
        var paramArea = storage.AccessedArea;
        // With no area given, the area is derived from the storage's accessed parameter area.
        if (area == MemoryArea.Undef)
          area = paramArea.ParamAreaToMemoryArea();

        uint baseOffset = 0u;
        IMember member;
        // For an array indexed by a variable, the layout is read from the parent of the array's
        // member rather than from the member itself.
        if (firstAccessObject.Type.TypeClass == TypeClass.ARRAY &&
            firstAccessObject.LevelHasVarIndex(storage.IdentManager))
          member = firstAccessObject.GetMember().Parent as IMember;
        else
          member = firstAccessObject.GetMember();
        var multiMemberLayout = member.MemoryLayout.MultiFB;
        // An area other than these three leaves the offset at 0.
        if (area == MemoryArea.Classic)
          baseOffset = (uint)multiMemberLayout.StartOfClassicArea;
        else if (area == MemoryArea.Nena_Retain)
          baseOffset = (uint)multiMemberLayout.StartOfRetainArea;
        else if (area == MemoryArea.Nena_Volatile)
          baseOffset = (uint)multiMemberLayout.StartOfVolatileArea;

        return baseOffset;
      }

      return firstAccessObject.RelBitOffset;
    }

    /// <summary>
    /// Gets the temporary i dent.
    /// </summary>
    /// <param name="identFactory">The ident factory.</param>
    /// <param name="identManager">the IdentManger</param>
    /// <param name="simStorIdent">The sim stor i dent.</param>
    /// <param name="memberName">Name of the member.</param>
    /// <param name="indexArray">The index array.</param>
    /// <returns>IIdent.</returns>
    /// <exception cref="System.ArgumentNullException">identFactory or simStorIdent</exception>
    /// <exception cref="System.InvalidOperationException">type member {memberName} found of DTL</exception>
    internal static ISimaticStorage GetTempMemberAccess(
          this IIdentFactory identFactory,
          IIdentManager identManager,
          ISimaticStorage simStorIdent,
          string memberName,
          params int[] indexArray)
    {
      if (identFactory == null)
      {
        throw new ArgumentNullException("identFactory");
      }

      if (simStorIdent == null)
      {
        throw new ArgumentNullException("simStorIdent");
      }

      if (string.IsNullOrEmpty(memberName))
      {
        throw new ArgumentNullException("memberName");
      }

      // Path case: every element is copied, then memberName is appended as a final non-indirect
      // element. Because indexArray is a params array, a call without extra arguments passes an
      // empty array rather than null. The appended element then gets an empty index list, and null
      // indices occur only when null is passed explicitly.
      if (simStorIdent.BaseAccessObjects != null)
      {
        IBaseAccessObject[] aos = simStorIdent.BaseAccessObjects;

        var pathElems = new PathElement[aos.Length + 1];

        for (var idx = 0; idx < aos.Length; idx++)
        {
          DerefFlags derefFlags = aos[idx].DerefFlagsValue;
          if (aos[idx].RefIdIndices == null)
          {
            pathElems[idx] = new PathElement(aos[idx].Name, null, derefFlags);
          }
          else
          {
            var refIdIndices = new int[aos[idx].RefIdIndices.Length];

            for (var innerIdx = 0; innerIdx < aos[idx].RefIdIndices.Length; ++innerIdx)
            {
              var origRef = simStorIdent.IdentManager.Get(aos[idx].RefIdIndices[innerIdx]);
              IIdent refIdent = identFactory.CreateIdent(null, origRef);
              refIdIndices[innerIdx] = (refIdent == null) ? aos[idx].RefIdIndices[innerIdx] : refIdent.RefId;
            }

            pathElems[idx] = new PathElement(aos[idx].Name, refIdIndices, derefFlags);
          }
        }

        if (indexArray != null)
        {
          var refIdIndices = new int[indexArray.Length];

          for (var idx = 0; idx < indexArray.Length; ++idx)
          {
            // Entries of indexArray are ident ids. Each one is looked up in the storage's ident
            // manager and duplicated, keeping the given id when CreateIdent returns null.
            var origRef = simStorIdent.IdentManager.Get(indexArray[idx]);
            IIdent refIdent = identFactory.CreateIdent(null, origRef);
            refIdIndices[idx] = (refIdent == null) ? indexArray[idx] : refIdent.RefId;
          }

          pathElems[aos.Length] = new PathElement(memberName, refIdIndices, DerefFlags.NonIndirect);
        }
        else
        {
          pathElems[aos.Length] = new PathElement(memberName, null, DerefFlags.NonIndirect);
        }

        ISimaticStorage simStorParent = identFactory.CreateStorageFromStructurePath(null, pathElems, simStorIdent.Scope, AccessModifier.RW);

        return simStorParent;
      }

      // If we get here we have a typed struktur ...
      if (simStorIdent.Type.TypeClass == Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct &&
          simStorIdent is IInterfaceAccess)
      {
        var interfaceAccess = (IInterfaceAccess)simStorIdent;
        IMemberContainer dtlStruct = interfaceAccess.GetMember();
        if (dtlStruct == null)
        {
          // in case member unknown try to get struct definition from argument type
          // (normally case on accessing T_DINT.lowWord)
          var plcLibrary = identManager.Target.GetTargetInfo().PlcLibrary as VelvoTroLibTargetAccess;
          // The ?. operator gives null when the library lookup finds nothing, and the null check
          // on the next line then leaves dtlStruct null.
          IIECPLObject dtlStructTemp = plcLibrary.LookupInLibrary(Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct)?.ConcretePart;
          dtlStruct = dtlStructTemp != null ? dtlStructTemp.BlockInterface.CreateStructuralView(ViewElements.Root) : null;
        }

        // An unresolved struct or an unknown member name both end in the exception below.
        IMember symbolicMember = dtlStruct != null ? dtlStruct.Children[memberName] : null;
        if (symbolicMember == null)
        {
          throw new InvalidOperationException("type member " + memberName + " found of DTL");
        }

        // The member offset is the struct access's absolute offset plus the member's relative
        // offset. For example, 100 plus 16 gives 116.
        var memberOffset = (uint)(interfaceAccess.AbsOffset + symbolicMember.MemoryLayout.Member.Relative);
        IIECPLObject iecPlObject = identManager.ExternalContext.ContextBL;
        // The parameter area passed on depends on whether the current block allows only symbolic
        // access.
        var areaCalcMode = iecPlObject.OnlySymbolicAccess ? ParameterArea.OutsideDB : ParameterArea.FB_STATIC;
        IInterfaceAccess memberAccess = identFactory.CreateInterfaceAccess(null, memberOffset, symbolicMember.TypeData.BitSize, areaCalcMode);
        return memberAccess;
      }

      return null;
    }

    /// <summary>
    /// Creates the native ident from parameter area.
    /// </summary>
    /// <param name="identFactory">The ident factory.</param>
    /// <param name="parameterArea">The parameter area.</param>
    /// <returns>INativeIdent.</returns>
    /// <exception cref="System.ArgumentNullException">identFactory</exception>
    internal static INativeIdent CreateNativeIdentFromParameterArea(this IIdentFactory identFactory, ParameterArea parameterArea)
    {
      if (identFactory == null)
      {
        throw new ArgumentNullException("identFactory");
      }

      // The table is indexed by the enum's integer value. A non-negative entry becomes the number
      // of a register native ident in pointer scope, and a negative entry makes the method return
      // null.
      int blcokPointerNumber = m_ParameterAreaToBlockPointerNumber[(int)parameterArea];
      if (blcokPointerNumber >= 0)
      {
        return identFactory.CreateNativeIdent(Location.Register, OperandScope.Pointer, blcokPointerNumber);
      }

      return null;
    }

    /// <summary>
    /// Entries line up with ParameterArea values 0 to 3, and -1 marks an area that has no block
    /// pointer.
    /// </summary>
    private static readonly int[] m_ParameterAreaToBlockPointerNumber = { -1, 2, 3, 4 };
  }
}
