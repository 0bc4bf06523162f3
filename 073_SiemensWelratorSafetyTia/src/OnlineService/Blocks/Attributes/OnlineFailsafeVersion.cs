/*
 * OnlineFailsafeVersion is a serializable, read-only record of one failsafe version entry, made of
 * a name, a numeric ID, a type code and a description.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes
{
    [Serializable()]
    public class OnlineFailsafeVersion : IOnlineFailsafeVersion
    {
        /// <summary>
        /// The values are set only here, since all properties are get-only.
        /// </summary>
        public OnlineFailsafeVersion(string name, int id, short type, string description)
        {
            this.Description = description;
            this.Name = name;
            this.ID = id;
            this.Type = type;
        }

        public string Name { get; }

        public int ID { get; }

        public short Type { get; }

        public string Description { get; }
    }
}
