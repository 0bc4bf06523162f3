/*
 * Abstract base for the F-program's control blocks, built on ControlBlocksBase. The three schema
 * properties forward to the inherited Control1, Control2 and ControlD, while the system info DB is
 * read and written through abstract hooks that derived classes implement. Enumeration yields only
 * the blocks that are present, in the fixed order Control1, Control2, ControlD and then the system
 * info DB's block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal abstract class FProgramControlBlocksBase: ControlBlocksBase<IFFunctionBlock>, IFProgramControlBlocks
    {
        /// <summary>
        /// Name passed to the base exception helpers when setting the system info DB fails.
        /// </summary>
        private const string SystemInfoDbString = "FSystemInfoDb";
        public IFFunctionBlock Control1Schema
        {
            get { return Control1; }
            set { Control1 = value; }
        }

        public IFFunctionBlock Control2Schema
        {
            get { return Control2; }
            set { Control2 = value; }
        }

        public IFFunctionBlock ControlDSchema
        {
            get { return ControlD; }
            set { ControlD = value; }
        }

        public IFSystemInfoDb FSystemInfoDb
        {
            get
            {
                // Throws when no system info DB is linked, so callers check HasSystemInfoDb first.
                return TryGetSystemInfoDb() ?? throw new InvalidOperationException("Call HasSystemInfoDb before accessing it");
            }
            set
            {
                // A null value is reported through ThrowSetArgumentException before any existing
                // link is touched.
                if (value == null)
                {
                    ThrowSetArgumentException(SystemInfoDbString);
                }

                // The old DB's association is removed before the new one is set. The base hook
                // does nothing, so only derived classes that override it actually detach the old
                // block.
                if (HasSystemInfoDb)
                {
                    RemoveControlSystemInfoDbAssociation(FSystemInfoDb);
                }

                // A false result from the derived setter is turned into an exception through
                // ThrowSetException.
                if (!TrySetSystemInfoDb(value))
                {
                    ThrowSetException(value, SystemInfoDbString);
                }
            }
        }

        public bool HasControl1Schema => HasControl1;

        public bool HasControl2Schema => HasControl2;

        public bool HasControlDSchema => HasControlD;

        /// <summary>
        /// Queries the derived hook on every access. Nothing is cached.
        /// </summary>
        public bool HasSystemInfoDb => TryGetSystemInfoDb() != null;

        public IEnumerator<IFBlock> GetEnumerator()
        {
            if (HasControl1Schema)
            {
                yield return Control1Schema;
            }
            if (HasControl2Schema)
            {
                yield return Control2Schema;
            }
            if (HasControlDSchema)
            {
                yield return ControlDSchema;
            }
            if (HasSystemInfoDb)
            {
                yield return FSystemInfoDb.FBlock;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected virtual void RemoveControlSystemInfoDbAssociation(IFSystemInfoDb block)
        {
        }

        protected abstract IFSystemInfoDb TryGetSystemInfoDb();

        protected abstract bool TrySetSystemInfoDb(IFSystemInfoDb value);

        protected FProgramControlBlocksBase(): base("FProgram", "driverConceptSchema") { }
    }
}
