/*
 * Maps a core object to its failsafe object and lets entries be removed by ObjectId or all
 * cleared.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects
{
    internal interface IFomCoreObjectHandler : IDisposable
    {
        IFObject GetFailsafeObject(ICoreObject coreObject);
        void Clear();
        void Remove(ObjectId id);
    }
}
