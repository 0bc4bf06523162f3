/*
 * Writes a synchronous cycle OB's optional settings after the base OB transform: the allowed PIPs
 * and the CACF value, both read from the object's IECPL expando attributes. Each value is written
 * only when its attribute is present in the expected form, and a failed write is returned at once.
 * The writer must implement the ASOM_v05 interface, while both setters are called through the
 * ASOM_v03 interface.
 */
using System;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ISynchronousCycleOBWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05.ISynchronousCycleOBWriter;
using ISynchronousCycleOBWriterV03 = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.ISynchronousCycleOBWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class SynchronousCycleOB : ASOM_v02.SynchronousCycleOB
    {
        private const string AttributePips = "SyncCycleObAllowedPIP";
        private const string AttributeCacf = "SyncCycleObCacf";
        /// <summary>
        /// Bytes per PIP in the array built by GetAllowedPips, which stores each PIP high byte
        /// first.
        /// </summary>
        private const int AttributePipsSizePerEntry = 2;

        /// <summary>
        /// Initializes a new instance of the SynchronousCycleOB class.
        /// </summary>
        public SynchronousCycleOB()
        {
            Parent = new OB();
        }

        /// <inherits />
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var writer = Guard.ThrowIfArgumentIsNotOfType<ISynchronousCycleOBWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            var pips = GetAllowedPips(esObject);
            // A null here means the attribute is missing or is not a blob, so no PIPs are written;
            // an empty PIP list still gives an empty array, which is written.
            if (pips != null)
            {
                result = ((ISynchronousCycleOBWriterV03)writer).SetAllowedPips(pips);

                if (result.Failed)
                {
                    return result;
                }
            }

            var cacf = GetCacf(esObject);
            // Only a boxed int is written, and any other attribute type is skipped without error.
            // The ushort cast keeps the low 16 bits.
            if ((cacf != null) && (cacf is int))
            {
                result = ((ISynchronousCycleOBWriterV03)writer).SetCacf((ushort)((int)cacf));

                if (result.Failed)
                {
                    return result;
                }
            }

            return DataAccessResult.Success();
        }

        /// <summary>
        /// Returns the allowed PIPs.
        /// </summary>
        /// <param name="esObject">Object with special attributes for the Simatic Online Management.</param>
        /// <returns>Returns the allowed PIPs.</returns>
        private static byte[] GetAllowedPips(ICoreObject esObject)
        {
            var result = esObject.GetIECPLExpandoData().GetAttribute(AttributePips) as CoreBlob;
            if (result == null)
            {
                return null;
            }

            var list =
                OBEventUtilities.GetPipListFromBinaryBlob(result);

            // Each PIP takes two bytes, stored big-endian. Example: PIPs 1 and 258 give the bytes
            // 0x00 0x01 0x01 0x02.
            var toReturn = new Byte[list.Count * AttributePipsSizePerEntry];
            for (int index = 0; index < list.Count; index++)
            {
                ushort pip = (ushort)list[index];
                toReturn[index * 2] = (byte)(pip >> 8);
                toReturn[(index * 2) + 1] = (byte)pip;
            }

            return toReturn;
        }

        private static object GetCacf(ICoreObject esObject)
        {
            // Returns the raw attribute object; TransformEStoAS decides whether the value can be
            // used.
            return esObject.GetIECPLExpandoData().GetAttribute(AttributeCacf);
        }
    }
}
