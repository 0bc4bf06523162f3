/*
 * Wraps an instruction-part writer, buffering the instruction ident ref id, EN/ENO display flags,
 * name and instance reference until flush. Its override of UpdateV11Content adds two repairs of
 * template data to the base view-info update. The first replaces a generic cardinality entry named
 * "Card" with the cardinality names the instruction's library parameters declare. The second
 * narrows block and block-struct template types to the single concrete type the instruction
 * allows. UpdateAndFlushData checks consistency first, then runs these updates, flushes the
 * instance reference and copies part and instruction data to the wrapped writer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    /// <summary>
    /// Part with an instruction identifier and with an instance reference.
    /// </summary>
    internal class InstructionPartUpdate : PartUpdate, IExchangeInstructionPartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// Target of the final copies and source of the instance reference writer.
        /// </summary>
        private IExchangeInstructionPartV12 m_InstructionPartSerializerToDecorate = null;
        /// <summary>
        /// Holds the instruction-specific values; its InstructionIdentRefId drives both repairs.
        /// </summary>
        private InstructionPartDataV12 m_InstructionPartData = new InstructionPartDataV12();


        public InstructionPartUpdate(IExchangeInstructionPartV12 instructionPartSerializerToDecorate, IDependency writerDependency)
            : base(instructionPartSerializerToDecorate, writerDependency)
        {
            if (instructionPartSerializerToDecorate == null)
            {
                throw new ArgumentNullException("instructionPartSerializerToDecorate");
            }
            m_InstructionPartSerializerToDecorate = instructionPartSerializerToDecorate;
        }
        protected override bool UpdateV11Content()
        {
            bool bRetVal = true;
            // do Partupdate
            bRetVal &= base.UpdateV11Content() & UpdateV11Card() & RepairOperandTypeBlock_SDT();

            return bRetVal;
        }

        /// <summary>
        /// Runs only when cardinalities exist and one is named "Card". Example: for {Card=3} and an
        /// instruction whose parameters name N then M, Card is removed and N is added with 3. M is
        /// then added with the library value, or with the Min of a Card-type template parameter
        /// named M if the library returns -1, or with 0 if neither gives a value.
        /// </summary>
        private bool UpdateV11Card()
        {
            bool bRetVal = true;
            if (PartData.TemplateCardinalities != null &&
                PartData.TemplateCardinalities.Count > 0)
            {
                IInstruction instrIdent = GetInstructionIdent();
                // Built before any removal so that the Card entry can still be read after it
                // leaves the list.
                IDictionary<string, TemplateCardinalityV12> templateCardinities = GetTemplateCardinalityDictioanry();
                if (instrIdent == null)
                {
                    // With cardinalities present but no resolvable instruction, an error is logged
                    // with ref id 0 if none was set, the list stays unchanged and the method
                    // returns false.
                    bRetVal = false;
                    Dependency.ErrorFeedback.LogPartError(ErrorKind.CannotValidateInstanceReference, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, m_InstructionPartData.InstructionIdentRefId ?? 0, null, nameof(m_InstructionPartData.InstructionIdentRefId), null, null, null, null, null));
                }
                else
                {
                    if (templateCardinities.ContainsKey(@"Card"))
                    {
                        // Set before the outcome is known, because every path below removes the
                        // Card entry.
                        Dependency.ContentHasBeenChanged = true;

                        IList<string> lstTemplateCardNames = GetTemplateCardinalityNamesFromInstruction(instrIdent);
                        if (lstTemplateCardNames.Count == 0)
                        {
                            // The instruction declares no cardinality names, so the generic entry
                            // is dropped with no replacement.
                            PartData.TemplateCardinalities.Remove(templateCardinities[@"Card"]);
                        }
                        else
                        {
                                    
                            PartData.TemplateCardinalities.Remove(templateCardinities[@"Card"]);
                            string newName = lstTemplateCardNames[0];
                            lstTemplateCardNames.RemoveAt(0);
                            // If the first name already exists, its value is kept and Card's value
                            // is dropped.
                            if (!templateCardinities.ContainsKey(newName))
                            {
                                int card = templateCardinities[@"Card"].Cardinality;
                                PartData.TemplateCardinalities.Add(new TemplateCardinalityV12{
                                    Name = newName,
                                    Cardinality = card
                                });
                            }
                            // Rebuilt so that the lookup sees the newly added first name and no
                            // longer sees Card.
                            templateCardinities = GetTemplateCardinalityDictioanry();
                            foreach (string sCardName in lstTemplateCardNames)
                            {
                                if (!templateCardinities.ContainsKey(sCardName))
                                {
                                    int value = GetTemplateCardinalityValueFromInstructionIdent(instrIdent, sCardName);
                                    if (value == -1)
                                    {
                                        foreach (TemplateParameter tp in instrIdent.TemplateParameterInfo)
                                        {
                                            // Ordinal-style, case-sensitive match under the
                                            // invariant culture; only template parameters of kind
                                            // Card count.
                                            if (tp.Type == TemplateType.Card
                                                && string.Compare(tp.Name, sCardName, StringComparison.InvariantCulture) == 0)
                                            {
                                                value = tp.Min;
                                                break;
                                            }
                                        }
                                        // No library value and no matching template parameter
                                        // gives a cardinality of 0.
                                        if(value == -1)
                                        {
                                            value = 0;
                                        }
                                    }
                                    PartData.TemplateCardinalities.Add(new TemplateCardinalityV12
                                    {
                                        Name = sCardName,
                                        Cardinality = value
                                    });
                                }
                            }
                        }
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Passes a fixed string argument; the caller treats -1 as meaning no value was found.
        /// </summary>
        private static int GetTemplateCardinalityValueFromInstructionIdent(IInstruction instruction, string cardName
            )
        {
            return InstructionExtension.GetTemplateCardinality2(instruction, cardName,
                "Siemens.Simatic.IECPL");
        }

        /// <summary>
        /// Collects distinct, non-blank names in first-seen order; the first one inherits the old
        /// Card value.
        /// </summary>
        private static IList<string> GetTemplateCardinalityNamesFromInstruction(IInstruction instruction)
        {
            IList<string> lstTemplateCardNames = new List<string>();
            foreach (ILibraryParameterInfo curLibPara in instruction.LibraryParameterInfo)
            {
                if (!string.IsNullOrWhiteSpace(curLibPara.TemplateReferenceCardinality) && !lstTemplateCardNames.Contains(curLibPara.TemplateReferenceCardinality))
                {
                    lstTemplateCardNames.Add(curLibPara.TemplateReferenceCardinality);
                }
            }
            return lstTemplateCardNames;
        }
        /// <summary>
        /// Returns null when no ref id was set; the explicit cast throws if the resolved ident is
        /// not an IInstruction.
        /// </summary>
        private IInstruction GetInstructionIdent()
        {
            IInstruction instrIdent = null;
            if (m_InstructionPartData.InstructionIdentRefId.HasValue)
            {
                instrIdent = (IInstruction)GetIdent(m_InstructionPartData.InstructionIdentRefId.Value);
            }
            return instrIdent;
        }

       

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated name, so two cardinalities with
        /// the same name make the update throw.
        /// </summary>
        private IDictionary<string, TemplateCardinalityV12> GetTemplateCardinalityDictioanry()
        {
            IDictionary<string, TemplateCardinalityV12> retVal = new Dictionary<string, TemplateCardinalityV12>(PartData.TemplateCardinalities.Count);
            foreach (TemplateCardinalityV12 ttCur in PartData.TemplateCardinalities)
            {
                retVal.Add(ttCur.Name, ttCur);
            }
            return retVal;
        }

        /// <summary>
        /// Touches only entries whose type class is, or whose type name equals case-insensitively,
        /// BLOCK or BLOCK_STRUCT. When no instruction resolves, nothing changes and no error is
        /// logged. The method always returns true.
        /// </summary>
        private bool RepairOperandTypeBlock_SDT()
        {
            bool bRetVal = true;
            if (PartData != null && PartData.TemplateTypes != null)
            {
                foreach (TemplateTypeV12 tempTypeVar in PartData.TemplateTypes)
                {
                    if (tempTypeVar.Type.TypeClass != TypeClass.BLOCK
                        && !string.Equals(tempTypeVar.Type.Name, TypeClass.BLOCK.ToString(), StringComparison.InvariantCultureIgnoreCase)
                        && tempTypeVar.Type.TypeClass != TypeClass.BLOCK_STRUCT
                        && !string.Equals(tempTypeVar.Type.Name, TypeClass.BLOCK_STRUCT.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    IInstruction instrIdent = GetInstructionIdent();
                    if (instrIdent != null)
                    {
                        // The explicit cast to IInstructionInternal throws if the ident does not
                        // implement it.
                        IList<ISplSwType> paraTyps = ((IInstructionInternal)instrIdent).LibraryElementServices.GetTemplateParameterTypes(tempTypeVar.Name, "Siemens.Simatic.IECPL");

                        paraTyps = RemoveTypeUndef(paraTyps);
                        // The type is replaced only when exactly one concrete candidate remains;
                        // zero or several leave the stored type as it was.
                        if (paraTyps != null && paraTyps.Count == 1)
                        {
                            // Changes a property of the list entry rather than the list itself, so
                            // the foreach stays valid.
                            tempTypeVar.Type = paraTyps[0];
                        }
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Never returns null; null input gives an empty list. Removes the UNDEF, STRUCT_OR_UDT and
        /// DTL_OR_STRING classes, so a result of one such type plus one concrete type reduces to
        /// that concrete type.
        /// </summary>
        private IList<ISplSwType> RemoveTypeUndef(IList<ISplSwType> types)
        {
            List<ISplSwType> retVal = new List<ISplSwType>();

            if (types != null)
            {
                foreach (ISplSwType sst in types)
                {
                    switch (sst.TypeClass)
                    {
                        case TypeClass.UNDEF:
                        case TypeClass.STRUCT_OR_UDT:
                        case TypeClass.DTL_OR_STRING:
                            break;

                        default:
                            retVal.Add(sst);
                            break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Add an information for the instruction call.
        /// </summary>
        /// <returns>A writer than can be used to store the referenced IDs.</returns>
        public IExchangeReferenceV12 AddInstanceReference()
        {
            // The wrapped writer's reference writer is created now and flushed during
            // UpdateAndFlushData; a repeated call replaces the stored wrapper.
            return m_InstructionPartData.InstanceReference = new ReferenceUpdate(m_InstructionPartSerializerToDecorate.AddInstanceReference(), Dependency);
        }

        /// <summary>
        /// Add an identifier for the instruction call.
        /// </summary>
        /// <param name="refId">The instruction identifier.</param>
        /// <returns><c>true</c>, if the instruction identifier could be stored.</returns>
        public bool AddInstructionIdentRefId(int refId)
        {
            bool bRetVal = true;
            m_InstructionPartData.InstructionIdentRefId = refId;
            return bRetVal;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            bool bRetVal = true;
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
            return bRetVal;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool bRetVal = true;
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return bRetVal;
        }

        public bool AddName(string displayString)
        {
            bool bRetVal = true;
            m_InstructionPartData.Name = displayString;
            return bRetVal;
        }

        /// <summary>
        /// Unlike CallPartUpdate, the consistency checks run before UpdateV11Content, so they see
        /// the template data before it is repaired.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool ret = true;

            // check PartSerializerV12 members
            PartData.CheckConsistency(false);

            // check InstructionSerializerV12 members
            m_InstructionPartData.CheckConsistency();


            ret &= UpdateV11Content();

            // check reference
            if (m_InstructionPartData.InstanceReference != null)
            {
                // Flushed before the part and instruction data are copied.
                ret &= ((IUpdateAndFlushData)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            }

            // flush PartSerializerV12
            ret &= PartData.CopyTo(m_InstructionPartSerializerToDecorate);

            // flush InstructionPartSerializerV12
            ret &= m_InstructionPartData.CopyTo(m_InstructionPartSerializerToDecorate);

            return ret;
        }
    }
}
