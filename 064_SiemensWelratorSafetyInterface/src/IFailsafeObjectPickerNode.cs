using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// Node of IFailsafeObjectPickManager view model
   /// </summary>
   public interface IFailsafeObjectPickerNode
   {
      /// <summary>
      /// True if this node is and folder in the failsafe folderstructure (fall back call variant)
      /// </summary>
      bool IsFolder { get; }
      /// <summary>
      /// Enumerates all IFailsafeObjectPicker
      /// </summary>
      IEnumerable<IFailsafeObjectPickerNode> Children { get; }
      /// <summary>
      /// Ceates the core object node of this IFailsafeObjectPickNode
      /// </summary>
      ICoreObject CoreObject { get; }
      /// <summary>
      /// Name of this node
      /// </summary>
      string Name { get; }
      /// <summary>
      /// Type of the referenced block or RUBBISH_BLOCK if this node represents a folder
      /// </summary>
      BlockClass BlockType { get; }
      /// <summary>
      /// Number of the bloock or int.MaxValue if this node represents a folder
      /// </summary>
      int BlockNumber { get; }
      /// <summary>
      /// True if this node represents the failsafe folder structure root node
      /// </summary>
      bool IsNoneRepresent { get; }
      /// <summary>
      /// If this node is a folder it determines whether this node is the current programming folder
      /// </summary>
      bool IsSystemFolder { get; }
   }
}
