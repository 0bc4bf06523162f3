/*
 * Builds and serves the compile macros that the safety compiler looks up by name, by gate
 * instruction or by operand types. Init asks the failsafe data for the safety-system version of a
 * CPU and fills a per-version map from upper-cased gate names to FailsafeGateCompileMacro objects.
 * Each gate object looks up its library instruction, copies the matching implementations into the
 * PLC, reads a macro from each copied block and then deletes the copy. A separate flat table holds
 * a fixed set of fallback macros that AddMissingMacros reads without a block. The Get overloads
 * need Init to have run first for the requested version, and the inner gate class can also write
 * its macros to XML and read them back.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

#nullable enable

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal class FCompileMakroCollection : IFailsafeCompileMakroCollection
    {
        #region private class FailsafeGateCompileMacro

        /// <summary>
        /// Holds the compile macros of one library gate instruction, keyed by block name, together
        /// with the PLC library instructions found for it; it is valid only while at least one such
        /// instruction was found.
        /// </summary>
        internal class FailsafeGateCompileMacro : IXmlSerializer
        {
            private readonly IFailsafeLibInstruction m_LibInstruction = null!;
            /// <summary>
            /// Macro name to macro. AddMakro keeps the first macro for a name, while reading from
            /// XML replaces any earlier entry with the same key.
            /// </summary>
            private Dictionary<string, FCompileMakro> m_CompileMakros;
            private VelvoTroLibTargetAccess m_LibTargetAccess = null!;
            /// <summary>
            /// Library instructions that Init found and copied from; IsValid and the typed Get both
            /// rely on this list.
            /// </summary>
            private IList<VelvoTroLibInstruction> m_PlcLibInstruction = new List<VelvoTroLibInstruction>();
            /// <summary>
            /// Maps XML element names to their reader methods. It is built on first use by
            /// ConvertFromXml and is set only by the CPU-only constructor.
            /// </summary>
            private readonly Lazy<Dictionary<string, Action<string, XmlNode>>> m_Readers = null!;

            private IClassicCompileFactory CompileFactory { get; }

            private IFCpu FCpu { get; }

            /// <summary>
            /// Sets up only the CPU, an empty macro table and the XML readers, for an instance
            /// whose macros are read back from XML.
            /// </summary>
            internal FailsafeGateCompileMacro(IFCpu fCpu)
            {
                FCpu = fCpu;
                m_CompileMakros = new Dictionary<string, FCompileMakro>();
                m_Readers = new Lazy<Dictionary<string, Action<string, XmlNode>>>(() =>
                {
                    return new Dictionary<string, Action<string, XmlNode>>()
                    {
                        { "FCompileMacroKey", ReadMacroKeyXml },
                        { "FCompileMacro", ReadMacroParentXml },
                        { "macro", ReadMacroXml }
                    };
                });
            }

            /// <summary>
            /// Sets up an instance that Init fills from the given library instruction, with the
            /// factory used to wrap copied blocks.
            /// </summary>
            internal FailsafeGateCompileMacro(IFCpu fCpu, IFailsafeLibInstruction instruction, IClassicCompileFactory compileFactory)
            {
                FCpu = fCpu;
                m_LibInstruction = instruction;
                CompileFactory = compileFactory;
                m_CompileMakros = new Dictionary<string, FCompileMakro>();
            }

            #region private

            /// <summary>
            /// Reads a macro from the block under its name, or under its header name when the name
            /// is empty. An existing entry with that name is left untouched, and a macro whose Read
            /// returns false is dropped.
            /// </summary>
            private void AddMakro(IFCodeBlock block, IFailsafeKnowHowProtection failsafeKnowHowProtection,
                IFeedbackContext feedback)
            {
                if (block != null)
                {
                    string name = block.Name;
                    if (name.Length == 0)
                    {
                        name = block.HeaderName;
                    }

                    if (m_CompileMakros == null)
                    {
                        m_CompileMakros = new Dictionary<string, FCompileMakro>();
                    }

                    if (!m_CompileMakros.ContainsKey(name))
                    {
                        FCompileMakro compileMakro = new FCompileMakro(block, name);
                        if (compileMakro.Read(feedback, failsafeKnowHowProtection))
                        {

                            m_CompileMakros.Add(name, compileMakro);
                        }
                    }
                }
            }

            /// <summary>
            /// Search for matching lib implemenation. If it is found, then copy it to plc and create there a 
            /// set of compile makros for this instruction.
            /// </summary>
            /// <param name="parent"></param>
            /// <param name="objectFactory"></param>
            /// <param name="knowHowProtection"></param>
            /// <param name="feedback"></param>
            /// <returns></returns>
            internal bool Init(IFCpu parent, IFailsafeObjectFactory objectFactory, IFailsafeKnowHowProtection knowHowProtection, IFeedbackContext feedback, string safetySystemVersion)
            {
                // True once any lookup criterion found a library instruction, even if none of its
                // parts produced a macro.
                bool successfulInit = false;
                m_LibTargetAccess = parent.LibTargetAccess;
                // Each implementation of the instruction for this safety-system version is tried;
                // its intrinsic info supplies the selectors and its version GUID the exact version
                // to look for.
                foreach (var impl in m_LibInstruction.GetInstructionImplementations(safetySystemVersion))
                {
                    var intrInfo = impl.GetIntrinsicInfo(FCpu, string.Empty);
                    PlcLibElementVersionId strId = new PlcLibElementVersionId(impl.VersionGUID);

                    foreach (var lookupCriteria in GetLookups(intrInfo, strId))
                    {
                        // The lookup can fail or return another library element type; in either
                        // case the as-cast gives null and the criterion is skipped.
                        var plcLibInstruction = m_LibTargetAccess.LookupInLibrary(lookupCriteria, null) as VelvoTroLibInstruction;
                        if (plcLibInstruction != null)
                        {
                            foreach (var implementationDetails in plcLibInstruction.Implementations.Values)
                            {
                                if (plcLibInstruction.Location == Location.PLC)
                                {
                                    plcLibInstruction = m_LibTargetAccess.LookupInLibrary(lookupCriteria, null) as VelvoTroLibInstruction;
                                }

                                // Every implementation of the found instruction is copied into the
                                // PLC and its macros are read there, so one instruction can add
                                // several macros.
                                var part = plcLibInstruction!.CopyToPlc(implementationDetails);
                                AddMakroFromImplementation(part, objectFactory, knowHowProtection, feedback);
                            }

                            successfulInit = true;
                            m_PlcLibInstruction.Add(plcLibInstruction!);
                        }
                    }
                }

                return successfulInit;
            }

            /// <summary>
            /// Example: selectors A and B, where only B has a compiler-type selector somewhere in
            /// its sub-selector chain, give one lookup for B's compiler type. With neither, one
            /// plain exact-version lookup is returned.
            /// </summary>
            private IEnumerable<LookupCriteria> GetLookups(IIntrinsicInfo info, PlcLibElementVersionId versionGuid)
            {
                LookupCriteria versionCriteria = new LookupExactVersion(versionGuid);
                // With a compiler-type selector, one lookup is made per selector that has one, each
                // using the compiler type found in that selector or its sub-selectors. Without one,
                // only the exact version is looked up.
                if (info.Selectors.Any(t => HasPrivateCompilerSelector(t)))
                {
                    foreach (var selector in info.Selectors)
                    {
                        var compilerSelector = GetPrivateCompilerSelector(selector);
                        // Reached only when some selector has a compiler-type selector; a selector
                        // without one gives null here and is skipped.
                        if (compilerSelector != null)
                        {
                            yield return versionCriteria.WithTypeOfCompiler(compilerSelector.SelectorValue);
                        }
                    }
                }
                else
                {
                    yield return versionCriteria;
                }
            }

            /// <summary>
            /// Walks the sub-selector chain depth first and returns the first compiler-type
            /// selector, starting with the selector itself, or null at the end of the chain.
            /// </summary>
            private ISelector? GetPrivateCompilerSelector(ISelector sel)
            {
                if (IsPrivateCompilerSelector(sel))
                {
                    return sel;
                }

                if (sel.SubSelector != null)
                {
                    return GetPrivateCompilerSelector(sel.SubSelector);
                }

                return null;
            }

            /// <summary>
            /// Same walk as GetPrivateCompilerSelector, but only reports whether a compiler-type
            /// selector exists anywhere in the chain.
            /// </summary>
            private bool HasPrivateCompilerSelector(ISelector selector)
            {
                if (IsPrivateCompilerSelector(selector))
                {
                    return true;
                }

                if (selector.SubSelector != null && HasPrivateCompilerSelector(selector.SubSelector))
                {
                    return true;
                }

                return false;
            }

            private bool IsPrivateCompilerSelector(ISelector selector)
            {
                return selector.SelectorName == Siemens.Welrator.Safety.Interface.KnowHow.SelectorNameEnum.SelectorTypeOfCompiler;
            }

            /// <summary>
            /// Wraps the copied PLC part as an offline block through the compile factory before the
            /// macro is read from it.
            /// </summary>
            private void AddMakroFromImplementation(IIECPLObject part, IFailsafeObjectFactory objectFactory,
                IFailsafeKnowHowProtection knowHowProtection, IFeedbackContext feedback)
            {
                var block = CompileFactory.FailsafeObjectFactory.Create<IOfflineBlockBase>(part.CoreObject);
                CopyPartAndAddMakro(objectFactory, knowHowProtection, feedback, block);
            }

            /// <summary>
            /// True when Init found at least one library instruction; the outer collection counts a
            /// version map as valid only if every gate is valid.
            /// </summary>
            internal bool IsValid => m_PlcLibInstruction.Any();


            /// <summary>
            /// Plus blocks are skipped and their copy stays in the PLC. For other blocks the macro
            /// is read first and the copied block is deleted afterwards, because the read needs the
            /// block.
            /// </summary>
            private void CopyPartAndAddMakro(IFailsafeObjectFactory objectFactory, IFailsafeKnowHowProtection knowHowProtection, IFeedbackContext feedback, IOfflineBlockBase part)
            {
                if (part.IsPlusBlock == false)
                {
                    var fPart = objectFactory.Create<IFCodeBlock>(part);
                    AddMakro(fPart, knowHowProtection, feedback);
                    part.Delete();
                }
            }

            #endregion private

            #region interface IFailsafeCompileMakroCollection

            /// <summary>
            /// Returns null for an unknown id.
            /// </summary>
            public IFailsafeCompileMakro? Get(string id)
            {
                FCompileMakro? compileMakro = null;
                if (m_CompileMakros != null)
                {
                    m_CompileMakros.TryGetValue(id, out compileMakro);
                }
                return compileMakro;
            }

            /// <summary>
            /// Finds the implementation for the given operand types and compiler variant, returns
            /// its macro if it is already known, and otherwise copies it into the PLC to read it;
            /// null means no library instruction had a match.
            /// </summary>
            public IFailsafeCompileMakro? Get(
                IFailsafeObjectFactory objectFactory,
                IFailsafeKnowHowProtection knowHowProtection,
                TypeClass srcType, TypeClass destType, bool ov, bool connectedCoil)
            {
                foreach (var plcLibInstruction in m_PlcLibInstruction)
                {
                    // A connected coil takes precedence over overflow. Example: ov true with
                    // connectedCoil true selects the CON variant, ov true alone the OV variant,
                    // and both false the base compiler type.
                    string typeOfCompiler = @"Siemens.Welrator.FPlus.FEngine";
                    if (connectedCoil)
                    {
                        typeOfCompiler = @"Siemens.Welrator.FPlus.FEngineCON";
                    }
                    else if (ov)
                    {
                        typeOfCompiler = @"Siemens.Welrator.FPlus.FEngineOV";
                    }
                    // Takes the first implementation, in dictionary order, whose compiler type and
                    // source and destination types all match.
                    var imlDet = plcLibInstruction.Implementations.Values.FirstOrDefault(t => ImplementationMatches(t, srcType, destType, typeOfCompiler));

                    if (imlDet != null)
                    {
                        // The cache is searched by the implementation's part name, while the macro
                        // added below is stored under the block name or header name.
                        IFailsafeCompileMakro? retVal = Get(imlDet.PartName);

                        if (retVal != null)
                        {
                            return retVal;
                        }

                        // add the unique compile makro
                        var part = plcLibInstruction.CopyToPlc(imlDet);
                        // If the copied part cannot be wrapped as an offline block, the search
                        // goes on with the next library instruction.
                        if (objectFactory.TryCreate<IOfflineBlockBase>(part.CoreObject, out var block))
                        {
                            // No feedback context is available here, so a null context is passed
                            // on to the macro read.
                            CopyPartAndAddMakro(objectFactory, knowHowProtection, null, block);
                            return Get(block.Name);
                        }
                    }
                }
                return null;
            }

            private bool ImplementationMatches(IImplementationDetails implementationDetails, TypeClass srcType, TypeClass destType, string typeOfCompiler)
            {
                return implementationDetails.TypeOfCompiler.Equals(typeOfCompiler)
                       && CheckTypeSelector(implementationDetails, srcType, destType);
            }

            private bool CheckTypeSelector(IImplementationDetails implementationDetails, TypeClass srcType,
                TypeClass destType)
            {
                if (!HasMatchingType(implementationDetails.SourceTypes(), srcType))
                {
                    return false;
                }

                if (!HasMatchingType(implementationDetails.DestinationTypes(), destType))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// ANY or UNKNOWN match every list. A TIMER also matches a list that contains COUNTER;
            /// for example, srcType TIMER against source types [COUNTER] gives true.
            /// </summary>
            private bool HasMatchingType(List<TypeClass> typeClasses, TypeClass myType)
            {
                if (myType == TypeClass.ANY || myType == TypeClass.UNKNOWN)
                {
                    return true;
                }

                return typeClasses.Contains(myType) ||
                       (myType == TypeClass.TIMER && typeClasses.Contains(TypeClass.COUNTER));
            }

            #endregion interface IFailsafeCompileMakroCollection

            #region XML read and write

            /// <summary>
            /// Writes one FCompileMacroKey element carrying a Key attribute per macro, each with an
            /// FCompileMacro child that receives the macro's own XML.
            /// </summary>
            public void ConvertToXml(IOfflineBlockBase block, XmlDocument libFile, XmlNode parentElem)
            {
                foreach (string mkey in m_CompileMakros.Keys)
                {
                    var element1 = libFile.CreateElement(@"FCompileMacroKey");
                    element1.SetAttribute("Key", mkey);
                    parentElem.AppendChild(element1);

                    var element2 = libFile.CreateElement(@"FCompileMacro");
                    element1.AppendChild(element2);

                    m_CompileMakros[mkey].ConvertToXml(block, libFile, element2);
                }
            }

            /// <summary>
            /// Child elements whose names have no reader are ignored. Top-level FCompileMacro and
            /// macro elements are read with an empty key.
            /// </summary>
            public void ConvertFromXml(XmlNode node)
            {
                foreach (var childNode in node.ChildNodes)
                {
                    if (m_Readers.Value.TryGetValue(((XmlNode)childNode).Name, out var reader))
                    {
                        reader(string.Empty, (XmlNode)childNode);
                    }
                }
            }

            /// <summary>
            /// The Key attribute is read directly, so the element must carry it.
            /// </summary>
            private void ReadMacroKeyXml(string dummy, XmlNode node)
            {
                string key = node.Attributes["Key"].Value;

                foreach (var childNode in node.ChildNodes)
                {
                    ReadMacroParentXml(key, (XmlNode)childNode);
                }
            }

            /// <summary>
            /// Each child is read as a macro under the same key, so when there are several children
            /// the last one is what stays in the table.
            /// </summary>
            private void ReadMacroParentXml(string key, XmlNode node)
            {
                foreach (var childNode in node.ChildNodes)
                {
                    ReadMacroXml(key, (XmlNode)childNode);
                }
            }

            /// <summary>
            /// The macro is created without a block and filled from XML, and it replaces any entry
            /// already stored under the key.
            /// </summary>
            private void ReadMacroXml(string key, XmlNode childNode)
            {
                FCompileMakro compileMakro = new FCompileMakro(null, key);
                compileMakro.ConvertFromXml(childNode);
                m_CompileMakros[key] = compileMakro;
            }

            #endregion XML read and write
        }

        #endregion private class FailsafeGateCompileMacro

        /// <summary>
        /// Fallback macros that are not tied to a gate; Get(id, functionSet) searches them after
        /// every gate of the version.
        /// </summary>
        private readonly Dictionary<string, FCompileMakro> m_CompileMakros;
        /// <summary>
        /// Safety-system version, then upper-cased gate name, then gate macros. The Get overloads
        /// use the functionSet argument as the version key.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, FailsafeGateCompileMacro>> m_MacroInstructions;
        /// <summary>
        /// The CPU from the last Init call; gates built by Init receive it as their CPU.
        /// </summary>
        private IFCpu? m_Parent;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
        private readonly IFailsafeData m_FailsafeData;
        private readonly IClassicCompileFactory m_CompileFactory;

        internal FCompileMakroCollection(
            IFailsafeObjectFactory failsafeObjectFactory,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            IFailsafeLibraryService failsafeLibraryService,
            IFailsafeData failsafeData,
            IClassicCompileFactory classicCompileFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (failsafeKnowHowProtection == null)
            {
                throw new ArgumentNullException("failsafeKnowHowProtection");
            }

            if (failsafeLibraryService == null)
            {
                throw new ArgumentNullException("failsafeLibraryService");
            }

            if (classicCompileFactory == null)
            {
                throw new ArgumentNullException(nameof(classicCompileFactory));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
            m_FailsafeData = failsafeData;
            m_CompileFactory = classicCompileFactory;

            // Pre-sized for 100 fallback macros.
            m_CompileMakros = new Dictionary<string, FCompileMakro>(100);
            m_MacroInstructions = new Dictionary<string, Dictionary<string, FailsafeGateCompileMacro>>();
        }

        /// <summary>
        /// True only if Init has already built a map for the CPU's current safety-system version
        /// and every gate in it is valid.
        /// </summary>
        public bool IsInitialized(IFCpu cpu)
        {
            return IsMacroMapValid(cpu, out var _);
        }
        /// <summary>
        /// Reads the F-macros from library
        /// </summary>
        /// 
        /// <param name="knowHow"></param>
        /// <param name="blockService"></param>
        /// <param name="feedback"></param>
        /// <param name="fCpu"></param>
        /// <returns></returns>
        public bool Init(ILibraryKnowHow knowHow, IBlockService blockService, IFeedbackContext feedback, IFCpu fCpu)
        {
            // The parent is set even when the map is already valid and Init returns early.
            m_Parent = fCpu;
            if (IsMacroMapValid(fCpu, out string safetySystemVersion))
            {
                return true;
            }

            // Any existing map for this version is replaced by an empty one before it is filled
            // again.
            m_MacroInstructions[safetySystemVersion] = new Dictionary<string, FailsafeGateCompileMacro>();
            var origMnemonic = blockService.Mnemonic;
            // The block service is switched to IL for the duration of the build, and the finally
            // block restores the previous mnemonic on every exit path.
            blockService.Mnemonic = Mnemonic.IL;

            try
            {
                // Returns false only when the library descriptors held no instruction at all; the
                // exception thrown then is handled by the catch clauses below.
                if (!AddToMacroInstructionToCurrentSafetySystemVersion(knowHow, feedback, fCpu, safetySystemVersion))
                {
                    throw new FCompilerException(
                        "FCompilerMacroCollection Object missing. Since Safety is always installed that must not be happened.");
                }

                // The fallback macros are read only after the gate macros were built.
                AddMissingMacros(feedback);

                return true;
            }
            catch (NullReferenceException nullReferenceException)
            {
                RemoveSafetySystemVersionFromMacroInstructionAndLogError(safetySystemVersion, feedback, MessageClass.Fatal, nullReferenceException);
            }
            catch (CoreException coreException)
            {
                RemoveSafetySystemVersionFromMacroInstructionAndLogError(safetySystemVersion, feedback, MessageClass.Error, coreException);
            }
            catch (ReadOnlyException readOnlyException)
            {
                RemoveSafetySystemVersionFromMacroInstructionAndLogError(safetySystemVersion, feedback, MessageClass.Error, readOnlyException);
            }
            catch (Exception)
            {
                m_MacroInstructions.Remove(safetySystemVersion);
                throw;
            }
            finally
            {
                blockService.Mnemonic = origMnemonic;
            }

            return false;
        }

        /// <summary>
        /// Creates and initializes one gate object for every instruction of every failsafe library
        /// descriptor; only gates whose Init succeeded are entered into the map for this version.
        /// </summary>
        private bool AddToMacroInstructionToCurrentSafetySystemVersion(ILibraryKnowHow knowHow, IFeedbackContext feedback, IFCpu fCpu, string safetySystemVersion)
        {
            bool successfulInit = false;
            var descriptors = knowHow.GetFLibDescrs();
            foreach (IFailsafeLibDescr failsafeLibDescr in descriptors)
            {
                foreach (IFailsafeLibInstruction failsafeLibInstruction in failsafeLibDescr.Instructions)
                {
                    FailsafeGateCompileMacro failsafeGateCompileMacro = new FailsafeGateCompileMacro(m_Parent!, failsafeLibInstruction, m_CompileFactory);
                    bool added = failsafeGateCompileMacro.Init(
                        fCpu,
                        m_FailsafeObjectFactory,
                        m_FailsafeKnowHowProtection,
                        feedback,
                        safetySystemVersion);
                    if (added)
                    {
                        // Gate names are upper-cased with the invariant culture, and the Get
                        // overloads upper-case the instruction name the same way. Example: "f_Add"
                        // and "F_ADD" both use the key "F_ADD". A second instruction with the same
                        // upper-cased name makes Add throw.
                        string key = failsafeLibInstruction.GateName.ToUpper(CultureInfo.InvariantCulture);
                        m_MacroInstructions[safetySystemVersion].Add(key, failsafeGateCompileMacro);
                    }
                    successfulInit = true;
                }
            }

            return successfulInit;
        }

        /// <summary>
        /// Uses one fixed message number for every error it logs, and the exception message becomes
        /// the logged text.
        /// </summary>
        private void RemoveSafetySystemVersionFromMacroInstructionAndLogError(string safetySystemVersion, IFeedbackContext feedback, MessageClass messageClass, Exception ex)
        {
            m_MacroInstructions.Remove(safetySystemVersion);
            feedback.LogDirect(messageClass, 45054, 45054, new MultiLanguageString(ex.Message));
        }

        /// <summary>
        /// Reads the version of the CPU's failsafe system blocks and returns it even when the check
        /// fails, so Init can build the map under that key.
        /// </summary>
        private bool IsMacroMapValid(IFCpu fCpu, out string safetySystemVersion)
        {
            m_FailsafeData.GetVersionOfFailsafeSystemBlocks(fCpu, out string version);
            safetySystemVersion = version!;

            if (IsMacroMapValid(safetySystemVersion))
            {
                return true;
            }

            return false;
        }

        private bool IsMacroMapValid(string version)
        {
            // A version whose map is present but empty counts as valid, because All is true for an
            // empty set.
            if (m_MacroInstructions.ContainsKey(version))
                return m_MacroInstructions[version].All(t => t.Value.IsValid);
            return false;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException if no map exists for functionSet. Gates are
        /// searched in dictionary order and the first hit wins; the fallback table is searched only
        /// after every gate.
        /// </summary>
        public IFailsafeCompileMakro? Get(string id, string functionSet)
        {
            foreach (FailsafeGateCompileMacro failsafeGateCompileMacro in m_MacroInstructions[functionSet].Values)
            {
                IFailsafeCompileMakro? fail = failsafeGateCompileMacro.Get(id);
                if (fail != null)
                {
                    return fail;
                }
            }

            m_CompileMakros.TryGetValue(id, out FCompileMakro? retVal);

            return retVal;
        }

        /// <summary>
        /// When the gate exists, only its own macros are searched and null can come back without
        /// using the fallbacks; an unknown gate falls back to searching all gates and the fallback
        /// table.
        /// </summary>
        public IFailsafeCompileMakro? Get(string instructionName, string id, string functionSet)
        {
            string key = instructionName.ToUpper(CultureInfo.InvariantCulture);
            m_MacroInstructions[functionSet].TryGetValue(key, out FailsafeGateCompileMacro? retVal);
            if (retVal != null)
            {
                return retVal.Get(id);
            }

            return Get(id, functionSet);
        }

        /// <summary>
        /// Returns null when the gate name is unknown; the typed search itself may copy a new
        /// implementation into the PLC.
        /// </summary>
        public IFailsafeCompileMakro? Get(string instructionName, TypeClass srcType, TypeClass destType, bool ov, bool connectedCoil, string functionSet)
        {
            string key = instructionName.ToUpper(CultureInfo.InvariantCulture);
            m_MacroInstructions[functionSet].TryGetValue(key, out FailsafeGateCompileMacro? retVal);

            if (retVal != null)
            {
                return retVal.Get(
                m_FailsafeObjectFactory,
                m_FailsafeKnowHowProtection,
                    srcType,
                    destType,
                    ov,
                    connectedCoil);
            }

            return null;
        }

        /// <summary>
        /// Adds seven fixed fallback macros that are read without a block and without know-how
        /// protection. A key already in the table is not read again on a later Init.
        /// </summary>
        private void AddMissingMacros(IFeedbackContext feedback)
        {
            FCompileMakro? tmp;
            string key = "FC_CALL_FB_UNCOND_300400";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                // The entry is stored before Read runs and stays there whatever Read returns.
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }

            key = "FC_CALL_FC_UNCOND_300400";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }

            key = "FC_OV_300400";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }
            key = "FC_CALL_PLZ_FENGINEINTERNAL";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }

            key = "FC_OPN_300400";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }

            key = "FC_OPNI_300400";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }

            key = "FC_TABOPERAND";
            if (!m_CompileMakros.TryGetValue(key, out tmp))
            {
                m_CompileMakros[key] = new FCompileMakro(null, key);
                m_CompileMakros[key].Read(feedback, null);
            }
        }
    }
}
