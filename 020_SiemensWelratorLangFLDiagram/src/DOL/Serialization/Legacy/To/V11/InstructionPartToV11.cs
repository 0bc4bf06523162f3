/*
 * Adapts a V12 instruction-part writer onto a V11 instruction-part exchange object, buffering
 * values and forwarding them on flush. The setters store into InstructionPartDataV12 or, through
 * the base class, into the shared part data. Only AddInstanceReference touches V11 at once, by
 * creating and wrapping the V11 instance reference. UpdateAndFlushData validates both containers
 * and forwards the values that were set, in a fixed order. The override GetV11CardNameAndValue
 * looks up the instruction by the stored ident ref id and derives a template cardinality value
 * from its library parameters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using PartData = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using ExchangeInterface = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using V11 = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;

internal class InstructionPartToV11 : PartToV11, ExchangeInterface.IExchangeInstructionPartV12, ExchangeInterface.IExchangePartV12, IUpdateAndFlushData
{
    V11.IExchangeInstructionPartV11 m_ExchangeInstructionPart;
    PartData.InstructionPartDataV12 m_InstructionPartData = new PartData.InstructionPartDataV12();

    public InstructionPartToV11(V11.IExchangeInstructionPartV11 exchangeInstructionPart, IDependency dependency) : base(exchangeInstructionPart, dependency)
    {
        if (exchangeInstructionPart == null) throw new ArgumentNullException("exchangeInstructionPart");
        m_ExchangeInstructionPart = exchangeInstructionPart;
    }

    /// <summary>
    /// Returns false, with cardName "Card" and cardValue -1, when the instruction cannot be found.
    /// Otherwise cardValue comes from GetTemplateCardinalityValue for the first non-blank template
    /// cardinality, while cardName is still returned as "Card". Example: parameters with
    /// cardinalities "", " " and "N" give a lookup for "N" but an out name of "Card".
    /// </summary>
    protected override bool GetV11CardNameAndValue(out string cardName, out int cardValue)
    {
        // The ident-manager frame is opened in RegisterRestart mode and disposed by the using
        // block on every exit, including exceptions.
        using (var frame = this.Dependency.IdentManager.Register(IdentManagerRegisterMode.RegisterRestart))
        {
            var success = true;

            //tryGet Instruction from Ident manager
            cardName = "Card";
            cardValue = -1;

            // Depends on AddInstructionIdentRefId having been called; if it was not, the lookup
            // uses the default int instead.
            var instructionIdentRefId = m_InstructionPartData.InstructionIdentRefId ?? default;
            var instruction = (IInstruction)frame.IdentManager.Get(instructionIdentRefId);

            // A missing instruction is reported through the error feedback with the part's UId and
            // the looked-up ref id, tagged with the field name InstructionIdentRefId.
            if (instruction == null)
            {
                success = false;
                Dependency.ErrorFeedback.LogPartError(ErrorKind.SymbolReferenceInvalid, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, instructionIdentRefId, null, "InstructionIdentRefId", null, null, null, null, null));
            }
            else
            {
                // "Card" is used only when no library parameter gives a non-blank template
                // cardinality. The first one that does wins.
                cardName = "Card";
                foreach (var libPara in instruction.LibraryParameterInfo)
                {
                    if (!string.IsNullOrWhiteSpace(libPara.TemplateReferenceCardinality))
                    {
                        cardName = libPara.TemplateReferenceCardinality;
                        break;
                    }
                }

                // The out cardValue is overwritten here, and success turns false if the helper
                // fails.
                success &= GetTemplateCardinalityValue(cardName, out cardValue);

                //set the card name used for other template referneces
                cardName = "Card";
            }

            return success;
        }
    }

    #region --- IExchangeInstructionPartV12 ---

    /// <summary>
    /// Creates the V11 instance reference at once; the wrapper's buffered contents are forwarded
    /// when this part's UpdateAndFlushData flushes it. A repeated call replaces the wrapper.
    /// </summary>
    public ExchangeInterface.IExchangeReferenceV12 AddInstanceReference()
    {
        m_InstructionPartData.InstanceReference = new ReferenceToV11(m_ExchangeInstructionPart.AddInstanceReference(), this.Dependency);
        return m_InstructionPartData.InstanceReference;
    }

    public bool AddInstructionIdentRefId(int refId)
    {
        var success = true;
        m_InstructionPartData.InstructionIdentRefId = refId;
        return success;
    }

    /// <summary>
    /// The EN and ENO flags are nullable in the container, so a pin flag is forwarded only if its
    /// setter was called, whether with true or false.
    /// </summary>
    public bool AddEn(bool isEnPinDisplayed)
    {
        var success = true;
        m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
        return success;
    }

    public bool AddEno(bool isEnoPinDisplayed)
    {
        var success = true;
        m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
        return success;
    }

    public bool AddName(string displayString)
    {
        var success = true;
        m_InstructionPartData.Name = displayString;
        return success;
    }

    #endregion


    #region --- IUpdateAndFlushData ---

    bool IUpdateAndFlushData.UpdateAndFlushData()
    {
        // Every forward is tried even after a failure, since &= does not short-circuit; any single
        // false makes the whole result false.
        var success = true;

        PartData.CheckConsistency(false);
        m_InstructionPartData.CheckConsistency();

        if (this.PartData.CommentId.HasValue)
        {
            success &= m_ExchangeInstructionPart.AddCommentId(this.PartData.CommentId.Value);
        }

        if (!string.IsNullOrEmpty(this.PartData.CommentString))
        {
            success &= m_ExchangeInstructionPart.AddCommentString(this.PartData.CommentString);
        }

        if (this.PartData.DisableENO.HasValue)
        {
            success &= m_ExchangeInstructionPart.AddDisableENO(this.PartData.DisableENO.Value);
        }

        if (this.PartData.Equation != null)
        {
            success &= m_ExchangeInstructionPart.AddEquation(this.PartData.Equation.Valid, this.PartData.Equation.Equation);
        }

        success &= UpdateAndFlushConnections();

        success &= UpdateAndFlushTemplateVariables();

        if (this.PartData.UId.HasValue)
        {
            success &= m_ExchangeInstructionPart.AddUId(this.PartData.UId.Value);
        }

        if (this.PartData.ViewInfo != null)
        {
            var viewInfoData = this.PartData.ViewInfo;
            success &= m_ExchangeInstructionPart.AddViewInfo(viewInfoData.Start, viewInfoData.Heigth, viewInfoData.Width, viewInfoData.XPos, viewInfoData.YPos);
        }

        // The instance reference is flushed before the instruction ref id and the EN/ENO flags are
        // sent to V11.
        if (m_InstructionPartData.InstanceReference != null)
        {
            success &= ((IUpdateAndFlushData)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
        }

        if (m_InstructionPartData.InstructionIdentRefId.HasValue)
        {
            success &= m_ExchangeInstructionPart.AddInstructionIdentRefId(m_InstructionPartData.InstructionIdentRefId.Value);
        }

        if (m_InstructionPartData.IsEnPinDisplayed.HasValue)
        {
            success &= m_ExchangeInstructionPart.AddEn(m_InstructionPartData.IsEnPinDisplayed.Value);
        }

        if (m_InstructionPartData.IsEnoPinDisplayed.HasValue)
        {
            success &= m_ExchangeInstructionPart.AddEno(m_InstructionPartData.IsEnoPinDisplayed.Value);
        }

        // A null or empty name is not forwarded.
        if (!string.IsNullOrEmpty(m_InstructionPartData.Name))
        {
            success &= m_ExchangeInstructionPart.AddName(m_InstructionPartData.Name);
        }

        return success;
    }

    #endregion


}
}
