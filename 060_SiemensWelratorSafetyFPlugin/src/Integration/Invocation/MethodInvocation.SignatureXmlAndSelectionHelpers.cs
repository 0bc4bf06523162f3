/*
 * Rebuilds signature XML elements from source elements and checks that a signature's name matches
 * its container. It also walks the project tree to collect controller targets and code blocks, and
 * turns a command's selected objects into failsafe CPUs, folders or blocks. Smaller helpers sort a
 * block's constants, read a version GUID from a library file, rank library versions by how many
 * violations involve them, and show text in a scrollable dialog. Services are resolved on each
 * property access, so nothing is held between calls. The XML builders share CreateValueElement,
 * which copies one child's value attribute into a new element, possibly under a new name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using OMS.Cpp.Com;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.ComponentModel;
using Siemens.Automation.Basics.ExceptionHandling;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Events;
using Siemens.Automation.DomainServices.Events.Core;
using Siemens.Automation.DomainServices.EventServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ProjectManager.Commands;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Navigators;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguage.Api.Changes;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Attributes;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataSpooling;
using Siemens.Welrator.Safety.Interface.DataSpooling.Spooler;
using Siemens.Welrator.Safety.Interface.Exchange.FplusFilePlugin;
using Siemens.Welrator.Safety.Interface.Exchange.Model;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.StaticAddress;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Library.Violations;
using Siemens.Welrator.Safety.Library.Violations.Factory;
using Siemens.Welrator.Safety.Library.Violations.Positional;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Model.BlocksOffline;
using Siemens.Welrator.Safety.Model.BlocksOffline.Factory;
using Siemens.Welrator.Safety.Targets.Z4xx.Model.BlocksOffline;
using Siemens.Welrator.Safety.Targets.Z4xx.Model.BlocksOffline.Factory;
using Siemens.Welrator.Safety.Tia.View;
using Siemens.Welrator.Safety.UI;
using Siemens.Welrator.Safety.UI.RegisterAddress;
using Form = global::Siemens.Automation.UI.Controls.Form;
using TextBox = global::Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        /// <summary>
        /// Reads the signature type from the "value" attribute of the source's type child and picks
        /// one of three output shapes. A propagation signature returns a PropagationSignature at
        /// once. Equidistant and all other types produce a FailsafeBSignature with children in this
        /// order: BSignatureValue, TempIndex, Name, ArrayQualifier, an optional LocalConstantName,
        /// then FailsafeBSignatureType.
        /// </summary>
        private XElement CreateTempSignature(XElement tempSignature, string containerName)
        {
            var signatureType = BSignatureXmlConstants.ParseEnumOfChildElementAttribute<FailsafeBSignatureType>(tempSignature, FailsafeBSignatureTypeElement, $"value");

            // Only the two equidistant kinds skip the name check; every other type must carry a
            // Name equal to containerName or the method throws before building anything.
            if (signatureType != FailsafeBSignatureType.EquidistantPropagation && signatureType != FailsafeBSignatureType.Equidistant)
            {
                VerifySignatureName(tempSignature, containerName);
            }

            if (signatureType == FailsafeBSignatureType.EquidistantPropagation)
            {
                return CreatePropagationSignature(tempSignature);
            }

            var signature = new XElement($"FailsafeBSignature");
            // The source child "BSignature" is written under the new name "BSignatureValue"; the
            // remaining plain calls keep the child's name unchanged.
            signature.Add(CreateValueElement(tempSignature, $"BSignature", $"BSignatureValue"));
            signature.Add(CreateValueElement(tempSignature, $"TempIndex"));

            signature.Add(CreateValueElement(tempSignature, "Name"));

            signature.Add(CreateValueElement(tempSignature, $"ArrayQualifier"));

            // For Equidistant the LocalConstantName value is the container name itself rather than
            // anything read from the source; other types copy the user constant only if the source
            // has one.
            if (signatureType == FailsafeBSignatureType.Equidistant)
            {
                XElement elementLocalConstantName = new XElement("LocalConstantName");
                elementLocalConstantName.Add(new XAttribute("value", containerName));
                signature.Add(elementLocalConstantName);
            }
            else
            {
                CreateUserConstantValue(tempSignature, signature);
            }

            signature.Add(CreateValueElement(tempSignature, FailsafeBSignatureTypeElement, $"FailsafeBSignatureType"));

            return signature;
        }

        /// <summary>
        /// Adds a LocalConstantName copied from the source's user-constant child only when that
        /// child exists. With no such child the target gets no LocalConstantName at all, so the
        /// element is optional in every signature built here.
        /// </summary>
        private void CreateUserConstantValue(XElement tempSignature, XElement signature)
        {
            if (BSignatureXmlConstants.HasChildElement(tempSignature, UserConstantNameElement))
            {
                signature.Add(CreateValueElement(tempSignature, UserConstantNameElement, $"LocalConstantName"));
            }
        }

        /// <summary>
        /// Compares with string.Equals, so the match is ordinal and case-sensitive; "Sig1" against
        /// "sig1" throws. containerName must not be null, since Equals is called on it.
        /// </summary>
        private void VerifySignatureName(XElement tempSignature, string containerName)
        {
            var signatureName = BSignatureXmlConstants.GetValueAttributeFromChildElement(tempSignature, NameAttribute);
            if (!containerName.Equals(signatureName))
            {
                throw new InvalidOperationException(
                    $"Name of container {containerName} differs between" +
                    $" signature {signatureName}.");
            }
        }

        /// <summary>
        /// Shorthand for copying a child under the same element name, e.g. source child "TempIndex"
        /// becomes a target element "TempIndex" with the same value attribute.
        /// </summary>
        private XElement CreateValueElement(XElement source, string name)
        {
            return this.CreateValueElement(source, name, name);
        }

        /// <summary>
        /// Builds a new element named targetName whose only content is a "value" attribute, taken
        /// from the "value" attribute of the source's child named sourceName; the source element is
        /// not changed.
        /// </summary>
        private XElement CreateValueElement(XElement source, string sourceName, string targetName)
        {
            var valueElement = new XElement(targetName);
            valueElement.Add(
                new XAttribute(
                    $"value",
                    BSignatureXmlConstants.GetValueAttributeFromChildElement(source, sourceName)));
            return valueElement;
        }

        /// <summary>
        /// Propagation signatures carry only three parts: BSignatureValue, the optional
        /// LocalConstantName, and ExpectationIndex. They take no Name, so the caller does not check
        /// the name for them.
        /// </summary>
        private XElement CreatePropagationSignature(XElement tempSignature)
        {
            var signature = new XElement($"PropagationSignature");
            signature.Add(CreateValueElement(tempSignature, $"BSignature", $"BSignatureValue"));
            CreateUserConstantValue(tempSignature, signature);
            signature.Add(CreateValueElement(tempSignature, $"ExpectationIndex"));
            return signature;
        }

        /// <summary>
        /// Fixed signatures always check the name, then mirror the temporary layout without
        /// TempIndex and with a second type element, FailsafeFixedBSignatureType, appended last.
        /// </summary>
        private XElement CreateFixedSignature(XElement fixedSignature, string containerName)
        {
            VerifySignatureName(fixedSignature, containerName);
            var signature = new XElement($"FailsafeFixedBSignature");
            signature.Add(CreateValueElement(fixedSignature, $"BSignature", $"BSignatureValue"));

            signature.Add(CreateValueElement(fixedSignature, $"Name"));
            signature.Add(CreateValueElement(fixedSignature, $"ArrayQualifier"));

            CreateUserConstantValue(fixedSignature, signature);

            signature.Add(CreateValueElement(fixedSignature, FailsafeBSignatureTypeElement, $"FailsafeBSignatureType"));
            signature.Add(CreateValueElement(fixedSignature, FailsafeFixedBSignatureTypeElement, $"FailsafeFixedBSignatureType"));

            return signature;
        }

        /// <summary>
        /// Rewrites the constant section in natural order, so "C2" sorts before "C10", using the
        /// comparer for the current thread's UI culture.
        /// </summary>
        private void SortConstants(IOfflineBlockBase block)
        {
            // ToList takes a snapshot of name, type, comment and value before deletion; without it
            // the query would run against the section after DeleteAllVariables had emptied it.
            var orderedConstants = block.BlockInterface.Constants.AllMembers.OrderBy(t => t.Name, new NaturalOrderStringComparer(Thread.CurrentThread.CurrentUICulture)).Select(t => new Tuple<string, TypeClass, string, string>(t.Name, t.TypeData.OperandType, t.Comment, t.Value)).ToList();

            block.BlockInterface.Constants.DeleteAllVariables();

            foreach (var constant in orderedConstants)
            {
                // Each constant is added again at the end of the section, so insertion order
                // becomes the sorted order. Settings are reset to None, and only the snapshotted
                // fields are restored.
                var variable = block.BlockInterface.AddVariable(VariableDefinition.Create(constant.Item1, constant.Item2, Section.Constant, VariableSettings.None));
                variable.Comment = constant.Item3;
                variable.SetValue(constant.Item4);
            }
        }

        /// <summary>
        /// Opens the file read-only and returns the GUID from the version element's VersionGuid
        /// attribute. A missing root, a missing version element or a missing attribute each throws.
        /// The file stream is closed when the using block exits, even on error.
        /// </summary>
        private Guid ResolveVersionGuidFromLibraryFile(string filepath)
        {
            using (var stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
            {
                XDocument doc = XDocument.Load(stream);

                if (doc.Root == null)
                {
                    throw new ArgumentException(nameof(XDocument.Root));
                }

                // The version element is looked up in the root's own namespace, so a document with
                // a default namespace still matches the unqualified element name.
                XNamespace ns = doc.Root.Name.Namespace;

                // SingleOrDefault also throws if the document holds more than one version element
                // anywhere in its tree.
                var versionElement = doc.Descendants(ns + VersionElement).SingleOrDefault();

                if (versionElement == null)
                {
                    throw new InvalidOperationException($"No valid xml version element found in file {filepath}!");
                }

                var versionGuidAttribute = versionElement.Attribute(VersionGuidAttribute);

                if (versionGuidAttribute == null)
                {
                    throw new InvalidOperationException($"No valid VersionGUID attribute found in file {filepath}!");
                }

                // Guid.Parse throws FormatException when the attribute text is not a GUID.
                return Guid.Parse(versionGuidAttribute.Value);
            }
        }

        /// <summary>
        /// Counts how often each library version GUID appears across all violations and returns the
        /// pairs by falling count. Example: violation A involves g1 and g2 and violation B involves
        /// g1, giving g1 with 2 and g2 with 1, so g1 comes first. A GUID listed twice in one
        /// violation is counted twice. An empty input yields an empty sequence.
        /// </summary>
        private IEnumerable<KeyValuePair<Guid, int>> GetViolationResolvingOrder(IEnumerable<ICodedIdentificationViolation> violations)
        {
            var dict = new Dictionary<Guid, int>();
            foreach (var violation in violations)
            {
                foreach (var libVersion in violation.InvolvedVersionGuids)
                {
                    if (!dict.ContainsKey(libVersion))
                    {
                        dict.Add(libVersion, 0);
                    }

                    dict[libVersion]++;
                }
            }

            // The ordering is lazy and runs when the result is enumerated.
            return dict.OrderByDescending(t => t.Value);
        }

        /// <summary>
        /// Each of these properties resolves its service again on every access and caches nothing.
        /// The factory-backed ones call their Create method every time, so callers that need one
        /// instance should keep it in a local.
        /// </summary>
        private ILibraryCodedProtection LibraryCodedProtection => Resolve<ILibraryCodedProtectionFactory>().CreateLibraryCodedProtection();

        private ISystemLibraryCodedProtection SystemLibraryCodedProtection => Resolve<ISystemLibraryCodedProtection>();
        private ILibraryCodedProtectionFactory LibraryCodedProtectionFactory => Resolve<ILibraryCodedProtectionFactory>();
        private ILibraryPrepareTasks LibraryPrepareTasks => LibraryCodedProtectionFactory.CreateLibraryPreCompileTasks();
        private ILibraryCommonTasks LibraryCommonTasks => LibraryCodedProtectionFactory.CreateLibraryCommonTasks();

        private IFailsafeBSignatureFactory FailsafeBSignatureFactory => Resolve<IFailsafeBSignatureFactory>();
        private ICoreContext CoreContext => Resolve<ICoreContext>();
        private IPrimaryProjectManager ProjectManager => WorkingContext.DlcResolver.Get<IPrimaryProjectManager>();

        /// <summary>
        /// Reads the project data through the primary project manager of the given context's DLC
        /// resolver, not the instance's own property.
        /// </summary>
        private ICoreObject GetCurrentProjectData(IWorkingContext workingContext)
        {
            return ModelUtilities.GetProjectData(workingContext.DlcResolver.Get<IPrimaryProjectManager>());
        }

        /// <summary>
        /// Returns the controller targets found under the project's top-level devices and inside
        /// its folders at any depth. Throws when no project data is available.
        /// </summary>
        private IEnumerable<ICoreObject> GetAllControllerTargetsInCurrentProject()
        {
            ICoreObject projectData = GetCurrentProjectData(WorkingContext);
            if (projectData == null)
            {
                throw new InvalidOperationException("Cannot get Project Data!");
            }

            return GetListOfAllDevicesOfProjectData(projectData);
        }

        /// <summary>
        /// Devices linked directly to the project come first, then devices found through each
        /// folder. Each part is turned into a list while its linked collection is still open, so
        /// the lazy Concat chain does not read from a collection the using block has already
        /// disposed.
        /// </summary>
        private IEnumerable<ICoreObject> GetListOfAllDevicesOfProjectData(ICoreObject projectData)
        {
            IEnumerable<ICoreObject> devicesData = Enumerable.Empty<ICoreObject>();
            using (ICoreObjectCollection listCoProjectData = projectData.GetLinkedObjects(ProjectData.Devices))
            {
                foreach (var coProjectData in listCoProjectData)
                {
                    devicesData = devicesData.Concat(TargetsFromDevice(coProjectData).ToList());
                }
            }

            using (ICoreObjectCollection listCoProjectFolder = projectData.GetLinkedObjects(ProjectData.Folders))
            {
                foreach (var folder in listCoProjectFolder)
                {
                    devicesData = devicesData.Concat(GetListOfAllDevicesOfFolderData(folder).ToList());
                }
            }

            return devicesData;
        }

        /// <summary>
        /// Lazy iterator: the device-item collection is opened on the first MoveNext and disposed
        /// when enumeration ends or the enumerator is disposed. Only direct device items of the
        /// controller-target type are yielded; nested items are not searched.
        /// </summary>
        private IEnumerable<ICoreObject> TargetsFromDevice(ICoreObject device)
        {
            using (ICoreObjectCollection listCoDeviceItem = device.GetLinkedObjects(HWObjectData.DeviceItems))
            {
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var itemData in listCoDeviceItem)
                {
                    if (itemData.IsTypeOf(typeof(S7ControllerTargetData)))
                    {
                        yield return itemData;
                    }
                }
            }
        }

        /// <summary>
        /// Recurses depth-first through nested folders and collects controller targets of every
        /// device found along the way. Children that are neither folders nor devices are ignored.
        /// </summary>
        private IEnumerable<ICoreObject> GetListOfAllDevicesOfFolderData(ICoreObject folder)
        {
            IEnumerable<ICoreObject> devicesData = Enumerable.Empty<ICoreObject>();
            using (ICoreObjectCollection listCoProjectData = folder.GetLinkedObjects(FolderData.Children))
            {
                foreach (var coProjectFolder in listCoProjectData)
                {
                    if (coProjectFolder.IsTypeOf(typeof(FolderData)))
                    {
                        devicesData = devicesData.Concat(GetListOfAllDevicesOfFolderData(coProjectFolder).ToList());
                    }
                    else if (coProjectFolder.IsTypeOf(typeof(Siemens.Automation.DomainModel.DeviceData)))
                    {
                        devicesData = devicesData.Concat(TargetsFromDevice(coProjectFolder).ToList());
                    }
                }
            }

            return devicesData;
        }

        /// <summary>
        /// Shows the text in a modal 600 by 800 window that blocks until the user closes it. The
        /// box scrolls only vertically and does not wrap, so long lines stay whole.
        /// </summary>
        private void ShowScrollableDialog(StringBuilder message, bool preformatted = true)
        {
            var dialog = new Form();
            var size = new Size(600, 800);
            dialog.Size = size;

            var tb = new TextBox();
            dialog.Controls.Add(tb);
            tb.Multiline = true;
            tb.ScrollBars = ScrollBars.Vertical;
            tb.Dock = DockStyle.Fill;
            tb.Text = message.ToString();
            tb.WordWrap = false;

            Font monospacedFont = null;
            // Preformatted text gets a monospaced font at the box's default size so that
            // column-aligned output lines up.
            if (preformatted)
            {
                monospacedFont = new Font(FontFamily.GenericMonospace, tb.Font.Size);
                tb.Font = monospacedFont;
            }

            // Shown modally; the dialog and its font are disposed afterwards.
            try
            {
                dialog.ShowDialog();
            }
            finally
            {
                dialog.Dispose();
                monospacedFont?.Dispose();
            }
        }

        /// <summary>
        /// Writes one "Name:= value" line for each public instance property of o, found by
        /// reflection. A null property value produces an empty value line, and o itself must not be
        /// null.
        /// </summary>
        private void AppendTo(StringBuilder message, object o)
        {
            var info = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var p in info)
            {
                message.Append(p.Name);
                message.Append(":= ");
                try
                {
                    message.AppendLine(p.GetValue(o, null)?.ToString());
                }
                catch (TargetParameterCountException e)
                {
                    message.AppendLine(e.Message);
                }
                catch (TargetInvocationException e)
                {
                    if (e.InnerException != null)
                    {
                        message.AppendLine(e.InnerException.Message);
                    }
                    else
                    {
                        message.AppendLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Collects code blocks from every selected object that is a core object: blocks directly,
        /// folders recursively, controller targets through their program folder, and projects
        /// through their CPUs. Other object types are skipped. Nothing removes duplicates, so a
        /// block selected both on its own and through its folder appears twice.
        /// </summary>
        private IEnumerable<ICoreObject> GetCodeBlocksFromCommandObject(ICommand command)
        {
            var codeBlocks = new List<ICoreObject>();
            foreach (object item in command.CommandObjects)
            {
                if (item is ICoreObject)
                {
                    var itemCast = item as ICoreObject;
                    if (itemCast.GetObjectType().IsTypeOf(typeof(CodeBlockData)))
                    {
                        codeBlocks.Add(itemCast);
                    }
                    else if (itemCast.GetObjectType().IsTypeOf(typeof(FolderData)))
                    {
                        DetermineCodeBlocks(itemCast, ref codeBlocks);
                    }
                    else if (itemCast.GetObjectType().IsTypeOf(typeof(S7ControllerTargetData)))
                    {
                        DetermineCodeBlocksOfControllerTarget(itemCast, ref codeBlocks);
                    }
                    else if (itemCast.GetObjectType().IsTypeOf(typeof(ProjectData)))
                    {
                        foreach (var fCpu in GetCpusFromSelectedObject(itemCast))
                        {
                            // The cast assumes each failsafe CPU object also implements
                            // ICoreObject; if one does not, this throws InvalidCastException.
                            ICoreObject cpu = (ICoreObject)fCpu;
                            DetermineCodeBlocksOfControllerTarget(cpu, ref codeBlocks);
                        }
                    }
                }
            }

            return codeBlocks;
        }

        /// <summary>
        /// Gets the folder service by loading it by name from the DLC manager of the target's own
        /// working context, then searches that target's program folder.
        /// </summary>
        private void DetermineCodeBlocksOfControllerTarget(ICoreObject controllerTarget, ref List<ICoreObject> codeBlocks)
        {
            IFolderService folderService = ((IWorkingContextProvider)controllerTarget.GetCoreService(typeof(IWorkingContextProvider))).WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService") as IFolderService;
            ICoreObject folder = BusinessLogicHelper.GetProgramFolder(controllerTarget, folderService);
            this.DetermineCodeBlocks(folder, ref codeBlocks);
        }

        /// <summary>
        /// ToListAndDispose takes a snapshot of the folder's elements and releases the linked
        /// collection before recursing. Blocks are added in folder order, with each subfolder's
        /// blocks inserted where the subfolder appears.
        /// </summary>
        private void DetermineCodeBlocks(ICoreObject folder, ref List<ICoreObject> codeBlocks)
        {
            foreach (ICoreObject item in folder.GetLinkedObjects(FolderData.AggregatedElements).ToListAndDispose())
            {
                if (item.GetObjectType().IsTypeOf(typeof(CodeBlockData)))
                {
                    codeBlocks.Add(item);
                }
                else if (item.GetObjectType().IsTypeOf(typeof(FolderData)))
                {
                    DetermineCodeBlocks(item, ref codeBlocks);
                }
            }
        }

        /// <summary>
        /// Maps one selected object to failsafe CPUs. A controller target gives its own CPU. A
        /// project gives the CPUs of its top-level devices only, skipping devices the factory
        /// cannot wrap. A folder or tag table gives the CPU of its owning target, if there is one.
        /// Any other type gives an empty list.
        /// </summary>
        private IEnumerable<IFCpu> GetCpusFromSelectedObject(ICoreObject commandObject)
        {
            IList<IFCpu> cpus = new List<IFCpu>();
            if (commandObject.IsTypeOf(typeof(S7ControllerTargetData)))
            {
                cpus.Add(FailsafeObjectFactory.Create<IFCpu>(commandObject));
            }
            else if (commandObject.IsTypeOf(typeof(ProjectData)))
            {
                foreach (ICoreObject device in commandObject.GetLinkedObjects(ProjectData.Devices).ToListAndDispose())
                {
                    IFDeviceDataBase fDeviceDataBase;
                    if (FailsafeObjectFactory.TryCreate(device, out fDeviceDataBase))
                    {
                        cpus.AddRange(fDeviceDataBase.FCpus.ToList());
                    }
                }
            }
            else if (commandObject.IsTypeOf(typeof(FolderData)) || commandObject.IsTypeOf(typeof(EAMTZTagTableData)))
            {
                var ownerData = commandObject.GetCoreAttributes(true);
                if (ownerData?.Target != null)
                {
                    cpus.Add(FailsafeObjectFactory.Create<IFCpu>(ownerData.Target));
                }
            }

            return cpus;
        }

        /// <summary>
        /// Lazily yields blocks of type T for each selected object. The first matching case wins:
        /// failsafe CPU (all F-blocks in its program), then folder (all blocks at any depth), then
        /// a single block. Blocks that are not T are dropped, and an object matching none of the
        /// cases adds nothing.
        /// </summary>
        private IEnumerable<T> EnumerateBlocksInCommand<T>(ICommand command) where T : class, IOfflineBlockBase
        {
            foreach (object item in command.CommandObjects)
            {
                IEnumerable<T> blocks = Enumerable.Empty<T>();
                var commandObject = item as ICoreObject;
                IFCpu fCpu;
                if (FailsafeObjectFactory.TryCreate(commandObject, out fCpu))
                {
                    // Each object's blocks are made into a list before yielding, so a change to
                    // the program while the caller is iterating does not alter that object's
                    // batch.
                    blocks = fCpu.FailsafeProgram.GetAllFBlocks().Select(t => t as T).Where(t => t != null).ToList();
                }
                else
                {
                    IFolder fFolder;
                    if (FailsafeObjectFactory.TryCreate(commandObject, out fFolder))
                    {
                        blocks = fFolder.BlocksDeep.Select(t => t as T).Where(t => t != null).ToList();
                    }
                    else
                    {
                        T block;
                        if (FailsafeObjectFactory.TryCreate(commandObject, out block))
                        {
                            blocks = new[] { block };
                        }
                    }
                }

                foreach (T block in blocks)
                {
                    yield return block;
                }
            }
        }

        /// <summary>
        /// Single throws unless the validated objects number exactly one, so this needs a one-item
        /// selection. An invalid selection shows the error box and leaves item null.
        /// </summary>
        private bool IsCommandObjectValid<T>(IList commandObjects, out T item) where T : class, IFObject
        {
            item = null;
            if (AreCommandObjectsValid(commandObjects, FailsafeObjectFactory, out IEnumerable<T> objects))
            {
                item = objects.Single();
            }

            return item != null;
        }

        /// <summary>
        /// When the selection fails validation, the user has already seen the error box, and an
        /// empty sequence is returned in place of any partial result.
        /// </summary>
        private IEnumerable<T> GetCommandObjects<T>(ICommand command) where T : class, IFObject
        {
            if (AreCommandObjectsValid(command.CommandObjects, FailsafeObjectFactory, out IEnumerable<T> objects))
            {
                return objects;
            }

            return Enumerable.Empty<T>();
        }

        /// <summary>
        /// Checks that every selected object can be wrapped as T and only then builds the wrapped
        /// list, so objects holds either every item or none. An empty selection counts as valid.
        /// Cast throws InvalidCastException if any item is not an ICoreObject.
        /// </summary>
        internal static bool AreCommandObjectsValid<T>(IList commandObjects, IFailsafeObjectFactory failsafeObjectFactory, out IEnumerable<T> objects, bool suppressMessage = false) where T : class, IFObject
        {
            T block;
            objects = Enumerable.Empty<T>();
            // All stops at the first object that fails. The out value is discarded here, and the
            // objects are created a second time by TryCreateList below.
            var valid = commandObjects.Cast<ICoreObject>().All(t => failsafeObjectFactory.TryCreate(t, out block));
            if (!valid)
            {
                // The modal error box is skipped when suppressMessage is set, so callers without a
                // UI can still run the check.
                if (!suppressMessage)
                {
                    var caption = $"Please selected a block which matched the type {typeof(T)}!";
                    Siemens.Automation.UI.Controls.MessageBox.Show($"Not all blocks of the selection matching the required block type {typeof(T)}", caption, @"Error", Siemens.Automation.UI.Controls.MessageBoxButtons.OK, Siemens.Automation.UI.Controls.MessageBoxIcon.Error);
                }
            }
            else
            {
                objects = failsafeObjectFactory.TryCreateList<T>(commandObjects.Cast<ICoreObject>());
            }

            return valid;
        }
    }
}
