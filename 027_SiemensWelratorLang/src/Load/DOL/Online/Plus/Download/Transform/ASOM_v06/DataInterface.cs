/*
 * Extends the ASOM_v05 DataInterface transform so that, after the base transform succeeds, the
 * program unit number of the ES object is also written. TransformEStoAS checks its arguments,
 * requires the writer to be the IDataInterfaceWriter aliased here, runs the base transform and
 * then writes the number from GetProgramUnitNumber. A base failure returns at once and no unit
 * number is written.
 */
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Block.DOLExternal.BlockInterface;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.Internal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IDataInterfaceWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06.IDataInterfaceWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class DataInterface : ASOM_v05.DataInterface
    {
        public DataInterface()
        {
            Parent = new SWObject();
        }

        /// <summary>
        /// The writer type check runs before the base transform, so a writer of the wrong type
        /// throws before anything is written. The result is either the base failure or whatever
        /// SetProgramUnitNumber returns.
        /// </summary>
        [NotNull]
        internal override IDataAccessResult TransformEStoAS([NotNull] ICoreObject esObject, IASObjectSimpleWriter simpleWriter, [NotNull] ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var dataInterfaceWriter = Guard.ThrowIfArgumentIsNotOfType<IDataInterfaceWriter>(simpleWriter, nameof(simpleWriter));

            var err = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (err.Failed)
            {
                return err;
            }

            var programUnitNumber = GetProgramUnitNumber(esObject);
            return dataInterfaceWriter.SetProgramUnitNumber(programUnitNumber);
        }
        
        /// <summary>
        /// Starts from 0 and only overwrites it when the object has an ISplSwUnitCodeElement unit
        /// service, taking that unit's Id cast to uint; an object without that service is therefore
        /// written with unit number 0.
        /// </summary>
        [Pure]
        private static uint GetProgramUnitNumber([NotNull] ICoreObject esObject)
        {
            uint unitNumber = 0;
            var unitCodeElement = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitCodeElement>(esObject);
            if (unitCodeElement != null)
            {
                unitNumber = (uint)unitCodeElement.Unit.Id;
            }
           return unitNumber;
        }
    }
}
