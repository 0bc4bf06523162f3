/*
 * Picks, for each kind of gate in a diagram, the routine that recalculates that part's debug
 * status. Every factory method takes the version of the data being processed and compares it with
 * the shared field m_VersionV12_0. When the version is equal or newer, it wraps a method of the
 * shared object m_DebugStatusRecalcualtorV12_0 in a new RecalculateDebugStatusMethodForPartV12_0
 * delegate; otherwise it returns null. Many gates are bound to the same routine, so the target
 * chosen here, not the gate name, decides how a part is recalculated. The factories keep no state
 * of their own and only read those two fields, so they can be called repeatedly and in any order.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
  using NetWrapperV12_0;
  using System;

  internal partial class DebugStatusRecalculatorDispatcherFLDV12_0
  {
    /// <summary>
    /// Returns null for versions older than m_VersionV12_0, so a caller must check the result
    /// before invoking it. For example, a version equal to m_VersionV12_0 makes CompareTo yield 0,
    /// the test passes and a delegate bound to CalcEnoForRealOutput is returned.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSin(XmlVersionWrapper version)
    {
      // Starting from null makes null the result whenever the version test fails; nothing here
      // falls back to another routine for older versions.
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      // By the usual CompareTo contract, a negative result means the given version sorts before
      // m_VersionV12_0, while zero and positive results both select the V12_0 routine.
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        // The delegate captures the object held in m_DebugStatusRecalcualtorV12_0 at this moment,
        // so if that field is later replaced, a delegate obtained earlier still calls into the old
        // object.
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      // A new delegate is built on each call, so two calls give delegates that compare equal by
      // Delegate.Equals (same target and method) but are not the same reference.
      return method;
    }

    /// <summary>
    /// Neg has its own target, CalcNeg. Sin, Ln, Frac, Exp, Cos, Atan, Asin and Acos all share
    /// CalcEnoForRealOutput instead, so retargeting one of those gates must be done in its own
    /// factory and not in the shared routine.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNeg(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcNeg);
      }
      return method;
    }

    /// <summary>
    /// Ln reuses CalcEnoForRealOutput, the same target as Sin. A change inside that routine
    /// therefore alters the recalculated status of every gate bound to it in this class, not just
    /// this one.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLn(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    /// <summary>
    /// Len is bound to the dedicated CalcLen rather than the shared routine, so its status is
    /// computed separately from the gates that use CalcEnoForRealOutput.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLen(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcLen);
      }
      return method;
    }

    /// <summary>
    /// Inv gets its own target, CalcInv; it has the same version guard and the same null result for
    /// older versions as every other factory here.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateInv(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcInv);
      }
      return method;
    }

    /// <summary>
    /// Frac shares CalcEnoForRealOutput with Sin, Ln, Exp, Cos, Atan, Asin and Acos.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFrac(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    /// <summary>
    /// Exp is another gate bound to CalcEnoForRealOutput; its only difference from the Sin factory
    /// is the name it is looked up under.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateExp(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    /// <summary>
    /// Enco is bound to the dedicated CalcEnco, while its counterpart Deco below uses
    /// CalcBoxThatDoesNotChangeTheRLO, so the two gates are recalculated by different routines.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateEnco(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnco);
      }
      return method;
    }

    /// <summary>
    /// Deco is bound to CalcBoxThatDoesNotChangeTheRLO and not to a routine of its own; any change
    /// to that routine affects Deco too.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateDeco(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
      }
      return method;
    }

    /// <summary>
    /// Cos follows the same pattern as Sin and binds CalcEnoForRealOutput.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCos(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    /// <summary>
    /// Copy is bound to CalcS_Conv rather than to a routine named after the gate, so the status
    /// logic for Copy lives in CalcS_Conv.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCopy(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcS_Conv);
      }
      return method;
    }

    /// <summary>
    /// Atan, Asin and Acos below all bind CalcEnoForRealOutput, just as Sin and Cos do.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateAtan(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateAsin(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateAcos(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput);
      }
      return method;
    }

    /// <summary>
    /// Abs is bound to the dedicated CalcAbs, unlike the gates that share CalcEnoForRealOutput.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateAbs(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcAbs);
      }
      return method;
    }

    /// <summary>
    /// The positive and negative trigger gates come in contact, coil and box forms, and each of the
    /// six is bound to its own routine: CalcPositiveTriggerContact here, then the negative contact,
    /// coils and boxes below.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGatePContact(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcPositiveTriggerContact);
      }
      return method;
    }

    /// <summary>
    /// NContact is the negative counterpart of PContact and binds CalcNegativeTriggerContact.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNContact(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcNegativeTriggerContact);
      }
      return method;
    }

    /// <summary>
    /// PCoil binds CalcPositiveTriggerCoil, which is separate from the contact routine above, so
    /// contact and coil forms of the same trigger are recalculated independently.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGatePCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcPositiveTriggerCoil);
      }
      return method;
    }

    /// <summary>
    /// NCoil binds CalcNegativeTriggerCoil.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcNegativeTriggerCoil);
      }
      return method;
    }

    /// <summary>
    /// PBox and NBox bind the box variants, CalcPositiveTriggerBox and CalcNegativeTriggerBox,
    /// completing the six trigger routines.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGatePBox(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcPositiveTriggerBox);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNBox(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcNegativeTriggerBox);
      }
      return method;
    }

    /// <summary>
    /// Undef is bound to plain CalcEno rather than CalcEnoForRealOutput; it is the only factory in
    /// this class that uses CalcEno.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateUndef(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEno);
      }
      return method;
    }

    /// <summary>
    /// Ss, Sp, Sf, Se and Sd all share CalcClassicTimer, so a change inside that routine affects
    /// all five box forms at once.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSs(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicTimer);
      }
      return method;
    }

    /// <summary>
    /// Sp is bound to CalcClassicTimer, the same target as Ss.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSp(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicTimer);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSf(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicTimer);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSe(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicTimer);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSd(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicTimer);
      }
      return method;
    }

    /// <summary>
    /// SsCoil, SpCoil, SfCoil, SeCoil, SdCoil, ScCoil, PtCoil and IlCoil all bind
    /// CalcCoilForwardOnly, keeping the coil forms apart from the CalcClassicTimer box forms above.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSsCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSpCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSfCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSeCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSdCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    /// <summary>
    /// ScCoil also binds CalcCoilForwardOnly, even though there is no Sc box factory in this class.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateScCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGatePtCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTpCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcResetIECTimerCoil);
      }
      return method;
    }

    /// <summary>
    /// Switch binds the dedicated CalcSwitch.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSwitch(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcSwitch);
      }
      return method;
    }

    /// <summary>
    /// Save is bound to CalcCoil and not to CalcCoilForwardOnly, the routine the timer coils use.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSave(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoil);
      }
      return method;
    }

    /// <summary>
    /// ReturnValue binds CalcReturnValueCoil, which is separate from CalcReturnTrueOrFalseCoil used
    /// by ReturnTrue at the end of this class.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateReturnValue(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcReturnValueCoil);
      }
      return method;
    }

    /// <summary>
    /// SMove binds the dedicated CalcSMove.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSMove(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcSMove);
      }
      return method;
    }

    /// <summary>
    /// IlCoil shares CalcCoilForwardOnly with the timer coils above, even though it appears later
    /// in this class.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateIlCoil(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
      }
      return method;
    }

    /// <summary>
    /// ReturnTrue binds CalcReturnTrueOrFalseCoil. As with every other factory here, a version
    /// older than m_VersionV12_0 yields null instead of a delegate.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateReturnTrue(XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 method = null;
      if (version.CompareTo(m_VersionV12_0) >= 0)
      {
        method = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcReturnTrueOrFalseCoil);
      }
      return method;
    }
  }
}
