/*
 * Derives a numeric monitor status for an IVarLineInternal line and turns that status into a
 * tooltip, a help id and an icon. GetMonitorStatus takes the line through ordered checks: empty
 * line, invalid address, forcing, counter argument, online usability, job membership and job
 * result. It returns the first status that applies, calling the other helpers for the forcing,
 * counter-argument, flag and BOOL cases. StatusRepresentsValidMonitorValue, GetTooltip,
 * GetCascadedTooltipHelpId and GetIcon then work from that status alone, and GetTooltip also reads
 * the line for its text parameters. All members are static and keep no state.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes
{
    internal class MonitorValueAttributeHandling
    {
        #region internal methods
        /// <summary>
        /// Starts the out value at 17000 and returns false when canMonitorAddress is true, so the
        /// caller moves on to its next check. Otherwise each counter argument maps to one id and
        /// the method returns true, with every unlisted value falling to 17013. Example:
        /// VariantError gives 17016, and ProcessOutputConnectionPoint gives 17014.
        /// </summary>
        internal static bool GetMonitorValueAttributIdFromCounterArgument(bool canMonitorAddress, CounterArgument counterArgument, out long monitorValueAttributId)
        {
            monitorValueAttributId = 17000;

            if (canMonitorAddress)
            {
                return false;
            }

            switch (counterArgument)
            {
                case CounterArgument.DB:
                    monitorValueAttributId = 17018;
                    break;
                case CounterArgument.VariantUnknownType:
                    monitorValueAttributId = 17017;
                    break;
                case CounterArgument.VariantError:
                    monitorValueAttributId = 17016;
                    break;
                case CounterArgument.ProcessInputConnectionPoint:
                    monitorValueAttributId = 17019;
                    break;
                case CounterArgument.ProcessOutputConnectionPoint:
                    monitorValueAttributId = 17014;
                    break;

                default:
                    monitorValueAttributId = 17013;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Checks the flags in priority order. FastDT gives 17002; any of Counter, Timer, Variant,
        /// Drive or Array gives 17003; a set lacking Ascii or lacking P also gives 17003. The
        /// method returns false, leaving 17000, only when Ascii and P are both set and none of the
        /// earlier flags are, which lets GetMonitorStatus go on to the BOOL check. Struct and Unit
        /// are not tested here, unlike in the modify-value mapping.
        /// </summary>
        internal static bool GetMonitorValueAttributIdFromDebugValueJobFlags(DebugValueJobFlags flags, out long monitorValueAttributId)
        {
            monitorValueAttributId = 17000;

            if ((flags & DebugValueJobFlags.FastDT) != 0)
            {
                monitorValueAttributId = 17002;
                return true;
            }

            if ((flags & DebugValueJobFlags.Counter) != 0 ||
                (flags & DebugValueJobFlags.Timer) != 0 ||
                (flags & DebugValueJobFlags.Variant) != 0 ||
                (flags & DebugValueJobFlags.Drive) != 0 ||
                (flags & DebugValueJobFlags.Array) != 0)
            {
                monitorValueAttributId = 17003;
                return true;
            }

            if ((flags & DebugValueJobFlags.Ascii) == 0 || (flags & DebugValueJobFlags.P) == 0)
            {
                monitorValueAttributId = 17003;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles only BOOL operands: a raw value of 0 gives 17004, and any other value, negative
        /// included, gives 17005. Every other type class returns false with 17000.
        /// </summary>
        internal static bool GetMonitorValueAttributeIdEvaluateOperandType(TypeClass operandType, long rawValueInteger64, out long monitorValueAttributId)
        {
            monitorValueAttributId = 17000;

            if (TypeClass.BOOL == operandType)
            {
                if (rawValueInteger64 == 0)
                {
                    monitorValueAttributId = 17004;
                }
                else
                {
                    monitorValueAttributId = 17005;
                }

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins, so moving a check changes
        /// which status a line shows. For instance, a forced address reports its force status even
        /// when its monitor value is not in a job. A null line throws ArgumentNullException.
        /// Statuses 17007 and 17008 come only from a GlobalErrorButSolvable result, and 17001,
        /// 17004 and 17005 only from an Ok result for a value that is in a job.
        /// </summary>
        internal static long GetMonitorStatus(IVarLineInternal line, bool triggerNow, JobResult jobResult)
        {
            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            // Both casts run before the IsEmpty check, so even for an empty line the Address and
            // MonitorValue must be of the internal interface types or null.
            IVarAddressInternal address = (IVarAddressInternal)line.Address;
            IVarValueInternal monitorValue = (IVarValueInternal)line.MonitorValue;

            if (line.IsEmpty)
            {
                return 17000;
            }
            if (!address.IsValid)
            {
                return 17014;
            }

            // Forcing takes precedence over every later check. When this helper returns false, the
            // out variable is reused for the counter-argument lookup.
            if (GetMonitorValueAttributeIdWhenForced(address, out long monitorValueAttributId))
            {
                return monitorValueAttributId;
            }

            if (GetMonitorValueAttributIdFromCounterArgument(line.CanMonitorAddress(), address.IsFitFor(VatJob.DeviceJob), out monitorValueAttributId))
            {
                return monitorValueAttributId;
            }

            // An operand that cannot be used in online jobs and has no OldData gives 17012. With
            // OldData present, the line continues to the job checks.
            if (address.Operand != null && !address.CanUseInOnlineJobs && line.OldData == null)
            {
                return 17012;
            }

            // A missing monitor value, or one not in a job, gives 17000.
            if (monitorValue == null || !monitorValue.IsInJob)
            {
                return 17000;
            }

            switch (jobResult)
            {
                case JobResult.Ok:
                    // A PDUTooSmall append result gives 17006 before any flags are read.
                    if (monitorValue.AppendJobResult == AppendJobResult.PDUTooSmall)
                    {
                        return 17006;
                    }

                    bool isInJob;
                    DebugValueJobFlags flags;
                    long rawValueInteger64;
                    // With triggerNow set, the single-shot job membership, flags and value are
                    // read; otherwise the regular ones are read, the value through
                    // GetDebugValue(true). A null debug value counts as raw 0, which for a BOOL
                    // operand gives 17004.
                    if (triggerNow)
                    {
                        isInJob = monitorValue.IsInSingleShotJob;
                        flags = monitorValue.FlagsSingleShot;
                        IDebugValue debugValue = monitorValue.GetDebugJobValueSingleShot();
                        rawValueInteger64 = debugValue != null ? debugValue.RawValueInteger64 : 0;
                    }
                    else
                    {
                        isInJob = monitorValue.IsInJob;
                        flags = monitorValue.Flags;
                        IDebugValue debugValue = monitorValue.GetDebugValue(true);
                        rawValueInteger64 = debugValue != null ? debugValue.RawValueInteger64 : 0;
                    }

                    // In the triggerNow case, single-shot membership can be false even though
                    // IsInJob was true; the break then leads to the final 17000.
                    if (!isInJob)
                    {
                        break;
                    }
                    if (GetMonitorValueAttributIdFromDebugValueJobFlags(flags, out long monitorValueIdFlags))
                    {
                        return monitorValueIdFlags;
                    }
                    // The BOOL check runs only when the flag lookup returned false, that is, when
                    // Ascii and P are set and no higher-priority flag is.
                    if (address.OperandType == TypeClass.BOOL
                        && GetMonitorValueAttributeIdEvaluateOperandType(address.OperandType, rawValueInteger64, out long monitorValueIdOperandType))
                    {
                        return monitorValueIdOperandType;
                    }

                    // An in-job value of a non-BOOL type with Ascii and P set ends here with
                    // 17001.
                    return 17001;

                // The device comes from the address. Halted is tested before Stopped, so a device
                // reporting both gives 17008. Neither state leads to the final 17000, as does
                // every job result other than Ok and this one.
                case JobResult.GlobalErrorButSolvable:
                    IVatDeviceOperatingState deviceOperatingState = ((IVatDeviceInternal)address.GetDevice()).CurrentOperatingState;
                    if (deviceOperatingState.IsHalted)
                    {
                        return 17008;
                    }
                    if (deviceOperatingState.IsStopped)
                    {
                        return 17007;
                    }
                    break;
            }

            return 17000;
        }

        /// <summary>
        /// Returns false with 17000 for a null address, one that cannot be used in online jobs, or
        /// one that is not forced, so GetMonitorStatus goes on to its other checks. A forced
        /// address whose line force value is in a job gives 17020 at once. Otherwise, when a force
        /// mark, force ranges and a device are all present, the private overload computes the
        /// status, and the result is true even if that overload leaves 17000.
        /// </summary>
        internal static bool GetMonitorValueAttributeIdWhenForced(IVarAddressInternal address, out long status)
        {
            status = 17000;
            if (address == null)
            {
                return false;
            }

            if (!address.CanUseInOnlineJobs)
            {
                return false;
            }

            if (!address.IsForced)
            {
                return false;
            }

            // The null-conditional makes a missing ForceValue count as not in a job.
            if (address.Line.ForceValue?.IsInJob == true)
            {
                status = 17020;
                return true;
            }

            // Without a force mark, a range list or a device, no force status can be computed, so
            // the line falls through to the later checks in GetMonitorStatus.
            if (address.MaxForceMark == Marks.None || address.ForceTisOperandRanges == null || address.VatDevice == null)
            {
                return false;
            }

            status = GetMonitorValueAttributeIdWhenForced(address.MaxForceMark, address.ForceTisOperandRanges, address.Range, address.MaxForceDebugValueFlags, address.VatDevice.IsPlusDevice);
            return true;
        }

        /// <summary>
        /// Picks a status from where the address range sits and which force marks are set, through
        /// three exclusive branches. The first is a forced range with Drive set; the second is a
        /// forced range with Counter, Timer, Variant or a non-empty set lacking Ascii; the third is
        /// chosen by range kind. Fast force is tested before slow, and slow before system, so when
        /// several marks are set the fast one decides. Example: a Memory range that is not in the
        /// forced list, with only TaskSystemForced set, gives 17025.
        /// </summary>
        private static long GetMonitorValueAttributeIdWhenForced(Marks maxForceMark, IList<OperandRange> forceTisOperandRanges, OperandRange tisRange, DebugValueJobFlags flags, bool isPlusDevice)
        {
            long result = 17000;
            // With Drive set and a forced range, the device kind does not matter: fast force gives
            // 17023, and any other mark gives 17028.
            if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(tisRange) && (flags & DebugValueJobFlags.Drive) != 0)
            {
                if ((maxForceMark & Marks.TaskFastForced) > 0)
                {
                    result = 17023;
                }
                else
                {
                    result = 17028;
                }
            }
            else
            {
                //tagtable value display forced
                if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(tisRange) &&
                    ((flags & DebugValueJobFlags.Counter) != 0 ||
                     (flags & DebugValueJobFlags.Timer) != 0 ||
                     (flags & DebugValueJobFlags.Drive) != 0 ||
                     (flags & DebugValueJobFlags.Variant) != 0 ||
                     (flags & DebugValueJobFlags.Ascii) == 0 && flags != DebugValueJobFlags.None))
                {
                    // In the condition above, && binds tighter than ||, so its last term means a
                    // non-empty flag set without Ascii. Here the fast mark and the device kind
                    // pick one of four ids: 17021 or 17022 for fast force, 17026 or 17027
                    // otherwise, with the first of each pair for a plus device.
                    if ((maxForceMark & Marks.TaskFastForced) > 0)
                    {
                        if (isPlusDevice)
                        {
                            result = 17021;
                        }
                        else
                        {
                            result = 17022;
                        }
                    }
                    else
                    {
                        if (isPlusDevice)
                        {
                            result = 17026;
                        }
                        else
                        {
                            result = 17027;
                        }
                    }
                }
                else
                {
                    // Inputs and Outputs share this branch with any forced-list range whose flags
                    // did not match above. If none of the three marks is set, the result stays
                    // 17000.
                    if (tisRange == OperandRange.Inputs || tisRange == OperandRange.Outputs
                        || (forceTisOperandRanges != null && forceTisOperandRanges.Contains(tisRange)))
                    {
                        if ((maxForceMark & Marks.TaskFastForced) > 0)
                        {
                            result = 17020;
                        }
                        else if ((maxForceMark & Marks.TaskSlowForced) > 0)
                        {
                            result = 17024;
                        }
                        else if ((maxForceMark & Marks.TaskSystemForced) > 0)
                        {
                            result = 17025;
                        }
                    }
                    else if (tisRange == OperandRange.Ios
                             || tisRange == OperandRange.Ils)//peripheral signal
                    {
                        // For Ios or Ils ranges on a plus device with the same flag pattern as
                        // above, fast force gives 17021 and any other mark gives 17026. Every
                        // other case here uses 17029, 17030 or 17031, chosen by mark.
                        if (isPlusDevice &&
                            ((flags & DebugValueJobFlags.Counter) != 0 ||
                             (flags & DebugValueJobFlags.Timer) != 0 ||
                             (flags & DebugValueJobFlags.Variant) != 0 ||
                             (flags & DebugValueJobFlags.Drive) != 0 ||
                             (flags & DebugValueJobFlags.Ascii) == 0 && flags != DebugValueJobFlags.None))
                        {
                            if ((maxForceMark & Marks.TaskFastForced) > 0)
                            {
                                result = 17021;
                            }
                            else
                            {
                                result = 17026;
                            }
                        }
                        else
                        {
                            if ((maxForceMark & Marks.TaskFastForced) > 0)
                            {
                                result = 17029;
                            }
                            else if ((maxForceMark & Marks.TaskSlowForced) > 0)
                            {
                                result = 17030;
                            }
                            else if ((maxForceMark & Marks.TaskSystemForced) > 0)
                            {
                                result = 17031;
                            }
                        }
                    }
                    else if (tisRange == OperandRange.Memory)
                    {
                        // For Memory, fast and slow force both give 17020, and only a system mark
                        // on its own gives 17025.
                        if ((maxForceMark & Marks.TaskFastForced) > 0)
                        {
                            result = 17020;
                        }
                        else if ((maxForceMark & Marks.TaskSlowForced) > 0)
                        {
                            result = 17020;
                        }
                        else if ((maxForceMark & Marks.TaskSystemForced) > 0)
                        {
                            result = 17025;
                        }
                    }
                }
            }

            // A range outside the handled kinds, or one with no matching mark, still returns 17000
            // here.
            return result;
        }

        /// <summary>
        /// Returns false for the statuses that carry no usable monitor value. These are 17000, the
        /// PDU status 17006, 17014 (invalid address or ProcessOutputConnectionPoint), and the
        /// counter-argument ids 17013 and 17016 to 17019. Every other code counts as valid,
        /// including the forced, stop and halt statuses.
        /// </summary>
        internal static bool StatusRepresentsValidMonitorValue(long status)
        {
            return !(status == 17000 ||
                     status == 17006 ||
                     status == 17014 ||
                     status == 17013 ||
                     status == 17016 ||
                     status == 17017 ||
                     status == 17018 ||
                     status == 17019);
        }

        /// <summary>
        /// Returns null for 17000; otherwise it picks a resource id and the parameters its text
        /// needs. Each listed status maps to one resource. A status not in the chain leaves the id
        /// null, and CreateTooltip then throws ArgumentNullException, so callers pass only statuses
        /// that GetMonitorStatus produces. A null line throws before anything else.
        /// </summary>
        internal static MultiLanguageString GetTooltip(long status, IVarLineInternal line)
        {
            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            if (status == 17000)
            {
                return null;
            }

            string tooltip = null;
            object[] parameters = null;

            if (status == 17001)
            {
                tooltip = "Tooltip.MonitorValue";
                parameters = new object[] { line.OperandAddress };
            }
            else if (status == 17002)
            {
                tooltip = "Tooltip.MonitorValueSubstituedValue";
            }
            else if (status == 17003)
            {
                tooltip = "Tooltip.MonitorValueNoValue";
                parameters = new object[] { line.OperandAddress };
            }
            else if (status == 17004)
            {
                tooltip = "Tooltip.MonitorValueBoolOperand0";
            }
            else if (status == 17005)
            {
                tooltip = "Tooltip.MonitorValueBoolOperand1";
            }
            else if (status == 17006)
            {
                tooltip = "Tooltip.MonitorPDUSize";
            }
            else if (status == 17007)
            {
                tooltip = "Tooltip.MonitorActivInStopNoMonitorValue";
            }
            else if (status == 17008)
            {
                tooltip = "Tooltip.MonitorActivInHaltNoMonitorValue";
            }
            else if (status == 17020)
            {
                tooltip = "Tooltip.OperandForced";
                parameters = GetParametersForceValue(line);
            }
            else if (status == 17021)
            {
                tooltip = "Tooltip.OperandForcedNoValueS71200";
                parameters = GetParametersForceValue(line);
            }
            else if (status == 17022)
            {
                tooltip = "Tooltip.OperandForcedNoValueS7300";
                parameters = GetParametersForceValue(line);
            }
            else if (status == 17023)
            {
                tooltip = "Tooltip.OperandForcedNoModule";
                parameters = GetParametersForceValue(line);
            }
            else if (status == 17024)
            {
                tooltip = "Tooltip.OperandForcedImplicite";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17025)
            {
                tooltip = "Tooltip.OperandForcedImplicitePartly";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17026)
            {
                tooltip = "Tooltip.OperandForcedImpliciteNoValuesS71200";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17027)
            {
                tooltip = "Tooltip.OperandForcedImpliciteNoValuesS7300";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17028)
            {
                tooltip = "Tooltip.OperandForcedImpliciteNoModule";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17029)
            {
                tooltip = "Tooltip.PeripherieForced";
                parameters = GetParametersForceValue(line);
            }
            else if (status == 17030)
            {
                tooltip = "Tooltip.PeripherieFullyForced";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17031)
            {
                tooltip = "Tooltip.PeripheriePartlyForced";
                parameters = GetParametersForceAddress(line);
            }
            else if (status == 17012)
            {
                tooltip = "Tooltip.TypeSafeDBOnOffMismatchNotMonitorable";
                parameters = new object[] { line.DisplayTagString };
            }
            else if (status == 17013)
            {
                tooltip = "Tooltip.PANotMonitorable";
            }
            else if (status == 17014)
            {
                tooltip = "Tooltip.WrongOperandNotMonitorable";
            }
            else if (status == 17016)
            {
                // 17016 reuses the no-value resource of 17003, but fills it with the tag string
                // instead of the operand address.
                tooltip = "Tooltip.MonitorValueNoValue";
                parameters = new object[] { line.DisplayTagString };
            }
            else if (status == 17017)
            {
                tooltip = "Tooltip.DBNotCompiledNotMonitorable";
                // The cast requires the line's Address to be an IVarAddressInternal, as
                // GetMonitorStatus also does.
                parameters = new object[] { line.DisplayTagString, ((IVarAddressInternal)line.Address).DataBlockName };
            }
            else if (status == 17018)
            {
                tooltip = "Tooltip.ProcessModeCanNotMonitorPI";
            }
            else if (status == 17019)
            {
                tooltip = "Tooltip.TableBasicModeCannotMonitorPI";
            }

            return CreateTooltip(tooltip, parameters);
        }

        /// <summary>
        /// Pairs the display address with the forcing addresses, for the implicit and the fully or
        /// partly forced tooltips.
        /// </summary>
        private static object[] GetParametersForceAddress(IVarLineInternal line)
        {
            return new object[] { line.DisplayAddressString, ((IVarAddressInternal)line.Address).ForcingAddresses };
        }

        /// <summary>
        /// Pairs the display address with the forcing value, for the directly forced tooltips.
        /// </summary>
        private static object[] GetParametersForceValue(IVarLineInternal line)
        {
            return new object[] { line.DisplayAddressString, ((IVarAddressInternal)line.Address).ForcingValue };
        }

        /// <summary>
        /// Builds the string from the resource id in the named assembly and type. When parameters
        /// exist, it also fills the '%' markers itself through ReplaceParameters. A null or empty
        /// id throws ArgumentNullException.
        /// </summary>
        private static MultiLanguageString CreateTooltip(string resourceId, object[] parameters = null)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                throw new ArgumentNullException(nameof(resourceId));
            }

            var tooltip = new MultiLanguageString(resourceId, "Siemens.Welrator.Lang.VATViewer.dll", "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView", parameters);
            if (parameters != null)
            {
                tooltip = ReplaceParameters(tooltip, parameters);
            }
            return tooltip;
        }

        /// <summary>
        /// Fills '%' markers left to right, one parameter per marker, and moves the search start
        /// past each inserted text so that a '%' inside a parameter is never taken as a marker.
        /// Example: 'Value of % is %' with M0.0 and TRUE: the marker at index 9 becomes M0.0, the
        /// search resumes at 13, and the second marker, now at 17, becomes TRUE. Extra parameters
        /// are skipped once no marker remains, extra markers stay in the text, and a null parameter
        /// throws NullReferenceException.
        /// </summary>
        private static MultiLanguageString ReplaceParameters(MultiLanguageString multiLanguageString, object[] parameters)
        {
            string text = multiLanguageString.ToString();
            int startIndex = 0;
            foreach (object parameter in parameters)
            {
                int tooltipParameterPosition = text.IndexOf("%", startIndex);
                if (tooltipParameterPosition > -1)
                {
                    string parameterText = parameter.ToString();
                    // remove marker
                    text = text.Remove(tooltipParameterPosition, 1);
                    text = text.Insert(tooltipParameterPosition, parameter.ToString());
                    // start search in next iteration after inserted parameters
                    startIndex = tooltipParameterPosition + parameterText.Length;
                }
            }
            // The filled text is turned back into a MultiLanguageString through the type's
            // explicit conversion from string.
            return (MultiLanguageString)text;
        }

        /// <summary>
        /// Only six status groups have a help id. Every other status, 17000 included, returns null,
        /// so callers must allow for a missing id.
        /// </summary>
        internal static string GetCascadedTooltipHelpId(long status)
        {
            string helpId = null;

            if (status == 17002)
            {
                helpId = "oh-hlp:CTVAT/24";
            }
            else if (status == 17003 ||
                     status == 17016)
            {
                helpId = "oh-hlp:CTVAT/23";
            }
            else if (status == 17006)
            {
                helpId = "oh-hlp:CTVAT/22";
            }
            else if (status == 17007 ||
                    status == 17008)
            {
                helpId = "oh-hlp:CTVAT/20";
            }
            else if (status == 17012)
            {
                helpId = "oh-hlp:CTVAT/32";
            }
            else if (status == 17018)
            {
                helpId = "oh-hlp:CTHWC/1086";
            }

            return helpId;
        }

        /// <summary>
        /// Returns null for 17000, 17001, 17006, 17007 and 17008, which show no icon, and otherwise
        /// maps the status to an image resource. Several groups share one image, for example 17003,
        /// 17012 to 17014 and 17016 to 17019. A status in neither list reaches LoadImage with a
        /// null id and throws ArgumentNullException.
        /// </summary>
        internal static ImageResource GetIcon(long status)
        {
            if (status == 17000 ||
                status == 17001 ||
                status == 17006 ||
                status == 17007 ||
                status == 17008)
            {
                return null;
            }

            string resourceId = null;
            if (status == 17002)
            {
                resourceId = "vat_substitute_value";
            }
            else if (status == 17003 ||
                     status == 17012 ||
                     status == 17013 ||
                     status == 17014 ||
                     status == 17016 ||
                     status == 17017 ||
                     status == 17018 ||
                     status == 17019)
            {
                resourceId = "ICO_IECPL_WaTaMonitoredNot";
            }
            else if (status == 17004)
            {
                resourceId = "ICO_IECPL_Bitoperand0";
            }
            else if (status == 17005)
            {
                resourceId = "ICO_IECPL_Bitoperand1";
            }
            else if (status == 17020 ||
                     status == 17024)
            {
                resourceId = "ICO_IECPL_Forced";
            }
            else if (status == 17021 ||
                     status == 17022 ||
                     status == 17023)
            {
                resourceId = "ICO_IECPL_ForcedNoModule";
            }
            else if (status == 17025)
            {
                resourceId = "ICO_IECPL_ForcedPartly";
            }
            else if (status == 17026 ||
                     status == 17027 ||
                     status == 17028)
            {
                resourceId = "ICO_IECPL_ForcedNoModule";
            }
            else if (status == 17029 ||
                     status == 17030 ||
                     status == 17031)
            {
                resourceId = "ICO_IECPL_PeripheralSignalForced";
            }

            return LoadImage(resourceId);
        }

        /// <summary>
        /// Loads the image from the same assembly and type used for the tooltips; a null or empty
        /// id throws ArgumentNullException.
        /// </summary>
        private static ImageResource LoadImage(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                throw new ArgumentNullException(nameof(resourceId));
            }

            return new ImageResource("Siemens.Welrator.Lang.VATViewer.dll", "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView", resourceId);
        }
        #endregion
    }
}
