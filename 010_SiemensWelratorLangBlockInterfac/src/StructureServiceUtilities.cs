/*
 * Sets tag-related attributes on a block declaration: for DBs it copies offset-addressing support
 * and the runtime identifier onto the IBLTag service, and for UDTs it stores a reason code saying
 * whether the type can be used in a tag table. The UDT check first searches the default
 * block-editor view recursively for string members, then compares the root structure depth with
 * the MDD nesting limit.
 */
using Siemens.Automation.Basics.Core.Meta;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Converter;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.PLCTextParser;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface
{
  internal static class StructureServiceUtilities
  {
    public static void SetBLTagAttributes( Siemens.Welrator.Lang.BlockInterface.IDeclaration decl )
    {
      if ( decl.IsDB )
      {
        SetSupportAddressingByOffset( decl );
      }
      else if ( decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Udt )
      {
        UpdateUdtUsableForTagTable( decl );
      }
    }

    public static bool UpdateUdtUsableForTagTable( Siemens.Welrator.Lang.BlockInterface.IDeclaration decl )
    {
      if( decl.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.Udt )
      {
        // Non-UDTs report usable without writing the attribute.
        return true;
      }

      // 0 means usable; 1 is set when any member is a string, which takes precedence; 2 is set
      // when offsets exist, the block is not a library block or IDB, and its root struct depth
      // reaches the MDD maximum nesting.
      var reason = 0;
      if ( ContainsStrings( decl.CreateStructuralView( ViewElements.DefaultBlockEditorView ) ) )
      {
        reason = 1;
      }
      else if ( decl.HasOffsets && !decl.IsLibraryBlockOrIDB )
      {
        var mdd = decl.GetMDD();
        if ( mdd != null && mdd.MaxStructureNesting <= decl.RootPart.StructDepth  )
        {
          reason = 2;
        }
      }

      decl.CoreObject.SetExpandoAttribute( "Siemens.Simatic.IECPL.TagErrorReason" , reason );
      return reason == 0;
    }

    private static bool ContainsStrings( IMemberStructuralView view )
    {
      return view.RecursiveAll().Any( member => member.TypeData.IsAnyString );
    }

    private static void SetSupportAddressingByOffset( Siemens.Welrator.Lang.BlockInterface.IDeclaration decl )
    {
      var tag = decl.CoreObject.GetService<IBLTag>();
      // Offset addressing is supported exactly when access is not symbolic-only.
      var supportsAddressingByOffset = !decl.SymbolicAccessOnly;
      tag.SupportsAddressingByOffset = supportsAddressingByOffset;
      tag.RuntimeIdentifier = (uint) decl.BlockLogicObject.RId;
    }
  }

}
