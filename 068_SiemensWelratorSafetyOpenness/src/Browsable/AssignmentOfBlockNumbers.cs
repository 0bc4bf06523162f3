/*
 * Exposes a CPU's fail-safe block number settings as seven named Openness properties: the
 * management mode and the lower and upper bounds of the data block, function block and function
 * ranges. Every getter reads the current value from the program settings object, but setters write
 * elsewhere. The mode is changed by running a command through the command processor. Each bound is
 * written through the failsafe data service loaded in the constructor. Bound setters first require
 * the externally managed mode and turn argument errors into block range exceptions; data block
 * bounds are also replaced by sentinel values when they leave the CPU's data block range.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Openness.Exceptions;
using Siemens.Welrator.Safety.Openness.PropertyAdapter;
using IWorkingContext = global::Siemens.Automation.Basics.IWorkingContext;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    /// <summary>
    /// This class is used to handle block settings in the CPU's properties.
    /// </summary>
    internal class AssignmentOfBlockNumbers : BaseOpennessPropertyContainer
    {
        #region variables
        /// <summary>
        /// Read by every getter and by the mode guard in TrySetAndTranslateException; no setter in
        /// this class writes to it.
        /// </summary>
        private readonly IFProgramSettings m_ProgramSettings;
        /// <summary>
        /// Target of all six bound setters, loaded once in the constructor with an 'as' cast, so it
        /// is null if the loaded object does not implement IFailsafeData.
        /// </summary>
        private readonly Interface.IFailsafeData m_FailsafeData;
        /// <summary>
        /// Passed to every bound setter, returned by GetFCpu for the command target, and the source
        /// of the data block limits in CheckDataBlockRange.
        /// </summary>
        private readonly IFCpu m_FCpu;

        #endregion

        #region constructor
        /// <summary>
        /// GetSupportedProperties is static because the base constructor argument is evaluated
        /// before the instance exists.
        /// </summary>
        public AssignmentOfBlockNumbers(IBrowsable parent, IWorkingContext workingContext, IFProgramSettings programSettings, IFCpu fCpu) 
            : base(parent, workingContext, GetSupportedProperties())
        {
            m_ProgramSettings = programSettings;
            m_FCpu = fCpu;
            m_FailsafeData =WorkingContext.DlcManager.Load(Interface.Dlcs.Failsafe) as Interface.IFailsafeData;
        }

        #endregion

        #region IProvideChildAdapter implementation

        /// <summary>
        /// Builds a new adapter on each call, pairing a getter over m_ProgramSettings with a
        /// setter; names outside the seven cases fall through to null, so a new property must be
        /// added both here and in GetSupportedProperties.
        /// </summary>
        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            switch (name)
            {
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ManagementMode":
                    // The mode setter skips TrySetAndTranslateException, so it works in either
                    // mode.
                    return new GenericOpennessPropertyAdapter<BlockNumbersManagementMode>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ManagementMode", () => { return TranslateBlockAssignmentEnum(m_ProgramSettings.BlockNumberAssignmentMode); }, (BlockNumbersManagementMode value) => 
                        {
                            SetBlockManagementModeViaCommand(TranslateBlockAssignmentEnum(value));
                        }
                    );
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromDB":
                    // The ushort widens to int and passes through CheckDataBlockRange, so an
                    // out-of-range value reaches the service as int.MinValue or int.MaxValue.
                    return new GenericOpennessPropertyAdapter<ushort>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromDB", () => { return (ushort)m_ProgramSettings.BlockRanges.DataBlocks.LowerBound; }, (ushort value) => {
                        TrySetAndTranslateException(() =>
                        {
                            m_FailsafeData.SetFailsafeNumberAreaDbFrom(m_FCpu, CheckDataBlockRange(value));
                        });
                    }
                );
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToDB":
                    return new GenericOpennessPropertyAdapter<ushort>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToDB", () => { return (ushort)m_ProgramSettings.BlockRanges.DataBlocks.UpperBound; }, (ushort value) =>
                    {
                        TrySetAndTranslateException(() =>
                        {
                            m_FailsafeData.SetFailsafeNumberAreaDbTo(m_FCpu, CheckDataBlockRange(value));
                        });
                    }
                );
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromFB":
                    // Function block and function bounds skip CheckDataBlockRange and reach the
                    // service unchanged; only the mode guard and exception translation apply.
                    return new GenericOpennessPropertyAdapter<ushort>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromFB", () => { return (ushort)m_ProgramSettings.BlockRanges.FunctionBlocks.LowerBound; }, (ushort value) =>
                    {
                        TrySetAndTranslateException(() =>
                        {
                            m_FailsafeData.SetFailsafeNumberAreaFbFrom(m_FCpu, value);
                        });
                    }
                );
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToFB":
                    return new GenericOpennessPropertyAdapter<ushort>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToFB", () => { return (ushort)m_ProgramSettings.BlockRanges.FunctionBlocks.UpperBound; }, (ushort value) =>
                    {
                        TrySetAndTranslateException(() =>
                        {
                            m_FailsafeData.SetFailsafeNumberAreaFbTo(m_FCpu, value);
                        });
                    }
                );
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromFC":
                    return new GenericOpennessPropertyAdapter<ushort>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromFC", () => { return (ushort)m_ProgramSettings.BlockRanges.Functions.LowerBound; }, (ushort value) =>
                    {
                        TrySetAndTranslateException(() =>
                        {
                            m_FailsafeData.SetFailsafeNumberAreaFcFrom(m_FCpu, value);
                        });
                    }
                );
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToFC":
                    return new GenericOpennessPropertyAdapter<ushort>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToFC", () => { return (ushort)m_ProgramSettings.BlockRanges.Functions.UpperBound; }, (ushort value) =>
                    {
                        TrySetAndTranslateException(() =>
                        {
                            m_FailsafeData.SetFailsafeNumberAreaFcTo(m_FCpu, value);
                        });
                    }
                );
            }
            return null;
        }

        #endregion
        #region interface ICpuInformationSupport

        public override IFCpu GetFCpu()
        {
            return m_FCpu;
        }
        #endregion
        #region helper methods
        
        /// <summary>
        /// The F CPU's core object is the controller target, the value is passed as is and input
        /// validation is switched off; any return code other than OK becomes an
        /// InvalidOperationException naming the command id.
        /// </summary>
        private void ExecuteSetValue(string commandId, object value)
        {
            var command = CommandProcessor.CreateCommand(commandId);
            command.Arguments.Add("ControllerTarget", GetFCpu().ExtractEncapsulatedCoreObject());
            command.Arguments.Add("Value", value);
            command.Arguments.Add("RequiresInputValidation", false);
            CommandProcessor.Execute(command);
            if (command.CommandResult.ReturnCode != CommandReturnCodes.OK)
            {
                throw new InvalidOperationException($"'{commandId}' could not be executed");
            }
        }

        /// <summary>
        /// Only FSystemManaged becomes InternallyManaged; every other value, including FixedRange,
        /// becomes ExternallyManaged.
        /// </summary>
        static private Interface.FOM.BlockNumberAssignment TranslateBlockAssignmentEnum(BlockNumbersManagementMode mode)
        {
            return mode == BlockNumbersManagementMode.FSystemManaged ? Interface.FOM.BlockNumberAssignment.InternallyManaged : Interface.FOM.BlockNumberAssignment.ExternallyManaged;
        }

        /// <summary>
        /// Only InternallyManaged reads as FSystemManaged and everything else as FixedRange, so
        /// FSystemManaged and FixedRange survive a round trip through both overloads unchanged.
        /// </summary>
        static private BlockNumbersManagementMode TranslateBlockAssignmentEnum(Interface.FOM.BlockNumberAssignment mode)
        {
            return mode == Interface.FOM.BlockNumberAssignment.InternallyManaged ? BlockNumbersManagementMode.FSystemManaged : BlockNumbersManagementMode.FixedRange;
        }

        /// <summary>
        /// Throws WrongBlockNumbersManagementModeException before running the action whenever the
        /// stored mode is not ExternallyManaged. Otherwise any ArgumentException, subclasses
        /// included, is rethrown as InvalidBlockRangeException with its message and the original as
        /// inner exception. Other exception types pass through.
        /// </summary>
        private void TrySetAndTranslateException(Action action)
        {
            if(m_ProgramSettings.BlockNumberAssignmentMode != Interface.FOM.BlockNumberAssignment.ExternallyManaged)
            { throw new WrongBlockNumbersManagementModeException(); }
            
            try
            {
                action();
            }
            catch (ArgumentException ex)
            {
                throw new InvalidBlockRangeException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Both CPU bounds are inclusive: with a CPU data block range of 1 to 100, 0 returns
        /// int.MinValue, 150 returns int.MaxValue, and 1, 50 or 100 return themselves.
        /// </summary>
        private int CheckDataBlockRange(int value)
        {
            //Check if the entered value is too high or too low and overwrite the value.
            
            // If value entered is lower than the min possible value return int.MinValue.
            if (value < m_FCpu.CpuInformation.DataBlockRange.LowerBound)
            {
                return int.MinValue;
            }

            // If value entered is higher than the max possible value return int.MaxValue.
            if (value > m_FCpu.CpuInformation.DataBlockRange.UpperBound)
            {
                return int.MaxValue;
            }

            
            // If none of the out of range cases return the given value for further checks
            return value;
        }

        /// <summary>
        /// The command takes a boolean: true for InternallyManaged, false for any other mode.
        /// </summary>
        private void SetBlockManagementModeViaCommand(Interface.FOM.BlockNumberAssignment mode)
        {
            ExecuteSetValue("S7FP.ChangeNumberBehavior", mode == Interface.FOM.BlockNumberAssignment.InternallyManaged);
        }

        /// <summary>
        /// Must list exactly the names handled in OnGetPropertyAdapter; being an iterator, it
        /// yields the names only when enumerated.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> GetSupportedProperties()
        {
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ManagementMode";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromDB";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToDB";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromFB";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToFB";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromFC";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.ToFC";
        }
        #endregion
    }
}
