/*
 * Supports copy and paste of trace signals. It finds the configuration container behind a grid
 * command, picks which clipboard entries can become signals, and checks that a paste fits both the
 * free signal slots and the target cell. It then creates signals, and counts and resolves idents
 * from tag table XML. CheckValidClipboardObjects and HandleIdents work the same way with the ident
 * depository: they load it, register the core object while parsing, and unload it in a finally
 * block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.TechTrace.Device.Plc.S71500;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using ITargetClipboardObject = Siemens.Welrator.PlcLanguages.Utilities.Clipboard.ITargetClipboardObject;

namespace Siemens.TechTrace.Device.Plc.Common
{
    /// <summary>
    /// This class provides some helper methods for handling clipboard objects for the snapin strategy.
    /// </summary>
    internal static class StrategyClipboardHelper
    {
        /// <summary>
        /// Only the first command object is inspected, so the list must hold at least one entry. A
        /// grid target resolves the container from itself, a signals line from its collection's
        /// device logic, and any other type yields null.
        /// </summary>
        public static IBaseConfigurationContainer GetConfigurationContainer(IList commandObjects)
        {
            var gridTargetObject = commandObjects[0] as SignalsGridDefaultClipboardTarget;
            if (gridTargetObject != null)
            {
                return BusinessLogicHelper.GetService<IBaseConfigurationContainer>(gridTargetObject);
            }

            var signalsLineObject = commandObjects[0] as SignalsLine;
            return signalsLineObject != null ?
                BusinessLogicHelper.GetService<IBaseConfigurationContainer>(signalsLineObject.SignalsLineCollection.DeviceLogic) :
                null;
        }

        public static void CreateSignal(IBaseConfigurationContainer traceConfiguration, string name, string comment)
        {
            // Using the current count as the index appends the signal at the end: with three
            // signals, the new one gets index 3.
            int index = traceConfiguration.Signals.Count;
            var deviceConfigurationSignal = traceConfiguration.CreateConfigurationSignal(index);
            deviceConfigurationSignal.Name = name;
            deviceConfigurationSignal.Comment = comment;
            // Completion is reported only when the container also provides an ITraceConfiguration;
            // otherwise the signal is created without this notification.
            BusinessLogicHelper.GetService<ITraceConfiguration>(traceConfiguration)?.SignalCreationFinished(deviceConfigurationSignal.Signal);
        }

        public static void CreateSignal(IBaseConfigurationContainer traceConfiguration, string name)
        {
            CreateSignal(traceConfiguration, name, string.Empty);
        }

        public static void CreateSignal(IBaseConfigurationContainer traceConfiguration,
            SignalsLine signalsLine)
        {
            // A null, empty or whitespace name falls back to the line's address; the comment is
            // copied either way.
            CreateSignal(traceConfiguration,
                !string.IsNullOrWhiteSpace(signalsLine.Name) ? signalsLine.Name : signalsLine.Address,
                signalsLine.Comment);
        }

        public static IEnumerable<ITargetClipboardObject> GetClipboardObjects(IIndependentFormatterReadAccess formatter)
        {
            // Stays true until some entry is accepted; when the selected entries hold nothing
            // usable, a second CF_TAGS-only query runs below.
            var isEmptyClipboardObject = true;
            var clipboardObjectList = new PEList<ITargetClipboardObject>();
            var targetClipboardObjects = formatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchSelected);
            if (targetClipboardObjects != null && targetClipboardObjects.Count > 0)
            {
                foreach (var clipboardObject in targetClipboardObjects)
                {
                    var realObject = clipboardObject.RealObject;
                    if (realObject is SignalsLine)
                    {
                        isEmptyClipboardObject = false;
                        clipboardObjectList.Add(clipboardObject);
                    }
                    else if (realObject is ITraceConfigurationSignal)
                    {
                        isEmptyClipboardObject = false;
                        clipboardObjectList.Add(clipboardObject);
                    }
                    else
                    {
                        // Core objects that are being deleted or already deleted are skipped
                        // outright. Live ones of the EAMTZTagData type are accepted, and any other
                        // core object falls through to the generic formattable check.
                        if (realObject is ICoreObject tagOrTagTable)
                        {
                            if (tagOrTagTable.IsDeleting || tagOrTagTable.IsDeleted)
                            {
                                continue;
                            }

                            if (tagOrTagTable.IsTypeOf(typeof(EAMTZTagData)))
                            {
                                isEmptyClipboardObject = false;
                                clipboardObjectList.Add(clipboardObject);
                                continue;
                            }
                        }

                        // Generic entries count only when their format is CF_TAGS or the full name
                        // of SignalsLine.
                        if (realObject is GenericClipboardFormattable genericClipboardFormattable &&
                            (genericClipboardFormattable.Type == "CF_TAGS" || genericClipboardFormattable.Type == typeof(SignalsLine).FullName))
                        {
                            isEmptyClipboardObject = false;
                            clipboardObjectList.Add(clipboardObject);
                        }
                    }
                }
            }

            if (isEmptyClipboardObject)
            {
                var clipboardTypeDescriptorFilter =
                    new ClipboardTypeDescriptorFilter("CF_TAGS", ClipboardObjectRoles.Selected);
                // Fallback query: entries that match the CF_TAGS descriptor in the selected role
                // are added without the type checks above.
                targetClipboardObjects = formatter.GetClipboardObjects(clipboardTypeDescriptorFilter.Match);
                foreach (var clipboardObject in targetClipboardObjects)
                {
                    clipboardObjectList.Add(clipboardObject);
                }
            }

            return clipboardObjectList;
        }

        public static bool CheckTextFormatter(SignalsLine targetSignalsLine, string columnId,IFormatterCache formatterCache, int countFreeSignals)
        {
            var textFormatter = formatterCache.GetReadOnlyFormatter(typeof(ITextGridFormatter)) as ITextGridFormatter;
            if (textFormatter != null)
            {
                var rowCount = textFormatter.RowCount;
                // A pasted text block with more rows than free signals is refused; for example,
                // five rows with three free signals returns false. Zero rows skips this check.
                if (rowCount > 0 && countFreeSignals < rowCount)
                {
                    return false;
                }

                var propertyAdapter = ((IPropertyContainer)targetSignalsLine)[columnId];
                if (propertyAdapter == null)
                {
                    return false;
                }

                ITypeDescriptorContext context =
                    new PETypeDescriptorContext(null, propertyAdapter);
                // The target column must exist, be writable and have a converter able to produce
                // its own property type; any failure refuses the paste.
                if (propertyAdapter.ReadOnly || !propertyAdapter.TypeConverter.CanConvertTo(context, propertyAdapter.PropertyType))
                {
                    return false;
                }

                return true;
            }

            // Without a text grid formatter in the cache, the paste is refused.
            return false;
        }

        public static bool CheckValidClipboardObjects(IDlcManager dlcManager, IEnumerable<ITargetClipboardObject> clipboardObjects,
            ICoreObject coreObject, int countFreeSignals)
        {
            // Counts the signals the paste would produce: one for each signals line or non-generic
            // entry, plus one for each ident found in the XML of every other generic entry. Two
            // lines plus a tag table holding three idents give 5, which needs at least 5 free
            // signals.
            var count = 0;
            IIdentDepository identDepository = null;
            try
            {
                foreach (var targetClipboardObject in clipboardObjects)
                {
                    if (!(targetClipboardObject.RealObject is GenericClipboardFormattable genericClipboardFormattable) ||
                        genericClipboardFormattable.Type == typeof(SignalsLine).FullName)
                    {
                        // SignalLine or system tag table row
                        count++;
                    }
                    else
                    {
                        // In case of internal tag table, find idents to check count
                        if (identDepository == null)
                        {
                            // The depository is loaded on the first generic entry and reused; if
                            // it cannot be loaded, such entries add nothing to the count.
                            identDepository = dlcManager.LoadDlc<IIdentDepository>(CommonIds.IdentDepository, false);
                        }

                        if (identDepository != null)
                        {
                            // The core object stays registered only while each parse runs;
                            // disposing the registration ends it.
                            using (identDepository.Register(coreObject))
                            {
                                List<OperandUpdateInfo> operandUpdateInfos =
                                    identDepository.XmlExportImport.GetIdentsForXml(genericClipboardFormattable.Data);
                                count += operandUpdateInfos.Count;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Unloading in finally releases the depository even when parsing throws.
                if (identDepository != null)
                {
                    dlcManager.Unload((IDlc)identDepository);
                }
            }

            return count > 0 && countFreeSignals >= count && count != 0;
        }
        /// <summary>
        /// Returns the number of idents in the XML whether or not identAction is given. With an
        /// action, each ident is resolved by its old reference id, passed to the action, and its
        /// display text is appended to the undo description.
        /// </summary>
        public static int HandleIdents(IDlcManager dlcManager, string xmlData, ICoreObject coreObject,
            Action<IIdent> identAction, ref PEStringBuilder newIdentDisplayNames)
        {
            int count;
            var identDepository = dlcManager.LoadDlc<IIdentDepository>(CommonIds.IdentDepository, false);
            try
            {
                using (identDepository.Register(coreObject))
                {
                    var operandUpdateInfos = identDepository.XmlExportImport.GetIdentsForXml(xmlData);
                    count = operandUpdateInfos.Count;
                    if (identAction != null)
                    {
                        IIdentResolver identResolver = new IdentDepositoryResolver(identDepository, operandUpdateInfos);
                        foreach (var ident in operandUpdateInfos.Select(operandUpdateInfo => identResolver.Get(operandUpdateInfo.OldRefId)))
                        {
                            identAction(ident);
                            BuildUndoDescription(ref newIdentDisplayNames, ident.Display());
                        }
                    }
                }
            }
            finally
            {
                // The depository is unloaded even if parsing or the action throws.
                dlcManager.Unload((IDlc)identDepository);
            }
            return count;
        }

        /// <summary>
        /// Joins entries with the current culture's list separator and adds none before the first
        /// entry: with a comma separator, appending "A" then "B" yields "A,B".
        /// </summary>
        public static void BuildUndoDescription(ref PEStringBuilder undoDescription, string newDescription)
        {
            if (undoDescription.Length != 0)
            {
                undoDescription.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            }

            undoDescription.Append(newDescription);
        }
    }
}
