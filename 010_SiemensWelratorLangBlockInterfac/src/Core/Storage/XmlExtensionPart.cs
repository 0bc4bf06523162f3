using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Automation.Umac.BL;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
   internal abstract class XmlExtensionPart : XmlPartBase
   {
      protected XmlExtensionPart(IStorageManager manager, ICoreObject part) : base(manager, part, InterfacePartKind.Extension)
      {
      }

      protected XmlExtensionPart(IStorageManager manager, ICoreObject part,
         InterfacePartKind kind) : base(manager, part.GetAttributeSet<IInterfacePartData>(), -1, kind)
      {
      }

      protected XmlExtensionPart(IXmlPartRoot root, InterfacePartKind kind, bool storeAsExpando = true) : base(root.StorageManager, kind, -1)
      {
         StorageRootPart = root;
         if (storeAsExpando)
            RootAttrName = EnumConverter.ToString(kind);
         else
            MergeXML = true;
      }

      public abstract int Count { get; }

      public abstract void Read(IStorageReader reader);

      public string RootAttrName
      {
         get;
      }

      /// <summary>
      /// This is false when the interface is only used as an instance, either through a shadow
      /// storage manager or a shadow member context.
      /// </summary>
      protected bool InsideRoot
      {
         get
         {
            // the interface root data can have 2 forms:
            // it can be part of an idb/fb/fc (full interface including code part) or it is just used as interface instance
            // only in the second case a shadow storage manager is used, but we need to be able to check for both cases
            if (StorageManager is StorageManagerShadow)
               return false;
            return !(StorageRootPart?.MemberContext is MemberContextShadow);
         }
      }

      protected bool HandleUndo
      {
         get
         {
            // Undo is handled only while undo is active inside a full interface, and only for
            // instance DBs or blocks that do not come from a library.
            return BlockInterfaceContext.IsUndoActive && InsideRoot && (Declaration.IsInstanceDB || !StorageRootPart.IsFromLib);
         }
      }

      public override bool DeletedDuringUndo()
      {
         // The part is removed from the root's registry under its type key before the base
         // handling, so the root stops returning a deleted part.
         StorageRootPart.ExtensionParts.Remove(GetExtensionPartType());
         return base.DeletedDuringUndo();
      }

      /// <summary>
      /// The type is the key in the root's ExtensionParts. Subclasses may override it to register
      /// under a shared type.
      /// </summary>
      public virtual Type GetExtensionPartType()
      {
         return GetType();
      }
   }
}
