namespace Siemens.Welrator.Lang.Build.DACPrivate.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// The make model of a target as the build stores it (as JSON) between makes; an empty one stands for a target not yet made.
    /// </summary>
    public class MakeModel
    {
        /// <summary>
        /// The content fingerprint of each entity as it was last made, by the entity's kind and id ("Kind:Id").
        /// </summary>
        public Dictionary<string, string> ContentFingerprints { get; set; } = new Dictionary<string, string>();
    }
}
