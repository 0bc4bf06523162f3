namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System.Windows.Forms;

    /// <summary>
    /// The grid format (an area of cells) carried by dragged or copied data, read from the data
    /// object once it is asked for.
    /// </summary>
    public class GridFormatSerializer
    {
        private readonly IDataObject dataObject;
        private CopyPasteSupport.GridAreaFormat gridFormat;

        public GridFormatSerializer(IDataObject dataObject)
        {
            this.dataObject = dataObject;
        }

        /// <summary>True where the data holds a grid format.</summary>
        public bool IsPresent
        {
            get { return this.dataObject != null && this.dataObject.GetDataPresent(typeof(CopyPasteSupport.GridAreaFormat).FullName, false); }
        }

        public CopyPasteSupport.GridAreaFormat GridFormat
        {
            get { return this.gridFormat ?? (this.gridFormat = new CopyPasteSupport.GridAreaFormat(this.dataObject)); }
        }
    }
}
