/*
 * Forwards the STX debug value requests to whatever debug unit supplier the base facade has
 * attached, when that supplier also implements IDebugValueSupplierSTX. When it does not, each
 * request returns AppendJobResultFlagsInvalidArguments with null output. Derived classes choose
 * which supplier is created from the debug information factory.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal abstract class DebugUnitSupplierFacadeAwl : DebugUnitSupplierFacadeBase, IDebugValueSupplierSTX
    {
        public DebugUnitSupplierFacadeAwl()
        {}

        /// <summary>
        /// The getter gives null when the attached supplier lacks the STX interface. The setter
        /// stores null when the value lacks IDebugUnitSupplier.
        /// </summary>
        protected IDebugValueSupplierSTX AttachedDebugValueSupplierSTX
        {
            get
            {
                return AttachedDebugUnitSupplier as IDebugValueSupplierSTX;
            }
            set
            {
                AttachedDebugUnitSupplier = value as IDebugUnitSupplier;
            }
        }

        public AppendJobResult AppendJob(IDebugJob job, UIdMeaning meaning, int uid, int actualParameterUid,
            int position, out IDebugValueSTX statusValue)
        {
            // The default result for the case where no STX-capable supplier is attached.
            AppendJobResult res = AppendJobResult.AppendJobResultFlagsInvalidArguments;
            // Runs before the attached supplier is read, so that supplier is looked at only after
            // this base check.
            CheckAttachedDebugUnitSupplierExists();

            if (AttachedDebugValueSupplierSTX != null)
            {
                res = AttachedDebugValueSupplierSTX.AppendJob(job, meaning, uid, actualParameterUid, position, out statusValue);
            }
            else
            {
                // The out parameter must be assigned on every path, so it is set to null when
                // nothing can be forwarded.
                statusValue = null;
            }

            return res;
        }

        public AppendJobResult AppendJob(IDebugJob job, int statementUid, int operandRefId, AwlRequestFlags requestMask, out IDebugValueSTX[] statusValues)
        {
            AppendJobResult res = AppendJobResult.AppendJobResultFlagsInvalidArguments;
            CheckAttachedDebugUnitSupplierExists();

            if (AttachedDebugValueSupplierSTX != null)
            {
                res = AttachedDebugValueSupplierSTX.AppendJob(job, statementUid, operandRefId, requestMask, out statusValues);
            }
            else
            {
                statusValues = null;
            }

            return res;
        }

        public override object GetService(Type serviceType)
        {
            object value = base.GetService(serviceType);
            
            // The facade offers itself as the STX supplier only when the base returns nothing for
            // that type, and only after the same base check that AppendJob runs.
            if (value == null && serviceType == typeof(IDebugValueSupplierSTX))
            {
                CheckAttachedDebugUnitSupplierExists();

                value = this;
            }

            return value;
        }
    }
}
