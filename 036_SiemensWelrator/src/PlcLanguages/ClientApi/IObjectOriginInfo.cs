/*
 * Reports whether an object is client generated, by which client, and whether it is read-only.
 */
using System;




namespace Siemens.Welrator.PlcLanguages.ClientApi
{
    public interface IObjectOriginInfo
    {
        bool IsClientGenerated();
        bool IsGeneratedByClient(Guid clientId);
        bool IsReadOnly();
    }
}
