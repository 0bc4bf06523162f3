/*
 * Upgrades a net's content after it has been read from a file. Run picks a list of update steps by
 * the major number of the file version, calls each step in turn and returns true if any step
 * returned true. Major versions 11 and 12 both get the same four steps: view info cleanup,
 * cardinality template conversion, adding wires to unwired parameter pins, and the unconnected
 * connection check, which is skipped in the Openness scenario. Any other version leaves the net as
 * read. All steps work on the one net given to the constructor.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CompileServices.BlockLogic.Modifier;
using Siemens.Welrator.PlcLanguages.CompileServices.BlockLogic.Modifier.TLPrivate;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    internal class UpdateContentOnReadHelper
    {
        /// <summary>
        /// Each step returns true when it reports a change or an error, and Run ORs these results
        /// together.
        /// </summary>
        delegate bool UpdateStep();

        private readonly IFLDNet m_Net;
        /// <summary>
        /// Only UpdateUnconnectedConnections reads this, to skip its check in the Openness
        /// scenario.
        /// </summary>
        private readonly FLDNetSerialization.Interface.SerializationSzenario m_Szenario;

        public UpdateContentOnReadHelper(IFLDNet net, FLDNetSerialization.Interface.SerializationSzenario szenario)
        {
            if (net == null)
                throw new ArgumentNullException("net");

            m_Net = net;
            m_Szenario = szenario;
        }

        private IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }

        /// <summary>
        /// Moves a single "Card" template value of instruction parts onto the named template
        /// reference cardinalities of the instruction's parameters. For each part that has both an
        /// instruction interface and a "Card" template, the distinct non-blank
        /// TemplateReferenceCardinality names are collected in parameter order. "Card" is then
        /// removed, the first name gets the old "Card" value, and each further name not already
        /// present gets a count from the instruction definition. Returns true if any part was
        /// processed, even one with no names.
        /// </summary>
        private bool UpdateContentOnReadV11ForPolymorphicPartCard()
        {
            bool result = false;

            foreach (IFLDPart flgPart in this.Net.Parts.Values)
            {
                if (flgPart is IFLDInstructionPart)
                {
                    IFLDInstructionPart fldInstructionPart = (IFLDInstructionPart)flgPart;
                    IInstruction instruction = fldInstructionPart.GenericInterface;
                    string cardinalityTemplateStr = fldInstructionPart.PartAttributes.GetTemplateValue(TemplateType.Template, "Card");
                    if (instruction != null && cardinalityTemplateStr != null)
                    {
                        IList<string> templateReferenceCardinalities = new List<string>();
                        // Find all templateReferenceCardinalities in the parameter information
                        foreach (ILibraryParameterInfo libParameterInfo in instruction.LibraryParameterInfo)
                        {
                            // Blank names and duplicates are skipped, so each cardinality name is
                            // added once, in the order first seen.
                            if ((!string.IsNullOrWhiteSpace(libParameterInfo.TemplateReferenceCardinality)) && (!templateReferenceCardinalities.Contains(libParameterInfo.TemplateReferenceCardinality)))
                            {
                                templateReferenceCardinalities.Add(libParameterInfo.TemplateReferenceCardinality);
                            }
                        }

                        result = true;
                        // With no names, the "Card" entry is simply dropped.
                        if (templateReferenceCardinalities.Count == 0)
                        {
                            // No templateReferenceCardinality
                            fldInstructionPart.PartAttributes.CardinalityTemplateDict.Remove("Card");
                        }
                        else
                        {
                            fldInstructionPart.PartAttributes.CardinalityTemplateDict.Remove("Card");
                            // Example: names A, B and C with "Card" = 4 give A = 4, while B and C
                            // are filled from the definition below.
                            string firstTemplateCardinality = templateReferenceCardinalities[0];
                            templateReferenceCardinalities.RemoveAt(0);
                            if (!fldInstructionPart.PartAttributes.CardinalityTemplateDict.ContainsKey(firstTemplateCardinality))
                            {
                                fldInstructionPart.PartAttributes.CardinalityTemplateDict.Add(firstTemplateCardinality, cardinalityTemplateStr);
                            }

                            foreach (string templateCardinality in templateReferenceCardinalities)
                            {
                                if (!fldInstructionPart.PartAttributes.CardinalityTemplateDict.ContainsKey(templateCardinality))
                                {
                                    // get number of TemplateReferenceCardinality elements (except first) from instruction definition
                                    int templateCardinalityNumber = instruction.GetTemplateCardinality2(templateCardinality, fldInstructionPart.PartAttributes.GetCompilerTypeOrDefault());
                                    // When the definition returns -1, the code uses the Min of the
                                    // template parameter of type Template with the same name
                                    // (exact, culture-invariant match), or 0 when none matches.
                                    if (templateCardinalityNumber == -1)
                                    {
                                        foreach (TemplateParameter tempParam in instruction.TemplateParameterInfo)
                                        {
                                            if (tempParam.Type == TemplateType.Template && string.Compare(tempParam.Name, templateCardinality, StringComparison.InvariantCulture) == 0)
                                            {
                                                templateCardinalityNumber = tempParam.Min;
                                                break;
                                            }
                                        }

                                        if (templateCardinalityNumber == -1)
                                        {
                                            templateCardinalityNumber = 0;
                                        }
                                    }

                                    fldInstructionPart.PartAttributes.CardinalityTemplateDict.Add(templateCardinality, templateCardinalityNumber.ToString());
                                }
                            } // foreach (string templateCardinality in templateReferenceCardinalities)
                        } // if (templateReferenceCardinalities.Count == 0)
                    }
                } // if (flgPart is IFLDInstructionPart)
            } // foreach (IFLDPart flgPart in flgNet.Parts.Values)
            return result;
        }

        /// <summary>
        /// Normalizes view info on every label, part, reference and wire. A Height of
        /// Int32.MinValue is set to 0, and view info with height 0 and no start flag is removed
        /// entirely. The height fix runs before the removal check, so a MinValue height with no
        /// start flag is removed in the same pass.
        /// </summary>
        private bool UpdateContentOnReadV11ForViewInfo()
        {
            bool result = false;

            foreach (NetElement.NetElement flgNetElement in GetNetElementsEnumerator())
            {
                if (flgNetElement.ViewInfo != null)
                {
                    if (flgNetElement.ViewInfo.Height == Int32.MinValue)
                    {
                        flgNetElement.ViewInfo.Height = 0;
                        result = true;
                    }
                    // viewinfo is not necessary if the height is 0 and there is no visible start flag -> dozens of flg files do contain the start flag, because it was the default -> remove now
                    if (flgNetElement.ViewInfo.Height == 0 && !flgNetElement.ViewInfo.Start)
                    {
                        flgNetElement.ViewInfo = null;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// For each instruction part, adds a reference and a wire in layer IN_PROCESS to every
        /// connection that has a library parameter but no wire. The line-in and line-out
        /// connections are left untouched, and the wire direction comes from the pin direction.
        /// </summary>
        private bool UpdateContentOnReadV11ForHiddenConnectionsByCollapsedPolymorphicParts()
        {
            bool result = false;

            foreach (IFLDPart flgPart in this.Net.Parts.Values)
            {
                if (flgPart is IFLDInstructionPart)
                {
                    IFLDPartConnection cLineIn = null;
                    IFLDPartConnection cLineOut = null;
                    // Collects the line-in and line-out connections so the loop below can exclude
                    // them.
                    List<IFLDPartConnection> listEMERGofConnections = new List<IFLDPartConnection>();
                    if (flgPart.AccessHelper.TryGetLineInConnection(out cLineIn))
                    {
                        listEMERGofConnections.Add(cLineIn);
                    }
                    if (flgPart.AccessHelper.TryGetLineOutConnection(out cLineOut))
                    {
                        listEMERGofConnections.Add(cLineOut);
                    }

                    foreach (IFLDPartConnection flgPartPin in flgPart.AccessHelper.GetConnections())
                    {
                        if (!listEMERGofConnections.Contains(flgPartPin) && flgPartPin.Pin.LibParameter != null && flgPartPin.Wire == null)
                        {
                            flgPartPin.ConnectionBuilder.AddReferenceAndWireToConnection(flgPartPin.Pin.Dir.ToWireDirection(), ElementLayer.IN_PROCESS, null, null, null);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the unconnected connections check on the net, passing true to its constructor, and
        /// returns whether the check found errors. In the Openness scenario the check is not run
        /// and false is returned.
        /// </summary>
        private bool UpdateUnconnectedConnections()
        {
            if(m_Szenario!= FLDNetSerialization.Interface.SerializationSzenario.Openness)
            {
                var check = new DOL.Check.CheckUnconnectedConnections(Net, true);
                CheckUnconnectedConnectionsResult result = check.Check();
                return result.ErrorExists();
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// Yields labels, then parts, then references, then wires, skipping any collection that is
        /// null. Enumeration is lazy, so the collections are read while the caller iterates.
        /// </summary>
        private IEnumerable<IFLDNetElement> GetNetElementsEnumerator()
        {
            if (this.Net.Labels != null)
            {
                foreach (IFLDLabel flgLabel in this.Net.Labels.Values)
                {
                    yield return flgLabel;
                }
            }
            if (this.Net.Parts != null)
            {
                foreach (IFLDPart flgPart in this.Net.Parts.Values)
                {
                    yield return flgPart;
                }
            }
            if (this.Net.References != null)
            {
                foreach (IFLDReference flgReference in this.Net.References.Values)
                {
                    yield return flgReference;
                }
            }
            if (this.Net.Wires != null)
            {
                foreach (IFLDWire flgWire in this.Net.Wires.Values)
                {
                    yield return flgWire;
                }
            }
        }

        /// <summary>
        /// Lazily yields the steps for the version. The order inside each case matters: the
        /// unconnected check runs last, after the step that adds wires.
        /// </summary>
        private IEnumerable<UpdateStep> GetUpdateSteps(Version flgNetVersion)
        {
            if (flgNetVersion == null)
                throw new ArgumentNullException("flgNetVersion");

            // Only the major number counts, so versions 11.0 and 11.2 take the same path.
            switch (flgNetVersion.Major)
            {
                case 11:
                    {
                        yield return UpdateContentOnReadV11ForViewInfo;
                        yield return UpdateContentOnReadV11ForPolymorphicPartCard;
                        yield return UpdateContentOnReadV11ForHiddenConnectionsByCollapsedPolymorphicParts;
                        yield return UpdateUnconnectedConnections;
                        break;
                    }
                case 12:
                    {
                        yield return UpdateContentOnReadV11ForViewInfo;
                        yield return UpdateContentOnReadV11ForPolymorphicPartCard;
                        yield return UpdateContentOnReadV11ForHiddenConnectionsByCollapsedPolymorphicParts;
                        yield return UpdateUnconnectedConnections;
                        break;
                    }
                default:
                    {
                        // do not modify
                        break;
                    }
            }
        }

        /// <summary>
        /// call all update procedures in correct order in dependency of the FLG-file version
        /// </summary>
        /// <param name="flgNetVersion">version string of FLG-file read from in VERSION="..."</param>
        public bool Run(Version flgNetVersion)
        {
            // The null check is repeated here so the exception comes from Run at once.
            // GetUpdateSteps is an iterator, and its body only runs when it is enumerated.
            if (flgNetVersion == null)
                throw new ArgumentNullException("flgNetVersion");

            bool result = false;

            // Every step runs even after one has returned true; result only records whether any
            // did.
            foreach (UpdateStep step in GetUpdateSteps(flgNetVersion))
            {
                if (step())
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
