/*
 * Decides whether a block may be used as a multi-instance inside a failsafe block. It tries to
 * wrap the block as a failsafe function block through the object factory, and a block that cannot
 * be wrapped is rejected. F-proxy and conversion roles are rejected. An FEC-role block is rejected
 * when its CPU is an F-CPU and it is the main safety block of a runtime group in that CPU's
 * failsafe program. Other roles are accepted.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    internal class InterfaceExtensionHelper : IInterfaceExtensionHelper
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        #region CTORs
        public InterfaceExtensionHelper(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
        }
        #endregion

        /// <summary>
        /// Checks, whether a given block can be used as multiinstance in a failsafe block.
        /// </summary>
        public bool CanBeUsedAsMultiInstance(ICoreObject multiInstBlock)
        {
            // Starts as true, so other roles, and FEC blocks whose CPU is not an IFCpu, keep this
            // result.
            bool canBeUsedAsMulti = true;
            try
            {
                IFFunctionBlock functionBlock = null;
                // The cast gives access to TryCreate, which reports failure through its return
                // value instead of returning a block.
                bool couldCreateFBlock = ((IAbstractFailsafeObjectFactory<ICoreObject>)m_FailsafeObjectFactory).TryCreate<IFFunctionBlock>(multiInstBlock, out functionBlock);
                if (couldCreateFBlock)
                {
                    if (functionBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.FProxy)
                    {
                        canBeUsedAsMulti = false;
                    }
                    else if (functionBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Conversion)
                    {
                        canBeUsedAsMulti = false;
                    }
                    else if (functionBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.FEC)
                    {
                        if (functionBlock.Cpu is IFCpu)
                        {
                            // Example: two runtime groups, only the first with main safety block
                            // X, give the list [X]. If functionBlock is X the result is false;
                            // otherwise it is true. Contains uses default equality.
                            canBeUsedAsMulti = !functionBlock.FCpu.FailsafeProgram.Runtimegroups
                                                            .Where(t => t.MainBlocks.HasMainSafetyBlock)
                                                            .Select(t => t.MainBlocks.MainSafetyBlock)
                                                            .Contains(functionBlock);
                        }
                    }
                }
                else
                {
                    // The test block was no failsafe block.
                    // Failsafe block written by hand in code blocks are also possible.
                    // But it's not possible to make any statement if this block has to be protected or not.
                    canBeUsedAsMulti = false;
                }
            }
            catch (FomFailsafeObjectCreationException)
            {
                // If creation throws, Debug.Fail reports it only in debug builds, and the method
                // returns the initial true.
                Debug.Fail("Couldn't create IFFunctionBlock. Maybe a wrong block was given?");
            }

            return canBeUsedAsMulti;
        }
    }
}
