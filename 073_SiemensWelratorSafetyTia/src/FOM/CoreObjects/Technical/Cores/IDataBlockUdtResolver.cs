/*
 * Declares a check and a try-pattern lookup that relate a data block to a UDT.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    public interface IDataBlockUdtResolver
    {
        bool IsUdtForDb(IDataBlock dataBlock);
        bool TryGetUdtForDb(IDataBlock dataBlock, out IUdt udt);
    }
}
