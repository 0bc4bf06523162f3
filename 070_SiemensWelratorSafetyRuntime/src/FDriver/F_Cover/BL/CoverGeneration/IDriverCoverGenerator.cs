/*
 * Declares a cover generator that also extends ICoverGenerator and is IDisposable.
 * GetOrCreateCoverSchema returns the schema type that GenerateSystemAndCodedInterface takes
 * together with a block numbers finder.
 */
using System;
using Siemens.Welrator.Safety.Runtime.Cover;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration
{
    internal interface IDriverCoverGenerator : ICoverGenerator, IDisposable
    {
        IDriverCoverSchema GetOrCreateCoverSchema();

        void GenerateSystemAndCodedInterface(IDriverBlockNumbersFinder driverBlockNumbersFinder, IDriverCoverSchema coverSchema);
    }
}
