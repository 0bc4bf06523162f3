/*
 * Writes a v06 DB by first running the inherited v05 DB transform and then recording, as a bit
 * mask, which remote access paths to the block are blocked. The mask is written through the DB
 * writer only after the base step succeeds. If the base step fails, its result is returned
 * unchanged and nothing more is written.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class DB : ASOM_v05.DB
    {
        public DB()
        {
            Parent = new Block();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            // The writer's type is checked before any base work runs, so a writer that cannot take
            // the access-blocked value fails fast.
            IDBWriter dbWriter = Guard.ThrowIfArgumentIsNotOfType<IDBWriter>(simpleWriter, "simpleWriter");

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // The variable is saying that bits are used only when set (opt-in concept) 
            // The inverse is true for the new attribute so we slightly mark up the getter of this attribute  
            ushort accessBlocked = GetAccessBlocked(esObject);
            return dbWriter.SetAccessBlocked(accessBlocked);
        }

        /// <summary>
        /// A bit is set for each channel the block is not accessible from. OPC UA blocked alone
        /// gives 2, the web server blocked alone gives 4, both give 6 and neither gives 0.
        /// </summary>
        private static ushort GetAccessBlocked(ICoreObject esObject)
        {
            DbAccessKind kind = 0;
            var iecplObject = (IPlusDataBlock)IecplUtilities.GetIECPLObject(esObject);
            if (!iecplObject.DBAccessibleFromOPCUA)
            {
                kind |= DbAccessKind.OpcUa;
            }

            if (!iecplObject.DBAccessibleFromWebserver)
            {
                kind |= DbAccessKind.Http;
            }

            return (ushort)kind;
        }

        /// <summary>
        /// Bit values of the mask. This code never sets bit 0.
        /// </summary>
        [Flags]
        enum DbAccessKind
        {
            OpcUa = 2,
            Http = 4
        }
    }
}
