namespace Siemens.Welrator.HwConfiguration.FHwcn.Common
{
    public class FailsafeAccessControlRequiredEventArgs : System.EventArgs
    {
        public FailsafeAccessControlRequiredEventArgs(Siemens.Automation.ObjectFrame.ObjectId objectIdOfChangedObject)
        {
            ObjectIdOfChangedObject = objectIdOfChangedObject;
        }

        /// <summary>
        /// The object whose change needs the access control.
        /// </summary>
        public Siemens.Automation.ObjectFrame.ObjectId ObjectIdOfChangedObject { get; }
    }
}
