using global::Siemens.Welrator.Hmi.Utah.Framework;
using global::Siemens.Welrator.Hmi.Utah.Common.Base;
using global::Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using global::Siemens.Welrator.Hmi.Utah.Common.Services;
using global::Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using global::Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using global::Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using global::Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using System.Windows.Forms;
using System;
namespace Siemens.Welrator.Hmi.Utah.Text
{
    class RangeGridBaseReproductionSupport : CopyPasteDragDropSupport
    {
        public RangeGridBaseReproductionSupport(CopyPasteDragDropSupport reproductionSupport)
            : base(reproductionSupport)
        {
        }

        /// <summary>
        /// Additionally checks that the dropped UTAH objects have a parent of the same type as the one owning the grid.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanDropUtahObjectsInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            // The base check runs first; the row check is only evaluated when the base allows the
            // drop, so the base can veto early.
            bool canDrop = base.CanDropUtahObjectsInRowHeaderDefaultInputRowCell(grid, columnIdent, args);
            if (canDrop)
                canDrop = IsAppropriateUtahObjectsForRow(columnIdent, args == null ? null : args.Data);
            return canDrop;
        }

        /// <summary>
        /// Additionally checks that the dropped UTAH objects have a parent of the same type as the one owning the grid.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanDropUtahObjectsInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            bool canDrop = base.CanDropUtahObjectsInRowHeaderCell(grid, columnIdent, rowIdent, args);
            if (canDrop)
                canDrop = IsAppropriateUtahObjectsForRow(columnIdent, args == null ? null : args.Data);
            return canDrop;
        }

        /// <summary>
        /// Additionally checks that the dropped UTAH objects are ranges for the range value column, or images for
        /// the entry handle column of an image list.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanDropUtahObjectsInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args, IProjectMerger merger)
        {
            // The type check on the body runs only after the base check has allowed the drop.
            bool canDrop = base.CanDropUtahObjectsInBodyDefaultInputRowCell(grid, columnIdent, args, merger);
            if (canDrop)
                canDrop = IsAppropriateUtahObjectsForBody(columnIdent, args == null ? null : args.Data);
            return canDrop;
        }

        /// <summary>
        /// Additionally checks that the dropped UTAH objects are ranges for the range value column, or images for
        /// the entry handle column of an image list.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanDropUtahObjectsInBodyCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args, IProjectMerger merger)
        {
            // Same order as the default input row: the base check first, then the column-specific
            // type check.
            bool canDrop = base.CanDropUtahObjectsInBodyCell(grid, columnIdent, rowIdent, args, merger);
            if (canDrop)
                canDrop = IsAppropriateUtahObjectsForBody(columnIdent, args == null ? null : args.Data);
            return canDrop;
        }

        /// <summary>
        /// Checks the dropped text against the object the row designates for the range value column; the entry
        /// handle column accepts text only for text lists.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanDropTextInBodyCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            bool canDrop = false;
            switch (columnIdent)
            {
                case "RangeValue":
                    // Text is checked only while no begin area is set and a prototype exists;
                    // otherwise the range value column refuses the text.
                    if (PrototypeBody != null && args != null && autoFilloutSourceArea == null)
                    {
                        // Addresses the single target cell, so that validation runs against the
                        // object this row refers to rather than the prototype.
                        AreaDescription ad = new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent });
                        canDrop = CopyPasteSupport.IsValid(GetReferringObject(grid, ad), columnIdent, GetTextFormat(args.Data));
                    }
                    break;
                case "EntryHandle":
                    // Image lists never accept text in the entry handle column, because an image
                    // list entry must reference an image object.
                    canDrop = TypeResolver.IsTextList(Parent.HmiType);
                    break;
                default:
                    canDrop = base.CanDropTextInBodyCell(grid, columnIdent, rowIdent, args);
                    break;
            }
            return canDrop;
        }

        /// <summary>
        /// Checks the dropped text against the prototype range for the range value column; the entry handle
        /// column accepts text only for text lists.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanDropTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            bool canDrop = false;
            switch (columnIdent)
            {
                case "RangeValue":
                    // The default input row has no existing object yet, so the text is validated
                    // against the prototype range instead.
                    if (PrototypeBody != null && args != null && autoFilloutSourceArea == null)
                        canDrop = CopyPasteSupport.IsValid(PrototypeBody, columnIdent, GetTextFormat(args.Data));
                    break;
                case "EntryHandle":
                    canDrop = TypeResolver.IsTextList(Parent.HmiType);
                    break;
                default:
                    canDrop = base.CanDropTextInBodyDefaultInputRowCell(grid, columnIdent, args);
                    break;
            }
            return canDrop;
        }

        /// <summary>
        /// Additionally checks that the pasted UTAH objects have a parent of the same type as the one owning the grid.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanPasteUtahObjectsInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, CommandArgs args)
        {
            bool canPaste = base.CanPasteUtahObjectsInRowHeaderDefaultInputRowCell(grid, columnIdent, args);
            if (canPaste)
                canPaste = IsAppropriateUtahObjectsForRow(columnIdent, (IDataObject)args.Arguments[0]);
            return canPaste;
        }

        /// <summary>
        /// Additionally checks that the pasted UTAH objects have a parent of the same type as the one owning the grid.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanPasteUtahObjectsInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, CommandArgs args)
        {
            bool canPaste = base.CanPasteUtahObjectsInRowHeaderCell(grid, columnIdent, rowIdent, args);
            if (canPaste)
                canPaste = IsAppropriateUtahObjectsForRow(columnIdent, (IDataObject)args.Arguments[0]);
            return canPaste;
        }

        /// <summary>
        /// Additionally checks that the pasted UTAH objects are ranges for the range value column, or images for
        /// the entry handle column of an image list.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanPasteUtahObjectsInBodyDefaultInputRowCell(IGrid grid, string columnIdent, CommandArgs args, IProjectMerger merger)
        {
            // The base check runs first; the column-specific type check only narrows an allowed
            // paste.
            bool canDrop = base.CanPasteUtahObjectsInBodyDefaultInputRowCell(grid, columnIdent, args, merger);
            if (canDrop)
                canDrop = IsAppropriateUtahObjectsForBody(columnIdent, (args == null || args.Arguments == null || args.Arguments.Length == 0) ? null : args.Arguments[0] as IDataObject);
            return canDrop;
        }

        /// <summary>
        /// Additionally checks that the pasted UTAH objects are ranges for the range value column, or images for
        /// the entry handle column of an image list.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanPasteUtahObjectsInBodyCell(IGrid grid, string columnIdent, object rowIdent, CommandArgs args, IProjectMerger merger)
        {
            // The column-specific check only runs when the base already permits the paste into
            // this body cell.
            bool canDrop = base.CanPasteUtahObjectsInBodyCell(grid, columnIdent, rowIdent, args, merger);
            if (canDrop)
                canDrop = IsAppropriateUtahObjectsForBody(columnIdent, (args == null || args.Arguments == null || args.Arguments.Length == 0) ? null : args.Arguments[0] as IDataObject);
            return canDrop;
        }

        /// <summary>
        /// Checks the pasted text against the object the row designates for the range value column; the entry
        /// handle column accepts text only for text lists.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanPasteTextInBodyCell(IGrid grid, string columnIdent, object rowIdent, CommandArgs args)
        {
            bool canDrop = false;
            switch (columnIdent)
            {
                case "RangeValue":
                    if (PrototypeBody != null && args != null && autoFilloutSourceArea == null)
                    {
                        AreaDescription ad = new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent });
                        // The first command argument is cast directly to IDataObject, so the paste
                        // command must supply the data object in that position.
                        canDrop = CopyPasteSupport.IsValid(GetReferringObject(grid, ad), columnIdent, GetTextFormat((IDataObject)args.Arguments[0]));
                    }
                    break;
                case "EntryHandle":
                    canDrop = TypeResolver.IsTextList(Parent.HmiType);
                    break;
                default:
                    canDrop = base.CanPasteTextInBodyCell(grid, columnIdent, rowIdent, args);
                    break;
            }
            return canDrop;
        }

        /// <summary>
        /// Checks the pasted text against the prototype range for the range value column; the entry handle
        /// column accepts text only for text lists.
        /// Override for range-specific behaviour
        /// </summary>
        protected override bool CanPasteTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, CommandArgs args)
        {
            bool canDrop = false;
            switch (columnIdent)
            {
                case "RangeValue":
                    // Like the drop case, validation for the default input row goes against the
                    // prototype range, since no row object exists yet.
                    if (PrototypeBody != null && args != null && autoFilloutSourceArea == null)
                        canDrop = CopyPasteSupport.IsValid(PrototypeBody, columnIdent, GetTextFormat((IDataObject)args.Arguments[0]));
                    break;
                case "EntryHandle":
                    canDrop = TypeResolver.IsTextList(Parent.HmiType);
                    break;
                default:
                    canDrop = base.CanPasteTextInBodyDefaultInputRowCell(grid, columnIdent, args);
                    break;
            }
            return canDrop;
        }

        /// <summary>
        /// Picks the range type from the list type owning the grid: a text list yields a text
        /// range, an image list an image range. Any other owner type falls back to the base
        /// prototype. The result stays null when no manager can be reached.
        /// </summary>
        protected override object PrototypeBody
        {
            get
            {
                object result = null;
                Type rangeType = null;
                if (parent.HmiType == typeof(HmiTextList))
                {
                    rangeType = typeof(HmiTextRange);
                }
                else if (parent.HmiType == typeof(HmiImageList))
                {
                    rangeType = typeof(HmiImageRange);
                }

                if (rangeType != null)
                {
                    // The own manager is preferred; the grid data's collection manager is only
                    // consulted when it is absent.
                    if (manager != null)
                    {
                        result = manager.GetHmiPrototype(parent, rangeType);
                    }
                    else
                    {
                        // Without a manager, the prototype is retrieved through the collection of the grid data.
                        HmiObjectViewData objViewData = Body.GridData as HmiObjectViewData;
                        // Each link of the chain may be missing, in which case the prototype stays
                        // null and the range value column refuses text.
                        if (objViewData != null && objViewData.Collection != null && objViewData.Collection.Manager != null)
                        {
                            result = objViewData.Collection.Manager.GetHmiPrototype(parent, rangeType);
                        }
                    }
                }
                else
                {
                    result = base.PrototypeBody;
                }
                return result;
            }
        }

        /// <summary>
        /// Rejects the objects as soon as any root object, or any of its alternate handles,
        /// resolves to an object whose parent type differs from the grid owner's type. Handles that
        /// resolve to null in this context are skipped, so objects not yet present in the project
        /// do not block the drop; no root objects at all also gives true.
        /// </summary>
        private bool IsAppropriateUtahObjectsForRow(string columnIdent, IDataObject dataObject)
        {
            bool canDrop = true;
            foreach (RootObjectInfo rootObjectInfo in GetMerger(dataObject).GetRootObjectInfos())
            {
                foreach (HmiObjectHandle handle in CopyPasteSupport.AddHandleAndAlternates(null, rootObjectInfo))
                {
                    IHmiObject hmiObject = handle.GetHmiObject(context);
                    if (hmiObject != null && hmiObject.Parent.HmiType != this.Parent.HmiType)
                    {
                        canDrop = false;
                        break;
                    }
                }
                if (!canDrop)
                    break;
            }
            return canDrop;
        }

        /// <summary>
        /// Only the range value column and the entry handle column of an image list are restricted;
        /// every other column, and the entry handle column of a text list, keeps the true result.
        /// </summary>
        private bool IsAppropriateUtahObjectsForBody(string columnIdent, IDataObject dataObject)
        {
            bool canDrop = true;
            switch (columnIdent)
            {
                case "RangeValue":
                    canDrop = FindTypeInObjectData(dataObject, ".Text.IRange");
                    break;
                case "EntryHandle":
                    // For a text list the entry handle column stays true here, since text lists
                    // take text in that column rather than image objects.
                    if (TypeResolver.IsImageList(this.Parent.HmiType))
                        canDrop = FindTypeInObjectData(dataObject, ".Text.HmiImage");
                    break;
            }
            return canDrop;
        }

        /// <summary>
        /// True when any root object, or any of its alternate handles, has a type whose full name
        /// equals the resolved name of type2Find. A null data object gives false, which in turn
        /// blocks the range value column.
        /// </summary>
        private bool FindTypeInObjectData(IDataObject dataObject, string type2Find)
        {
            bool found = false;
            if (dataObject != null)
            {
                foreach (RootObjectInfo root in GetMerger(dataObject).GetRootObjectInfos())
                {
                    foreach (HmiObjectHandle handle in CopyPasteSupport.AddHandleAndAlternates(null, root))
                    {
                        if (handle.HmiType != null && handle.HmiType.FullName == Common.Base.TypeResolver.FullName(type2Find))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
            }
            return found;
        }
    }
}
