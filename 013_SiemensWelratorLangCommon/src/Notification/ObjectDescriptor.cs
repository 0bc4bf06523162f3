/*
 * Immutable pairing of an object id with the type ids it is considered valid for; both values are
 * stored exactly as passed, without checks.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal struct ObjectDescriptor
    {
        #region Construction
        public ObjectDescriptor(ObjectId id, IEnumerable<TypeId> validTypes) 
        {
            Id = id;
            ValidTypes = validTypes;
        }
        #endregion Construction

        #region Properties
         public ObjectId Id { get; }
         public IEnumerable<TypeId> ValidTypes { get; }
        #endregion Properties
    }
}
