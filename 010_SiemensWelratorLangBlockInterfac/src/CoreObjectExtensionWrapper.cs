/*
 * Implements ICoreObjectExtensionWrapper by forwarding each member to an existing extension method
 * on ICoreObject or to a static helper, adding no logic of its own. Code written against the
 * interface therefore reaches these object-frame operations without calling the extensions
 * directly, and it can be handed another implementation. The class holds no fields, so the single
 * shared Instance carries no state between callers. Arguments, defaults and results pass through
 * unchanged, so the behaviour on null input or missing links is whatever the wrapped method does.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Symbols.Symbol.Internal.IdentManager;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface
{
   internal class CoreObjectExtensionWrapper : ICoreObjectExtensionWrapper
   {
      /// <summary>
      /// Created once when the type is first used and exposed typed as the interface.
      /// </summary>
      public static ICoreObjectExtensionWrapper Instance { get; } = new CoreObjectExtensionWrapper();

      public bool IsExactTypeOf( ICoreObject coreObject, TypeId typeId )
      {
         return coreObject.IsExactTypeOf( typeId );
      }

      public bool IsInsideMasterCopies( ICoreObject block )
      {
         return block.IsInsideMasterCopies();
      }

      public bool IsInsideTypeLibrary( ICoreObject block )
      {
         return block.IsInsideTypeLibrary();
      }

      public ICoreObject GetLinkedBlock( ICoreObject root )
      {
         return root.GetLinkedBlock();
      }

      public bool HasLinks( ICoreObject coreObject, RelationId relationId )
      {
         return coreObject.HasLinks( relationId );
      }

      public IEnumerable<ICoreObject> EnumerateLinkedObjects( ICoreObject coreObject, RelationId relationId )
      {
         // This overload passes false as the extension's second argument. The overload below
         // passes the type filter instead; when it is called with no filter, the params array is
         // empty rather than null.
         return coreObject.EnumerateLinkedObjects( relationId, false );
      }

      public IEnumerable<ICoreObject> EnumerateLinkedObjects( ICoreObject coreObject, RelationId relationId,
                                                              params IObjectTypeInfo[] typeInfoFilter )
      {
         return coreObject.EnumerateLinkedObjects( relationId, typeInfoFilter );
      }

      public ICoreObject GetEnvironment( ICoreObject coreObject )
      {
         return coreObject.GetEnvironment();
      }

      public string GetName( ICoreObject coreObject )
      {
         return coreObject.GetName();
      }

      public bool IsRootFromSysLib( ICoreObject root )
      {
         return root.IsRootFromSysLib();
      }

      public ICoreObjectCollection GetParts( ICoreObject root )
      {
         return root.GetParts();
      }

      public ICoreObject CopyObject( ICoreObject newParent, ICoreObject objectToCopy )
      {
         return newParent.CopyObject( objectToCopy );
      }

      /// <summary>
      /// The refreshBl default of true is forwarded as given, and the int result is returned
      /// exactly as the extension computes it.
      /// </summary>
      public int ReplaceSubPart( ICoreObject root, ICoreObject subPart, ICoreObject withSubPart, bool refreshBl = true )
      {
         return root.ReplaceSubPart( subPart, withSubPart, refreshBl );
      }

      public uint GetPayloadCRC( ICoreObject part )
      {
         return part.GetPayloadCRC();
      }

      public int GetLinkCount( ICoreObject coreObject, RelationId relationId )
      {
         return coreObject.GetLinkCount( relationId );
      }

      public ICoreObject GetRootPart( ICoreObject block )
      {
         return block.GetRootPart();
      }

      public ICoreObject GetFirstLinkedObject( ICoreObject coreObject, RelationId relationId )
      {
         return coreObject.GetFirstLinkedObject( relationId );
      }

      public ICoreObject GetUserRootPart( ICoreObject block )
      {
         return block.GetUserRootPart();
      }

      public IDeclaration GetDeclaration( ICoreObject block )
      {
         // Unlike most members, this one goes through the static Utilities.GetDeclaration rather
         // than an ICoreObject extension.
         return Utilities.GetDeclaration( block );
      }

      public KeyValuePair<T1, T2> MakePair<T1, T2>( T1 key, T2 value )
      {
         // Not tied to ICoreObject; it forwards to the generic MakePair extension on the key.
         return key.MakePair( value );
      }

      public ICoreObject SetPartAt( ICoreObject rootPart, int fixedIndex, ICoreObject part, bool replace = false )
      {
         // replace defaults to false here and is passed through unchanged.
         return rootPart.SetPartAt( fixedIndex, part, replace );
      }

      public void ResetBusinessLogic( ICoreObject coreObject, string businessLogicDlc )
      {
         coreObject.ResetBusinessLogic( businessLogicDlc );
      }


      public string GetIECPLExpandoData( ICoreObject block, string attributeName, string defaultValue = null )
      {
         return block.GetIECPLExpandoData( attributeName, defaultValue );
      }

      public bool IsBlockType( InterfaceContext context, InterfaceContext blockType )
      {
         return context.IsBlockType( blockType );
      }

      public bool HasMakeLevel( ICoreObject block, MakeLevel level )
      {
         // The make-level check and update both go through MakeUtilities static methods;
         // SetMakeLevel's set argument defaults to true.
         return MakeUtilities.HasMakeLevel( block, level );
      }

      public bool SetMakeLevel( ICoreObject block, MakeLevel level, bool set = true )
      {
         return MakeUtilities.SetMakeLevel( block, level, set );
      }

      public BlockClass GetBlockType( ICoreObject block )
      {
         return block.GetBlockType();
      }

      public IIECPLObject GetIECPLObject( ICoreObject block )
      {
         return block.GetIECPLObject();
      }

      public Category GetTypeCategory( ICoreObject coreObject, bool throwOnError = true )
      {
         // throwOnError defaults to true and is forwarded unchanged.
         return coreObject.GetTypeCategory( throwOnError );
      }

      public void SetPartFlags( ICoreObject part, InterfacePartFlag flag, bool set = true )
      {
         // set defaults to true and is forwarded together with the flag.
         part.SetPartFlags( flag, set );
      }
   }
}
