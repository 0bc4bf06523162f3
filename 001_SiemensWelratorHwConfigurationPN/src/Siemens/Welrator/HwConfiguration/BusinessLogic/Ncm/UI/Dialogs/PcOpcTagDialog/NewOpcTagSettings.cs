namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog
{
    /// <summary>
    /// The OPC settings of a tag for one connection: visibility, access rights, engineering limits,
    /// history (HDA) settings and the tag's identifier, as the PC station's OPC tag blob stores them.
    /// </summary>
    public class NewOpcTagSettings
    {
        public NewOpcTagSettings()
        {
        }

        /// <summary>The settings of a tag as a tag list gives them.</summary>
        public NewOpcTagSettings(double euLo, double euHi, bool visible, int indexOfConnection, AccessRights tagAccessRights, bool hdaActivated, byte[] commonObjectIdentifier, int indexIntoFixedIndexCollection)
        {
            EuLo = euLo;
            EuHi = euHi;
            Visible = visible;
            IndexOfConnection = indexOfConnection;
            TagAccessRights = tagAccessRights;
            HdaActivated = hdaActivated;
            CommonObjectIdentifier = commonObjectIdentifier;
            IndexIntoFixedIndexCollection = indexIntoFixedIndexCollection;
        }

        public bool Visible { get; set; }

        public AccessRights TagAccessRights { get; set; }

        public int IndexOfConnection { get; set; }

        public double EuLo { get; set; }

        public double EuHi { get; set; }

        /// <summary>The index into the fixed list of tags the settings were stored with.</summary>
        public int IndexIntoFixedIndexCollection { get; set; }

        public byte[] CommonObjectIdentifier { get; set; }

        public bool HdaActivated { get; set; }

        public double HdaDeadband { get; set; }

        public double HdaSamplingRate { get; set; }
    }
}
