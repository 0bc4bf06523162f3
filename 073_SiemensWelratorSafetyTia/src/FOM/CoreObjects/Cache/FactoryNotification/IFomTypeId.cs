/*
 * Collects object ids under one TypeId, with add, remove, membership test and an emptiness check.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal interface IFomTypeId
    {
        TypeId TypeId { get; }
        void RegisterObjectId(ObjectId objectId);
        void RemoveObjectId(ObjectId objectId);
        bool ContainsObjectId(ObjectId objectId);
        bool IsEmpty();
    }
}
