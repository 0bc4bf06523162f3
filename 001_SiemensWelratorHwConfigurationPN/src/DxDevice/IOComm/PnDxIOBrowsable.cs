namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// An entry of the partner list of a DX cell: the object (a partner device item) it stands for.
    /// </summary>
    internal class PnDxIOBrowsable
    {
        public PnDxIOBrowsable(IConfigBase browseObject)
        {
            BrowseObject = browseObject;
        }

        public IConfigBase BrowseObject { get; }

        public override string ToString() => BrowseObject == null ? string.Empty : AttributeUtilities.GetName((IConfigObject)BrowseObject);
    }
}
