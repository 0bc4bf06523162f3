using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    class InstancesProhibition
    {
        public InstancesProhibition()
        {
        }

        /// <summary>
        /// Checks run in a fixed order: CPU type, quality-code attribute and language prohibit
        /// outright before the callee's own capability is asked.
        /// </summary>
        public bool AreParameterInstancesProhibited(ICodeBlock callerBlock, IIECPLObject callee)
        {
            if (callerBlock == null)
                throw new ArgumentNullException(nameof(callerBlock));

            if (!callerBlock.PLC.IsPlusPLC)
            {
                //Instances are prohibited on standard CPU's
                return true;
            }
            if (callerBlock.GetBlockAttribute(BlockAttribute.eQualityCode))
            {
                //Hongkong FBs are prohibited
                return true;
            }
            if (callerBlock.Language == ProgrammingLanguage.eHongkong ||
                callerBlock.Language == ProgrammingLanguage.eHongkongF)
            {
                //Hongkong FCs are prohibited too. In fact the following test should cover this one, too.
                return true;
            }

            // test if on callee the instance prohibition flag is set
            if (callee != null)
            {
                // GetService is not null-checked, so a callee lacking this service would throw
                // here.
                IInstanceCapability instanceCapability = callee.GetService<IInstanceCapability>();
                if (instanceCapability.IsParameterInstanceCapable(callerBlock, Section.Input))
                {
                    return false;
                }
            }

            //new blocks, OBs and DBs cannot have instances
            if (callerBlock.Blocktype == BlockClass.eOB ||
                callerBlock.Blocktype == BlockClass.eInstanceDB ||
                callerBlock.Blocktype == BlockClass.ePowerControlOB ||
                callerBlock.Blocktype == BlockClass.ePowerControlHandlingOB)
            {
                return false;
            }

            return true;
        }

        public bool AreMultiInstancesProhibited(ICodeBlock callerBlock, IIECPLObject callee)
        {
            if (callerBlock == null)
                throw new ArgumentNullException(nameof(callerBlock));

            // With no callee there is nothing to restrict, so multi-instances are allowed.
            if (callee == null)
                return false;

            // test if on callee the instance prohibition flag is set
            IInstanceCapability instanceCapability = callee.GetService<IInstanceCapability>();
            if (instanceCapability.IsMultiInstanceCapable(callerBlock))
                return false;

            return true;
        }

        public bool AreSingleInstancesProhibited(ICodeBlock caller, IIECPLObject callee)
        {
            if (caller == null)
                throw new ArgumentNullException(nameof(caller));

            // With no callee there is nothing to restrict, so single instances are allowed.
            if (callee == null)
                return false;

            // test if on callee the instance prohibition flag is set
            IInstanceCapability instanceCapability = callee.GetService<IInstanceCapability>();
            if (instanceCapability.IsGlobalInstanceCapable())
                return false;

            return true;
        }
    }
}
