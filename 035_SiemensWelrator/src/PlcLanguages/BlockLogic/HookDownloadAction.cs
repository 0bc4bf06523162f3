namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;

    /// <summary>
    /// Structure containing further info for download purposes
    /// </summary>
    [PublicUse]
    public struct HookDownloadAction : IEquatable<HookDownloadAction>
    {
        private readonly Rid m_Rid;

        private readonly DownloadAction m_DownloadAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="HookDownloadAction"/> struct.
        /// </summary>
        /// <param name="rid">The rid of the block.</param>
        /// <param name="downloadAction">The download action to be taken for the block.</param>
        public HookDownloadAction(Rid rid, DownloadAction downloadAction)
        {
            this.m_Rid = rid;
            this.m_DownloadAction = downloadAction;
        }

        /// <summary>
        /// Rid of the block this info is about
        /// </summary>
        public Rid Rid { get => m_Rid; }

        /// <summary>
        /// Download action to be taken for this block
        /// </summary>
        public DownloadAction DownloadAction { get => m_DownloadAction; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other"> The object to compare with the current object as <see cref="HookDownloadAction"/></param>
        /// <returns>
        /// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(HookDownloadAction other)
        {
            // Rids are compared by their RID value only.
            return this.m_DownloadAction == other.m_DownloadAction && this.m_Rid.RID == other.m_Rid.RID;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj"> The object to compare with the current object as <see cref="object"/></param>
        /// <returns>
        /// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The type check also rejects null, so the separate null test is redundant but
            // harmless.
            if (obj == null || !(obj is HookDownloadAction))
            {
                return false;
            }

            var hda = (HookDownloadAction)obj;

            return this.Equals(hda);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing uses the whole Rid while equality uses only Rid.RID, so Rid's hash must
            // depend only on RID to stay consistent with equality.
            return this.m_Rid.GetHashCode() ^ this.m_DownloadAction.GetHashCode();
        }

        /// <summary>
        /// Core equals operator that compares two <see cref="HookDownloadAction"/> terms for equality.
        /// </summary>
        /// <param name="term1"> term1
        ///  as a <see cref="HookDownloadAction"/>
        /// </param>
        /// <param name="term2"> term2
        ///  as a <see cref="HookDownloadAction"/>
        /// </param>
        /// <returns>true or false</returns>
        public static bool operator ==(HookDownloadAction term1, HookDownloadAction term2)
        {
            return term1.Equals(term2);
        }

        /// <summary>
        /// Core not equals operator that compares two <see cref="HookDownloadAction"/> terms for inequality.
        /// </summary>
        /// <param name="term1"> term1
        ///  as a <see cref="HookDownloadAction"/>
        /// </param>
        /// <param name="term2"> term2
        ///  as a <see cref="HookDownloadAction"/>
        /// </param>
        /// <returns>true or false</returns>
        public static bool operator !=(HookDownloadAction term1, HookDownloadAction term2)
        {
            return !term1.Equals(term2);
        }
    }
}
