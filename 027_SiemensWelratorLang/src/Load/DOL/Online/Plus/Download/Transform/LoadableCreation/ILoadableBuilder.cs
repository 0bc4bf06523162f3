/*
 * Declares a builder that assembles a loadable step by step and hands it out through
 * ILoadableProvider, together with its factory and the loadable type and endianness enums. The
 * header, ES info and PLC info are set by plain calls. Each Add method takes a rid and returns a
 * writer for that object's content.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.LoadableAccess.DOLExternal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    internal enum LoadableType
    {
        None,
        Complete,
        Patch,
        SwContainers
    }

    internal interface ILoadableBuilder : ILoadableProvider
    {
        void SetHeader(LoadableType loadableType, IEnumerable<string> unitNames);

        void SetEsInfo(Endianness endianness, System.Version version);

        void SetPlcInfo(Endianness endianness, uint projectVersion, string moduleIdentifier);

        IASObjectSimpleWriter AddProgramCycleOb(uint rid);

        IASObjectSimpleWriter AddFc(uint rid);

        IASObjectSimpleWriter AddFb(uint rid);

        IASObjectSimpleWriter AddDb(uint rid);

        IASObjectSimpleWriter AddEsSourceInfo(uint rid);

        /// <summary>
        /// Takes the rids of the cycle's OBs as an array, next to its own rid.
        /// </summary>
        IASObjectSimpleWriter AddProgramCycle(uint rid, uint[] obRids);

        IASObjectSimpleWriter SetPlcProgramChange(uint rid);

        void AddTypeInfo(IReadOnlyList<byte> binary);
    }

    internal interface ILoadableBuilderFactory
    {
        ILoadableBuilder CreateBuilder();
    }

    internal enum Endianness
    {
        BigEndian,
        LittleEndian
    }
}
