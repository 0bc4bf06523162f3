namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
    using Siemens.Welrator.Hmi.Utah.Framework;

    /// <summary>
    /// The paste branches for the row header and for the margins. CanPaste chooses them, and
    /// DoEditPaste calls them; they match the body branches of the same format.
    /// </summary>
    public partial class CopyPasteSupport
    {
        /// <summary>
        /// Pastes grid format data in the row header. Each target area takes the whole format,
        /// as in the body.
        /// </summary>
        protected virtual void PasteGridFormatInRowHeader(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            IDataObject dataObject = ((object[])args.Arguments)[0] as IDataObject;
            if (dataObject == null || !dataObject.GetDataPresent(typeof(GridAreaFormat).FullName, false))
            {
                return;
            }
            GridAreaFormat gridFormat = new GridAreaFormat(dataObject);
            foreach (AreaDescription area in targetSelection)
            {
                PasteGridAreaFormat(grid, gridFormat, area);
            }
        }

        /// <summary>
        /// Pastes text data in the row header. The text goes cell by cell, as in the body; the
        /// default input row is replaced by a new row first.
        /// </summary>
        protected virtual void PasteTextInRowHeader(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            foreach (AreaDescription area in targetSelection)
            {
                PasteTextInBody(grid, ((object[])args.Arguments)[0] as IDataObject, area);
            }
        }

        /// <summary>
        /// Pastes into the empty body margin. There is no standard scenario (CanPasteInBodyMargin
        /// answers false); a derived class that allows it writes the paste here.
        /// </summary>
        protected virtual void PasteInBodyMargin(IGrid grid, CommandArgs args)
        {
        }

        /// <summary>
        /// Pastes into the empty row header margin. There is no standard scenario
        /// (CanPasteInRowHeaderMargin answers false); a derived class that allows it writes the
        /// paste here.
        /// </summary>
        protected virtual void PasteInRowHeaderMargin(IGrid grid, CommandArgs args)
        {
        }
    }
}
