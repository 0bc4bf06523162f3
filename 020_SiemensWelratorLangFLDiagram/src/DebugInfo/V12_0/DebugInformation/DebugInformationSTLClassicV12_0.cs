/*
 * Holds the debug information of one statement as a set of look-at points. Each point is filed
 * under keys: a key kind, plus an index for numbered jumps. A point carries a SAC value, a
 * status-target flag set, call-parameter entries, break-point placement and optional recalculation
 * data. The main constructor turns a statement item's LookAt flags into these points. GetXML and
 * SetXML write and read them as nested LookAt, Param and RecalcInfo elements, and the key strings
 * one side writes are parsed back by the static GetLookAtKey(string). AddOffset shifts every
 * stored SAC, and IsContentEqual and the CopyDIInfoTo methods compare or duplicate point contents.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{

    /// <summary>
    /// All points live in m_LookAtPoints, which the keyed getters and GetOrCreate helpers share;
    /// IsValid, and through it the serializable interface's IsEmpty, needs at least one key in it.
    /// </summary>
    internal class DebugInformationSTLClassicV12_0 : DebugInformationBaseV12_0, IDebugInformationObjectSerializable
    {

        #region Variables

        /// <summary>
        /// Lookups by key go through the Equals and GetHashCode overrides of the key classes
        /// declared below, so those overrides decide which point a key finds.
        /// </summary>
        private DOL.TypedLists.MultiKeyHashList<LookAtKeyBase, LookAtPoint> m_LookAtPoints = new DOL.TypedLists.MultiKeyHashList<LookAtKeyBase, LookAtPoint>();

        #endregion

        #region Constructors

        /// <summary>
        /// Splits the statement item's LookAt flag set into points. Example: LookAt = Jump | RLO
        /// gives one point keyed [Jump] whose StatusTarget is RLO, while LookAt = RLO alone gives a
        /// point under the Status key. Parameter entries always go to the Status point, so a
        /// statement with jump flags and parameters ends up with two points.
        /// </summary>
        public DebugInformationSTLClassicV12_0(int stmtUId, IStatementDIItem stmtItem)
            : base(stmtUId)
        {
            if (stmtItem == null)
                throw new ArgumentNullException("stmtItem");

            // Stays null on the special-flag path, so the parameter step below can tell whether a
            // Status point already exists.
            LookAtPoint statusPoint = null;

            // True only when none of the six flags tested here is set; each test masks one flag
            // and compares it with that flag, so other bits in LookAt do not affect the choice.
            if (StatusTarget.Jump != (stmtItem.LookAt & StatusTarget.Jump)
                && StatusTarget.CallPathTrigger != (stmtItem.LookAt & StatusTarget.CallPathTrigger)
                && StatusTarget.SingleStepIntoBreakPoint != (stmtItem.LookAt & StatusTarget.SingleStepIntoBreakPoint)
                && StatusTarget.SingleStepOverBreakPoint != (stmtItem.LookAt & StatusTarget.SingleStepOverBreakPoint)
                && StatusTarget.BreakPoint != (stmtItem.LookAt & StatusTarget.BreakPoint)
                && StatusTarget.StatementAfterCall != (stmtItem.LookAt & StatusTarget.StatementAfterCall)
                )
            {
                // no Jump, CallPathTrigger, SingleStepIntoBreakPoint, SingleStepOverBreakPoint, BreakPoint

                statusPoint = GetOrCreateLookAtPoint(GetLookAtKeyStatus());

                // SAC is copied unchanged; AddOffset later shifts it when it is not negative.
                statusPoint.SAC = stmtItem.SAC;

                // The whole LookAt set is converted, since none of the special flags can be
                // present on this path.
                statusPoint.StatusTarget = ConvertStatusTarget(stmtItem.LookAt);
            }
            else
            {
                // Jump, CallPathTrigger, SingleStepIntoBreakPoint, SingleStepOverBreakPoint, BreakPoint

                List<LookAtKeyBase> keys = new List<LookAtKeyBase>();

                // Keys are collected in a fixed order: Jump, CallPathTrigger,
                // SingleStepIntoBreakPoint, SingleStepOverBreakPoint, BreakPoint,
                // StatementAfterCall. The first one collected is the only one
                // GetOrCreateLookAtPoint uses for its lookup.
                if (StatusTarget.Jump == (stmtItem.LookAt & StatusTarget.Jump))
                    keys.Add(GetLookAtKeyJump());

                if (StatusTarget.CallPathTrigger == (stmtItem.LookAt & StatusTarget.CallPathTrigger))
                    keys.Add(GetLookAtKeyCallPathTrigger());

                if (StatusTarget.SingleStepIntoBreakPoint == (stmtItem.LookAt & StatusTarget.SingleStepIntoBreakPoint))
                    keys.Add(GetLookAtKeySingleStepIntoBreakPoint());

                if (StatusTarget.SingleStepOverBreakPoint == (stmtItem.LookAt & StatusTarget.SingleStepOverBreakPoint))
                    keys.Add(GetLookAtKeySingleStepOverBreakPoint());

                if (StatusTarget.BreakPoint == (stmtItem.LookAt & StatusTarget.BreakPoint))
                    keys.Add(GetLookAtKeyBreakPoint());

                if (StatusTarget.StatementAfterCall == (stmtItem.LookAt & StatusTarget.StatementAfterCall))
                    keys.Add(GetLookAtKeyStatementAfterCall());

                // One point carries all collected keys; if a point already exists under the first
                // key it is reused as is, and the other keys are not added to it.
                LookAtPoint p = GetOrCreateLookAtPoint(keys.ToArray());

                p.SAC = stmtItem.SAC;

                // Removes four of the special flags before conversion. BreakPoint and
                // StatementAfterCall stay in st, but ConvertStatusTarget has no test for them, so
                // they do not reach the point's StatusTarget either; Jump would otherwise map to
                // the Jump bit of the converted set.
                StatusTarget st = stmtItem.LookAt & ~(StatusTarget.Jump |
                    StatusTarget.CallPathTrigger |
                    StatusTarget.SingleStepIntoBreakPoint |
                    StatusTarget.SingleStepOverBreakPoint);

                p.StatusTarget = ConvertStatusTarget(st);
            }

            // A null or empty result both mean the statement has no call parameters.
            IParameterDIItem[] paramDiItems = stmtItem.GetParamDI();

            if (null == paramDiItems || paramDiItems.Length == 0)
            {
                // Only a Status point created above is touched; on the special-flag path nothing
                // is created for an empty parameter list.
                if (statusPoint != null)
                    statusPoint.ParamDI = null;
            }
            else
            {
                if (statusPoint == null)
                {
                    // On the special-flag path this creates a second point under the Status key,
                    // holding only parameters, with SAC -1 and the default StatusTarget.
                    statusPoint = GetOrCreateLookAtPoint(GetLookAtKeyStatus());
                }

                // The array keeps the source length and positions; a null source entry leaves a
                // null slot at the same index.
                statusPoint.ParamDI = new DebugInformationCallParameterClassicV12_0[paramDiItems.Length];

                for (int i = 0; i < paramDiItems.Length; i++)
                {
                    if (null != paramDiItems[i])
                        statusPoint.ParamDI[i] = new DebugInformationCallParameterClassicV12_0(paramDiItems[i]);
                }
            }
        }

        /// <summary>
        /// Leaves the point list empty, so IsValid is false until points are added, for example by
        /// SetXML.
        /// </summary>
        public DebugInformationSTLClassicV12_0(int stmtUId)
            : base(stmtUId)
        {
        }

        #endregion

        /// <summary>
        /// Any non-null key whose Key is Jump counts, whether plain or a numbered switch-jump key,
        /// because the first test already accepts every LookAtKeyBase including LookAtKeyNumber.
        /// </summary>
        public bool IsJumpKey(LookAtKeyBase lookAtKey)
        {
            if (lookAtKey == null)
                return false;

            // jump
            if (lookAtKey is LookAtKeyBase && lookAtKey.Key == LookAtKeyEnum.Jump)
                return true;

            // switch jump (integer select)
            if (lookAtKey is LookAtKeyNumber && ((LookAtKeyNumber)lookAtKey).Key == LookAtKeyEnum.Jump)
                return true;
            // something else

            return false;
        }

        #region Methods

        /// <summary>
        /// Deep-copies this object's points into awlExpDI, replacing the points it has, but only
        /// when this object has at least one; with none, awlExpDI keeps its own points unchanged.
        /// </summary>
        public virtual void CopyDIInfoTo(DebugInformationSTLClassicV12_0 awlExpDI)
        {
            if (null == awlExpDI)
                throw new ArgumentNullException("awlExpDI");

            // Base members are copied before the points; the null check above fires before
            // anything in awlExpDI is changed.
            base.CopyDIInfoTo(awlExpDI);

            if (null != LookAtPoints && LookAtPoints.CountValues > 0)
            {
                awlExpDI.LookAtPoints.Clear();

                foreach (LookAtPoint lp in LookAtPoints.Values)
                {
                    // The LookAtPoint copy constructor duplicates keys, SAC, StatusTarget,
                    // RecalcInfo and ParamDI; BreakPointLocation and RefId are not carried over.
                    awlExpDI.LookAtPoints.Add(new LookAtPoint(lp));
                }
            }
        }

        /// <summary>
        /// Only the Status point's SAC and StatusTarget reach the DebugInformationFLDClassicV12_0
        /// target; other points, parameters and RecalcInfo are not carried over. Without a Status
        /// point only the base members are copied.
        /// </summary>
        public virtual void CopyDIInfoTo(DebugInformationFLDClassicV12_0 fldStDI)
        {
            if (null == fldStDI)
                throw new ArgumentNullException("fldStDI");

            base.CopyDIInfoTo(fldStDI);

            LookAtPoint p = GetLookAtPointStatus();
            if (p != null)
            {
                // Creates the Status point on the target when missing, then overwrites its target
                // and SAC.
                DebugInformationFLDClassicV12_0.LookAtPoint p1 = fldStDI.GetOrCreateLookAtPoint(fldStDI.GetLookAtKeyStatus());
                p1.StatusTarget = p.StatusTarget;
                p1.SAC = p.SAC;
            }
        }

        /// <summary>
        /// Parses one key from its written form: a name or integer, optionally followed by one
        /// space and a number. Examples: ' BreakPoint' gives a plain BreakPoint key, 'Jump 2' gives
        /// a numbered Jump key, and '3' gives (LookAtKeyEnum)3, which is Jump. Null or empty input
        /// returns null.
        /// </summary>
        public static LookAtKeyBase GetLookAtKey(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                // Trim removes the space left by a comma split, so ' Jump 2' taken from
                // 'BreakPoint, Jump 2' still parses. Splitting is on single spaces, so 'Jump  2'
                // with two spaces yields three tokens, one empty, and the method returns null.
                string[] heads = value.Trim().Split(new char[] { ' ' });
                if (null != heads)
                {
                    LookAtKeyEnum key = LookAtKeyEnum.Undef;

                    if (heads.Length >= 1)
                    {

                        string keyValue = heads[0];

                        // Any digit anywhere in the token selects integer parsing, so 'Jump2' goes
                        // to Int32.Parse and throws a FormatException rather than being read as a
                        // name.
                        if (keyValue.Contains("0")
                          || keyValue.Contains("1")
                          || keyValue.Contains("2")
                          || keyValue.Contains("3")
                          || keyValue.Contains("4")
                          || keyValue.Contains("5")
                          || keyValue.Contains("6")
                          || keyValue.Contains("7")
                          || keyValue.Contains("8")
                          || keyValue.Contains("9")
                            )
                        {
                            // No range check is made: any integer is cast as is, and '0' becomes
                            // Undef, which the key constructor then rejects with an
                            // ArgumentException.
                            key = (LookAtKeyEnum)Int32.Parse(keyValue);
                        }
                        else
                        {
                            // Name matching ignores case; an unknown name, or the empty token left
                            // by a whitespace-only value, makes Enum.Parse throw.
                            key = (LookAtKeyEnum)Enum.Parse(typeof(LookAtKeyEnum), keyValue, true);
                        }
                    }

                    // e.g. StatementAfterCall
                    if (heads.Length == 1)
                    {
                        // One token gives a plain key; this constructor throws for Undef.
                        return new LookAtKeyBase(key);
                    }
                        // e.g. Jump 2
                    else
                        if (heads.Length == 2)
                        {
                            // The second token must be an integer; no key kind is checked here,
                            // unlike GetLookAtKey(LookAtKeyEnum, int), which accepts only Jump.
                            int number = Int32.Parse(heads[1]);

                            return new LookAtKeyNumber(key, number);
                        }



                }
            }

            // Reached for null or empty input and for more than two tokens.
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter replaces the whole list; the GetOrCreate helpers use the backing field, so
        /// they follow the replacement.
        /// </summary>
        public DOL.TypedLists.MultiKeyHashList<LookAtKeyBase, LookAtPoint> LookAtPoints
        {
            get { return this.m_LookAtPoints; }
            set { this.m_LookAtPoints = value; }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Two objects match when base members and Type agree, both have points or both have none,
        /// and the key and value counts agree. Every key here must also find an equal point in
        /// plusSTLDI. Points are compared with LookAtPoint.IsContentEqual, which ignores keys,
        /// RefId and RecalcInfo.
        /// </summary>
        public bool IsContentEqual(DebugInformationSTLClassicV12_0 plusSTLDI, bool compareUId)
        {
            if (null == plusSTLDI)
                throw new ArgumentNullException("plusSTLDI");

            // Check members of base class
            if (!base.IsContentEqual(plusSTLDI, compareUId))
                return false;

            // Check own members
            if (plusSTLDI.Type != Type)
                return false;

            // Check own members
            if (plusSTLDI.LookAtPoints == null || plusSTLDI.LookAtPoints.CountValues == 0)
                if (LookAtPoints != null && LookAtPoints.CountValues > 0)
                    return false;

            // A null list and an empty list count as the same; this check and the one above reject
            // the case where exactly one side has points.
            if (plusSTLDI.LookAtPoints != null && plusSTLDI.LookAtPoints.CountValues > 0)
                if (LookAtPoints == null || LookAtPoints.CountValues == 0)
                    return false;

            if (plusSTLDI.LookAtPoints != null && plusSTLDI.LookAtPoints.CountValues > 0
                && LookAtPoints != null && LookAtPoints.CountValues > 0)
            {
                // With equal key counts, finding each of this side's keys in plusSTLDI shows both
                // key sets are the same; the value count is checked separately so the number of
                // stored points must agree too.
                if (plusSTLDI.LookAtPoints.CountKeys != LookAtPoints.CountKeys
                  || plusSTLDI.LookAtPoints.CountValues != LookAtPoints.CountValues)
                    return false;

                foreach (LookAtKeyBase key in LookAtPoints.Keys)
                {
                    if (plusSTLDI.LookAtPoints.Contains(key) == false)
                        return false;

                    if (LookAtPoints[key].IsContentEqual(plusSTLDI.LookAtPoints[key]) == false)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reports the UId, the number of keys rather than points, and the runtime type name.
        /// </summary>
        public override string ToString()
        {

            string sRet = String.Format("UId = {0}", UId.ToString());
            sRet += ", Key count: " + this.LookAtPoints.CountKeys.ToString();

            sRet += ", {" + GetType().ToString() + "}";

            return sRet;
        }

        /// <summary>
        /// Translates flag by flag between the two status-target enums by name, so their numeric
        /// values need not match. Example: RLO | STA becomes RLO | STA in the result. Input flags
        /// with no test here, such as BreakPoint or CallPathTrigger, are dropped.
        /// </summary>
        public static DebugInformationSTLClassicV12_0StatusTarget ConvertStatusTarget(StatusTarget statusTarget)
        {
            DebugInformationSTLClassicV12_0StatusTarget ret = DebugInformationSTLClassicV12_0StatusTarget.None;

            if (statusTarget == StatusTarget.None)
            {
                ret = DebugInformationSTLClassicV12_0StatusTarget.None;
                return ret;
            }

            if ((statusTarget & StatusTarget.A0Flag) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.A0Flag;

            if ((statusTarget & StatusTarget.A1Flag) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.A1Flag;

            if ((statusTarget & StatusTarget.AKKU1) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.AKKU1;

            if ((statusTarget & StatusTarget.AKKU2) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.AKKU2;

            if ((statusTarget & StatusTarget.AR1) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.AR1;

            if ((statusTarget & StatusTarget.AR2) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.AR2;

            if ((statusTarget & StatusTarget.BR) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.BR;

            if ((statusTarget & StatusTarget.DB1) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.DB1;

            if ((statusTarget & StatusTarget.DB2) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.DB2;

            if ((statusTarget & StatusTarget.Jump) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.Jump;

            if ((statusTarget & StatusTarget.OperandStatus) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.OperandStatus;

            if ((statusTarget & StatusTarget.OperandValue) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.OperandValue;

            if ((statusTarget & StatusTarget.OR) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.OR;

            if ((statusTarget & StatusTarget.OS) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.OS;

            if ((statusTarget & StatusTarget.OverflowFlag) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.OverflowFlag;

            if ((statusTarget & StatusTarget.RLO) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.RLO;

            if ((statusTarget & StatusTarget.STA) != 0)
                ret |= DebugInformationSTLClassicV12_0StatusTarget.STA;

            return ret;
        }

        #region Xml

        /// <summary>
        /// Reads the content of a DIElement: base attributes first, then LookAt children until the
        /// reader reaches a non-element node, then the DIElement end tag. Returns false, leaving
        /// the reader inside the element, when the first child is neither Param nor LookAt or when
        /// any child is not LookAt.
        /// </summary>
        internal override bool SetXML(XmlReader contentReader)
        {
            if (contentReader == null)
                throw new ArgumentNullException("contentReader");

            // The base result is not checked, so points are read even when the base part fails.
            base.SetXML(contentReader);

            if (!contentReader.IsEmptyElement)
            {
                // Moves from the DIElement start tag to its first child; MoveToContent skips
                // whitespace and comments.
                if (contentReader.Read())
                    contentReader.MoveToContent();

                // A Param child passes this check but is refused by the loop below, so only LookAt
                // children lead to success.
                if (contentReader.Name != "Param" && contentReader.Name != "LookAt")
                    return false;

                // Each LookAtPoint.SetXML call must advance the reader past its own element;
                // otherwise this loop would see the same LookAt again.
                while (contentReader.NodeType == XmlNodeType.Element)
                {
                    if (contentReader.Name == "LookAt")
                    {
                        LookAtPoint p = new LookAtPoint();
                        p.SetXML(contentReader);
                        // Add takes the point itself; its keys are the ones just parsed from its
                        // Key attribute.
                        LookAtPoints.Add(p);
                    }
                    else
                    {
                        return false;
                    }
                }

                // End DIElement
                contentReader.ReadEndElement();

                // Leaves the reader on the next sibling content so the caller can continue with
                // the following element.
                contentReader.MoveToContent();
            }
            else
            {
                // move to next element
                if (contentReader.Read())
                    contentReader.MoveToContent();

            }
            return true;
        }

        /// <summary>
        /// Writes base content and then one LookAt element per point into an element the caller has
        /// already opened; the interface GetXml opens DIElement around it. Points are skipped when
        /// the base write fails, and that failure is the return value.
        /// </summary>
        internal override bool GetXML(XmlWriter contentWriter)
        {
            if (contentWriter == null)
                throw new ArgumentNullException("contentWriter");

            bool bSuccess = true;
            bSuccess = base.GetXML(contentWriter);

            if (bSuccess)
            {
                if (LookAtPoints != null && LookAtPoints.CountValues > 0)
                {
                    // Points are written from Values, and each point writes all of its keys into
                    // its own Key attribute.
                    foreach (LookAtPoint lookAtPoint in LookAtPoints.Values)
                    {
                        lookAtPoint.GetXml(contentWriter);
                    }
                }
            }

            return bSuccess;
        }

        #endregion

        #endregion

        #region abstract members from base class

        /// <summary>
        /// At least one key must be present; the serializable interface treats an invalid object as
        /// empty and writes nothing for it.
        /// </summary>
        internal override bool IsValid
        {
            get
            {
                return LookAtPoints != null && LookAtPoints.CountKeys > 0;
            }
        }

        /// <summary>
        /// Shifts every point's SAC and parameter copy addresses by offset; negative values mark
        /// unset entries and stay unchanged.
        /// </summary>
        internal override void AddOffset(int offset)
        {
            foreach (LookAtPoint point in LookAtPoints.Values)
            {
                point.AddOffset(offset);
            }
        }

        #endregion

        #region Keys

        /// <summary>
        /// Each key helper builds a new key object; lookups still work because keys compare by
        /// value, not by reference.
        /// </summary>
        public LookAtKeyBase GetLookAtKeyStatementAfterCall()
        {
            return GetLookAtKey(LookAtKeyEnum.StatementAfterCall);
        }

        public LookAtKeyBase GetLookAtKeyStatus()
        {
            return GetLookAtKey(LookAtKeyEnum.Status);
        }

        public LookAtKeyBase GetLookAtKeyRecalculate()
        {
            return GetLookAtKey(LookAtKeyEnum.Recalculate);
        }

        public LookAtKeyBase GetLookAtKeyCallPathTrigger()
        {
            return GetLookAtKey(LookAtKeyEnum.CallPathTrigger);
        }

        public LookAtKeyBase GetLookAtKeyJump()
        {
            return GetLookAtKey(LookAtKeyEnum.Jump);
        }

        public LookAtKeyBase GetLookAtKeyBreakPoint()
        {
            return GetLookAtKey(LookAtKeyEnum.BreakPoint);
        }

        public LookAtKeyBase GetLookAtKeyLastStatement()
        {
            return GetLookAtKey(LookAtKeyEnum.LastStatement);
        }

        public LookAtKeyBase GetLookAtKeySingleStepIntoBreakPoint()
        {
            return GetLookAtKey(LookAtKeyEnum.SingleStepIntoBreakPoint);
        }

        public LookAtKeyBase GetLookAtKeySingleStepOverBreakPoint()
        {
            return GetLookAtKey(LookAtKeyEnum.SingleStepOverBreakPoint);
        }

        /// <summary>
        /// Builds plain keys for any kind except Undef; the LookAtKeyBase constructor makes the
        /// same check.
        /// </summary>
        public static LookAtKeyBase GetLookAtKey(LookAtKeyEnum key)
        {
            if (LookAtKeyEnum.Undef == key)
                throw new ArgumentException("invalid key", "key");

            return new LookAtKeyBase(key);
        }

        /// <summary>
        /// Numbered keys are limited to Jump, the switch-jump case that IsJumpKey also accepts.
        /// </summary>
        public static LookAtKeyBase GetLookAtKey(LookAtKeyEnum key, int number)
        {
            if (LookAtKeyEnum.Jump != key)
                throw new ArgumentException("invalid key", "key");

            return new LookAtKeyNumber(key, number);
        }


        /// <summary>
        /// Returns the point under key, adding a new point with only that key when none exists; a
        /// null key returns null and adds nothing.
        /// </summary>
        public LookAtPoint GetOrCreateLookAtPoint(LookAtKeyBase key)
        {
            LookAtPoint lookAtPoint = null;

            if (key != null)
            {
                if (!m_LookAtPoints.TryGetValue(key, out lookAtPoint))
                {
                    lookAtPoint = new LookAtPoint(key);
                    m_LookAtPoints.Add(lookAtPoint);
                }
            }

            return lookAtPoint;
        }

        /// <summary>
        /// Looks up keys[0] only. When a point exists under it, that point is returned without
        /// adding the other keys; otherwise a new point with all keys is added. Null or empty keys
        /// return null.
        /// </summary>
        public LookAtPoint GetOrCreateLookAtPoint(params LookAtKeyBase[] keys)
        {
            LookAtPoint lookAtPoint = null;

            if (keys != null && keys.Length > 0)
            {
                if (!m_LookAtPoints.TryGetValue(keys[0], out lookAtPoint))
                {
                    lookAtPoint = new LookAtPoint(keys);
                    m_LookAtPoints.Add(lookAtPoint);
                }
            }

            return lookAtPoint;
        }

        /// <summary>
        /// The GetOrCreate shortcuts add a point when it is missing, while the GetLookAtPoint
        /// getters below only look up.
        /// </summary>
        public LookAtPoint GetOrCreateLookAtPointLastStatement()
        {
            return GetOrCreateLookAtPoint(GetLookAtKeyLastStatement());
        }

        public LookAtPoint GetOrCreateLookAtPointBreakPoint()
        {
            return GetOrCreateLookAtPoint(GetLookAtKeyBreakPoint());
        }

        public LookAtPoint GetOrCreateLookAtPointRecalculate()
        {
            return GetOrCreateLookAtPoint(GetLookAtKeyRecalculate());
        }

        public LookAtPoint GetOrCreateLookAtPointSingleStepIntoBreakPoint()
        {
            return GetOrCreateLookAtPoint(GetLookAtKeySingleStepIntoBreakPoint());
        }

        public LookAtPoint GetOrCreateLookAtPointSingleStepOverBreakPoint()
        {
            return GetOrCreateLookAtPoint(GetLookAtKeySingleStepOverBreakPoint());
        }


        /// <summary>
        /// The Status point holds plain status and call parameters from the statement constructor,
        /// and CopyDIInfoTo reads it for the DebugInformationFLDClassicV12_0 target.
        /// </summary>
        public LookAtPoint GetLookAtPointStatus()
        {
            return LookAtPoints.Get(GetLookAtKeyStatus());
        }

        public LookAtPoint GetLookAtPointRecalculate()
        {
            return LookAtPoints.Get(GetLookAtKeyRecalculate());
        }

        public LookAtPoint GetLookAtPointLastStatement()
        {
            return LookAtPoints.Get(GetLookAtKeyLastStatement());
        }

        public LookAtPoint GetLookAtPointJump()
        {
            return LookAtPoints.Get(GetLookAtKeyJump());
        }

        public LookAtPoint GetLookAtPointBreakPoint()
        {
            return LookAtPoints.Get(GetLookAtKeyBreakPoint());
        }


        public LookAtPoint GetLookAtPointSingleStepIntoBreakPoint()
        {
            return LookAtPoints.Get(GetLookAtKeySingleStepIntoBreakPoint());
        }

        public LookAtPoint GetLookAtPointSingleStepOverBreakPoint()
        {
            return LookAtPoints.Get(GetLookAtKeySingleStepOverBreakPoint());
        }

        public LookAtPoint GetLookAtPointStatementAfterCall()
        {
            return LookAtPoints.Get(GetLookAtKeyStatementAfterCall());
        }

        #endregion

        #region IDebugInformationObjectSerializable Members

        /// <summary>
        /// Writes a DIElement wrapper only when IsValid holds; otherwise it returns false and
        /// writes nothing. The result shows whether the element was written, not what GetXML
        /// returned.
        /// </summary>
        bool IDebugInformationObjectSerializable.GetXml(XmlWriter writer)
        {
            bool success = false;
            if (!((IDebugInformationObjectSerializable)this).IsEmpty())
            {
                writer.WriteStartElement("DIElement");
                GetXML(writer);
                writer.WriteEndElement();
                success = true;
            }
            return success;
        }

        /// <summary>
        /// The reader is expected on the DIElement start tag, since SetXML moves from there to its
        /// first child.
        /// </summary>
        bool IDebugInformationObjectSerializable.SetXml(System.Xml.XmlReader reader)
        {
            if (!SetXML(reader))
                return false;

            return true;
        }

        /// <summary>
        /// Emptiness is the negation of IsValid, so an object with no keys counts as empty.
        /// </summary>
        bool IDebugInformationObjectSerializable.IsEmpty()
        {
            return !IsValid;
        }

        #endregion

        #region LookAtPoint

        /// <summary>
        /// A point filed under one or more keys; the multi-key list reads those keys through
        /// GetKeys and can remove one through DeleteKey.
        /// </summary>
        public class LookAtPoint : Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IMultiKeyProvider<LookAtKeyBase>
        {
            /// <summary>
            /// Keys in the order given; GetXml writes them in this order and SetXML appends parsed
            /// keys to it.
            /// </summary>
            private Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDList<LookAtKeyBase> m_Keys = Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.TypedVector<LookAtKeyBase>.Create();

            private DebugInformationSTLClassicV12_0StatusTarget m_Target;

            /// <summary>
            /// -1 marks no SAC: GetXml omits the attribute and AddOffset leaves it alone.
            /// </summary>
            private long m_SAC = -1L;

            /// <summary>
            /// Indexed by parameter number minus one; slots may be null where a parameter has no
            /// entry.
            /// </summary>
            private DebugInformationCallParameterClassicV12_0[] m_paramDI;

            /// <summary>
            /// Defaults to Undef, the first member, which GetXml does not write.
            /// </summary>
            private BreakPointLocation m_BreakPointLocation;

            /// <summary>
            /// 0 means none; GetXml writes RefId only when it is non-zero.
            /// </summary>
            private int m_RefId;

            /// <summary>
            /// Null until GetOrCreateRecalcInfo or the setter fills it; GetXml writes it only when
            /// it is present, and RecalcInfo itself writes nothing when empty.
            /// </summary>
            private RecalcInfo m_RecalcInfo;


            #region Constructors

            /// <summary>
            /// Empty point used by SetXML, which then fills its keys and attributes from XML.
            /// </summary>
            public LookAtPoint()
            {
            }

            public LookAtPoint(params LookAtKeyBase[] keys)
            {
                m_Keys.AddRange(keys);
            }

            /// <summary>
            /// Copies keys, SAC and StatusTarget, and deep-copies RecalcInfo and ParamDI;
            /// BreakPointLocation and RefId keep their defaults.
            /// </summary>
            public LookAtPoint(LookAtPoint lookAtPoint)
            {
                if (null == lookAtPoint)
                    throw new ArgumentNullException("lookAtPoint");

                // Key objects are shared with the source; their shown members have only getters.
                Keys.AddRange(lookAtPoint.Keys);

                SAC = lookAtPoint.SAC;
                StatusTarget = lookAtPoint.StatusTarget;

                if (lookAtPoint.RecalcInfo == null)
                    this.RecalcInfo = null;
                else
                    this.RecalcInfo = new RecalcInfo(lookAtPoint.RecalcInfo);

                if (lookAtPoint.ParamDI != null)
                {
                    ParamDI = new DebugInformationCallParameterClassicV12_0[lookAtPoint.ParamDI.Length];

                    for (int i = 0; i < lookAtPoint.ParamDI.Length; i++)
                    {
                        // Null source entries stay null, so the array index still matches the
                        // parameter position.
                        if (null != lookAtPoint.ParamDI[i])
                            ParamDI[i] = new DebugInformationCallParameterClassicV12_0(lookAtPoint.ParamDI[i]);
                    }
                }
            }

            #endregion

            #region RecalcInfo
            /// <summary>
            /// Creates RecalcInfo on first use, so SetXML can fill it from a RecalcInfo child.
            /// </summary>
            public RecalcInfo GetOrCreateRecalcInfo()
            {
                if (m_RecalcInfo == null)
                {
                    m_RecalcInfo = new RecalcInfo();
                }

                return m_RecalcInfo;
            }
            #endregion

            /// <summary>
            /// Shifts SAC and each parameter's CopyInSAC and CopyOutSAC by offset; values below
            /// zero are left as they are. Example: SAC 10 with offset 4 becomes 14, while SAC -1
            /// stays -1.
            /// </summary>
            internal void AddOffset(int offset)
            {
                if (SAC >= 0L)
                    SAC += offset;

                if (m_paramDI != null)
                {
                    foreach (DebugInformationCallParameterClassicV12_0 pPara in m_paramDI)
                    {
                        if (null != pPara && null != pPara.CopyAddress && pPara.CopyAddress.Length > 0)
                        {
                            for (int i = 0; i < pPara.CopyAddress.Length; i++)
                            {
                                if (pPara.CopyAddress[i].CopyInSAC >= 0)
                                    pPara.CopyAddress[i].CopyInSAC += offset;
                                if (pPara.CopyAddress[i].CopyOutSAC >= 0)
                                    pPara.CopyAddress[i].CopyOutSAC += offset;
                            }
                        }
                    }
                }
            }

            #region Methods

            /// <summary>
            /// Parameter numbers are one-based: 1 returns slot 0, and 0 or a number above the array
            /// length returns null. ParamDI must already be set before this is called.
            /// </summary>
            public DebugInformationCallParameterClassicV12_0 GetParamDI(UInt32 paramNum)
            {

                if (paramNum > 0 && paramNum <= m_paramDI.Length)
                    return m_paramDI[paramNum - 1];

                return null;

            }

            /// <summary>
            /// Writes one LookAt element with a Key attribute listing all keys by name, separated
            /// by ', ', for example 'Jump 2, BreakPoint'. It adds optional SAC, LookAt,
            /// BreakPointLocation and RefId attributes, then RecalcInfo and any non-null Param
            /// children.
            /// </summary>
            public void GetXml(XmlWriter contentWriter)
            {
                if (contentWriter == null)
                    throw new ArgumentNullException("contentWriter");

                contentWriter.WriteStartElement("LookAt");

                string key = "";

                for (int i = 0; i < m_Keys.Count; i++)
                {
                    // Names rather than integers are written; GetLookAtKey(string) reads both
                    // forms back.
                    key += m_Keys[i].GetString(false);
                    if (i != m_Keys.Count - 1)
                    {
                        key += ", ";
                    }
                }
                // The attribute is always written, because SetXML throws when it is missing or
                // empty.
                contentWriter.WriteAttributeString("Key", key);

                if (SAC >= 0L)
                    contentWriter.WriteAttributeString("SAC", SAC.ToString());

                if (this.StatusTarget != DebugInformationSTLClassicV12_0StatusTarget.None)
                    contentWriter.WriteAttributeString("LookAt", this.StatusTarget.ToString());

                if (this.BreakPointLocation != DebugInformationSTLClassicV12_0.BreakPointLocation.Undef)
                    contentWriter.WriteAttributeString("BreakPointLocation", this.BreakPointLocation.ToString());

                if (RefId != 0)
                    contentWriter.WriteAttributeString("RefId", RefId.ToString());

                if (this.RecalcInfo != null)
                    this.RecalcInfo.GetXml(contentWriter);

                // Null slots are skipped; SetXML rebuilds positions from each Param's own number.
                if (null != m_paramDI)
                {
                    for (int i = 0; i < m_paramDI.Length; i++)
                    {
                        DebugInformationCallParameterClassicV12_0 paraDI = m_paramDI[i];
                        if (null != paraDI)
                            paraDI.GetXML(contentWriter);
                    }
                }

                contentWriter.WriteEndElement();
            }

            /// <summary>
            /// Reads the attributes of a LookAt element, then its Param and RecalcInfo children,
            /// and leaves the reader after the element. Returns false when a RecalcInfo child could
            /// not be read; a missing Key attribute or an unknown child throws
            /// DebugInformationException.
            /// </summary>
            public bool SetXML(XmlReader contentReader)
            {
                if (contentReader == null)
                    throw new ArgumentNullException("contentReader");

                bool bSuccess = true;

                string lookAtXml = contentReader.GetAttribute("Key");
                if (String.IsNullOrEmpty(lookAtXml))
                    throw new DebugInformationException("There is no key attribute!");

                // Each comma part is trimmed inside GetLookAtKey, so the ', ' separator that
                // GetXml writes parses back; keys are appended to any already present.
                string[] keyAreas = lookAtXml.Split(new char[] { ',' });
                foreach (string keyArea in keyAreas)
                {
                    m_Keys.Add(DebugInformationSTLClassicV12_0.GetLookAtKey(keyArea));
                }

                lookAtXml = contentReader.GetAttribute("SAC");
                if (!String.IsNullOrEmpty(lookAtXml))
                    SAC = Int64.Parse(lookAtXml);

                lookAtXml = contentReader.GetAttribute("LookAt");
                // The text is parsed against StatusTarget and then cast to this point's own
                // status-target enum.
                if (!String.IsNullOrEmpty(lookAtXml))
                    StatusTarget = (DebugInformationSTLClassicV12_0StatusTarget)Enum.Parse(typeof(StatusTarget), lookAtXml, true);

                lookAtXml = contentReader.GetAttribute("BreakPointLocation");
                if (!String.IsNullOrEmpty(lookAtXml))
                    this.BreakPointLocation = (BreakPointLocation)Enum.Parse(typeof(BreakPointLocation), lookAtXml, true);

                lookAtXml = contentReader.GetAttribute("RefId");
                if (!String.IsNullOrEmpty(lookAtXml))
                    RefId = Int32.Parse(lookAtXml);

                // Only a non-empty element has children and an end tag to consume.
                if (!contentReader.IsEmptyElement)
                {
                    contentReader.Read();
                    contentReader.MoveToContent();

                    // Collects parameters by ParamNo; a later Param with the same number replaces
                    // an earlier one.
                    IDictionary<UInt32, DebugInformationCallParameterClassicV12_0> dictPara =
                        new Dictionary<UInt32, DebugInformationCallParameterClassicV12_0>(10);

                    // Holds the largest ParamNo seen so far; it becomes the array length below.
                    UInt32? minParamNumUsed = null;

                    while (contentReader.NodeType == XmlNodeType.Element)
                    {
                        if (contentReader.Name == "Param")
                        {
                            DebugInformationCallParameterClassicV12_0 para = new DebugInformationCallParameterClassicV12_0();
                            para.SetXML(contentReader);
                            dictPara[para.ParamNo] = para;
                            if (!minParamNumUsed.HasValue)
                                minParamNumUsed = para.ParamNo;
                            else
                            {
                                // Keeps the maximum. Example: Params numbered 1 and 3 give 3, and
                                // the array below becomes [p1, null, p3].
                                if (para.ParamNo > minParamNumUsed.Value)
                                    minParamNumUsed = para.ParamNo;
                            }
                        }
                        else if (contentReader.Name == "RecalcInfo")
                        {
                            // On failure the loop goes on from the reader's current node, and the
                            // false result is kept for the caller.
                            if (!GetOrCreateRecalcInfo().SetXml(contentReader))
                            {
                                bSuccess = false;
                                continue;
                            }
                        }
                        else
                        {
                            // Any child other than Param or RecalcInfo stops reading with an
                            // exception.
                            throw new DebugInformationException("Tag 'Param' expected");
                        }
                    }

                    // Both conditions become true together once a Param has been read, so the
                    // array is built only when there is at least one parameter.
                    if (dictPara.Count > 0 || minParamNumUsed.HasValue)
                    {
                        this.m_paramDI = new DebugInformationCallParameterClassicV12_0[minParamNumUsed.Value];

                        foreach (KeyValuePair<UInt32, DebugInformationCallParameterClassicV12_0> keyVal in dictPara)
                        {
                            // Each parameter lands at its number minus one; numbers that never
                            // appeared leave null slots.
                            m_paramDI[keyVal.Key - 1] = keyVal.Value;
                        }
                    }

                    // Consumes the LookAt end tag so the caller's loop sees the next sibling.
                    contentReader.Read();
                    contentReader.MoveToContent();
                }
                else
                {
                    // An empty LookAt has no end tag; one Read moves past it.
                    contentReader.Read();
                    contentReader.MoveToContent();
                }
                return bSuccess;
            }

            /// <summary>
            /// Compares SAC, StatusTarget, BreakPointLocation and the ParamDI arrays slot by slot;
            /// keys, RefId and RecalcInfo are not compared.
            /// </summary>
            public bool IsContentEqual(LookAtPoint lookAtPoint)
            {
                if (null == lookAtPoint)
                    throw new ArgumentNullException("lookAtPoint");

                if (lookAtPoint.SAC != this.SAC
                  || lookAtPoint.StatusTarget != this.StatusTarget
                  || lookAtPoint.BreakPointLocation != this.BreakPointLocation
                    )
                    return false;

                if (null != lookAtPoint.ParamDI && null == this.ParamDI)
                    return false;

                if (null == lookAtPoint.ParamDI && null != this.ParamDI)
                    return false;

                if (null != lookAtPoint.ParamDI && null != this.ParamDI)
                {
                    if (lookAtPoint.ParamDI.Length != this.ParamDI.Length)
                        return false;

                    for (int i = 0; i < this.ParamDI.Length; i++)
                    {
                        // A null slot matches only a null slot; when either side is null the
                        // reference comparison decides. Example: [p, null] against [p, q] is
                        // unequal.
                        if (null == lookAtPoint.ParamDI[i] || null == this.ParamDI[i])
                        {
                            if (lookAtPoint.ParamDI[i] != this.ParamDI[i])
                                return false;
                        }
                        else if (lookAtPoint.ParamDI[i].IsContentEqual(this.ParamDI[i]) == false)
                            return false;
                    }
                }

                return true;
            }

            #endregion

            #region Properties

            public RecalcInfo RecalcInfo
            {
                get { return m_RecalcInfo; }
                set { m_RecalcInfo = value; }
            }

            /// <summary>
            /// No setter: callers change the key list in place.
            /// </summary>
            public DOL.TypedLists.IFLDList<LookAtKeyBase> Keys
            {
                get { return m_Keys; }
            }

            public Int32 RefId
            {
                get { return m_RefId; }
                set { m_RefId = value; }
            }

            public Int64 SAC
            {
                get { return m_SAC; }
                set { m_SAC = value; }
            }

            public BreakPointLocation BreakPointLocation
            {
                get { return this.m_BreakPointLocation; }
                set { this.m_BreakPointLocation = value; }
            }

            /// <summary>
            /// Internal, so code outside the assembly reads parameters through GetParamDI.
            /// </summary>
            internal DebugInformationCallParameterClassicV12_0[] ParamDI
            {
                get { return this.m_paramDI; }
                set { this.m_paramDI = value; }
            }

            public DebugInformationSTLClassicV12_0StatusTarget StatusTarget
            {
                get { return this.m_Target; }
                set { this.m_Target = value; }
            }
            #endregion

            #region  IMultiKey

            /// <summary>
            /// Returns all keys of this LookAtPoint.
            /// </summary>
            /// <returns>Keys of this LookAtPoint</returns>
            public LookAtKeyBase[] GetKeys()
            {
                return m_Keys.ToArray();
            }

            /// <summary>
            /// Removes the key only when present, so deleting a missing key does nothing.
            /// </summary>
            public void DeleteKey(LookAtKeyBase key)
            {
                if (m_Keys.Contains(key))
                {
                    m_Keys.Remove(key);
                }
            }
            #endregion

        }

        #endregion

        #region LookAtKey

        /// <summary>
        /// Reason or some more information for the values in StatusTarget/DebugInformationSTLClassicV12_0StatusTarget.
        /// 
        /// This can be e.g.
        /// - the status after a call
        /// - the status for recalculation hints
        /// - the stepping if a breakpoint is reached
        /// - the status for a breakpoint
        /// </summary>
        public class LookAtKeyBase : IComparable
        {
            #region Variables

            /// <summary>
            /// The only state Equals and GetHashCode use here; it is never Undef, because the
            /// constructor rejects that value.
            /// </summary>
            private LookAtKeyEnum m_Key;

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs a LookAtKeyBase object.
            /// 
            /// Do NOT use this constructor. Use <see cref="DebugInformationSTLClassicV12_0.GetLookAtKey"/> instead.
            /// </summary>
            /// <param name="key">The key for the DIElement.</param>
            internal LookAtKeyBase(LookAtKeyEnum key)
            {
                if (LookAtKeyEnum.Undef == key)
                    throw new ArgumentException("Argument can not be Undef", "key");

                this.m_Key = key;
            }
            #endregion

            #region Methods

            /// <summary>
            /// With keyAsInteger the enum's number is written (Jump gives '3'), otherwise its name;
            /// GetLookAtKey(string) accepts either form.
            /// </summary>
            public virtual string GetString(bool keyAsInteger)
            {
                if (keyAsInteger)
                    return ((Int32)Key).ToString();
                else
                    return Key.ToString();
            }

            #region IComparable
            /// <summary>
            /// Equality depends on Key alone; any LookAtKeyBase argument, numbered or not, is
            /// compared by its Key only.
            /// </summary>
            public override bool Equals(object obj)
            {
                LookAtKeyBase equalObj = obj as LookAtKeyBase;

                if (equalObj == null)
                    return false;

                return this.m_Key.Equals(equalObj.m_Key);
            }

            /// <summary>
            /// Hashes only Key, consistent with Equals above.
            /// </summary>
            public override int GetHashCode()
            {
                return this.m_Key.GetHashCode();
            }

            #endregion

            #region ToString

            /// <summary>
            /// Diagnostic text with the Key name and the runtime type.
            /// </summary>
            public override string ToString()
            {

                string sRet = "";
                sRet += "ChildKey: Key = " + Key.ToString();

                sRet += ", {" + GetType().ToString() + "}";
                return sRet;
            }
            #endregion

            /// <summary>
            /// Orders by Key's numeric value. A null argument counts as greater (the result is -1),
            /// and an object of another class is ordered by type hash code, higher hash first. A
            /// numbered key compared from here is ordered by Key only.
            /// </summary>
            public virtual int CompareTo(object obj)
            {
                int iRet = 0;

                if (obj == null)
                    iRet = -1;
                else if (obj is LookAtKeyBase)
                {
                    LookAtKeyBase keyObj = (LookAtKeyBase)obj;

                    if (Key < keyObj.Key)
                        iRet = -1;
                    else if (Key > keyObj.Key)
                        iRet = 1;
                }
                else
                {
                    if (GetType().GetHashCode() > obj.GetType().GetHashCode())
                        iRet = -1;
                    else if (GetType().GetHashCode() < obj.GetType().GetHashCode())
                        iRet = 1;
                }

                return iRet;
            }
            #endregion

            #region Properties

            public LookAtKeyEnum Key
            {
                get { return this.m_Key; }
            }
            #endregion

        }

        /// <summary>
        /// Specialized key holding a integer number. E.g. jump index for Siwitch Select
        /// </summary>
        internal class LookAtKeyNumber : LookAtKeyBase
        {
            #region Variables

            /// <summary>
            /// Index that tells keys of the same kind apart, such as the jump index of a switch
            /// jump; Equals, GetHashCode and CompareTo all use it.
            /// </summary>
            private int m_Number;

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs a LookAtKeyNumber object.
            /// </summary>
            /// <param name="key">The reson for setting.</param>
            internal LookAtKeyNumber(LookAtKeyEnum key, int number)
                : base(key)
            {
                m_Number = number;
            }

            #endregion

            #region Properties

            public int Number
            {
                get { return this.m_Number; }
            }

            #endregion

            #region Methods

            #region IComparable Member

            /// <summary>
            /// Appends the number after one space: Jump with 2 gives 'Jump 2', or '3 2' in integer
            /// form. GetLookAtKey(string) splits this form back into a numbered key.
            /// </summary>
            public override string GetString(bool keyAsInteger)
            {
                string sRet = "";
                if (keyAsInteger)
                    sRet += ((Int32)Key).ToString();
                else
                    sRet += Key.ToString();

                return sRet + " " + Number.ToString();
            }


            /// <summary>
            /// Only another LookAtKeyNumber can be equal, and both Key and Number must match.
            /// </summary>
            public override bool Equals(object obj)
            {
                LookAtKeyNumber equalKeyT = obj as LookAtKeyNumber;

                if (equalKeyT == null)
                    return false;

                return this.Key.Equals(equalKeyT.Key) && this.m_Number.Equals(equalKeyT.m_Number);
            }

            /// <summary>
            /// ORs the two hashes, so equal keys hash alike but different numbers can collide: Jump
            /// (3) with 4 and Jump with 5 both give 7. Equals still tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Key.GetHashCode() | this.m_Number.GetHashCode();
            }

            #endregion

            #region ToString

            public override string ToString()
            {

                string sRet = "";
                sRet += "ChildKey: Key = " + Key.ToString() + ", Number = " + m_Number.ToString();

                sRet += ", {" + GetType().ToString() + "}";
                return sRet;
            }
            #endregion

            /// <summary>
            /// Against the same class it orders by Key, then by Number. Other classes, including a
            /// plain LookAtKeyBase, are ordered by type hash code, higher hash first; a null
            /// argument throws.
            /// </summary>
            public override int CompareTo(object obj)
            {
                int iRet = 0;

                if (obj == null)
                    throw new ArgumentNullException("obj");

                if (obj is LookAtKeyNumber)
                {
                    LookAtKeyNumber keyObj = (LookAtKeyNumber)obj;

                    if (Key == keyObj.Key)
                    {
                        if (Number < keyObj.Number)
                            iRet = -1;
                        else if (Number > keyObj.Number)
                            iRet = 1;
                    }
                    else if (Key < keyObj.Key)
                        iRet = -1;
                    else if (Key > keyObj.Key)
                        iRet = 1;
                }
                else
                {
                    if (GetType().GetHashCode() > obj.GetType().GetHashCode())
                        iRet = -1;
                    else if (GetType().GetHashCode() < obj.GetType().GetHashCode())
                        iRet = 1;
                }

                return iRet;
            }

            #endregion
        }


        /// <summary>
        /// Reason resp. target for setting the status DebugInformationSTLClassicV12_0 by JR / JND commands
        /// </summary>
        public enum LookAtKeyEnum : int
        {
            /// <summary>
            /// Undef marks no key; both key constructors reject it, so GetLookAtKey(string) throws
            /// for '0' or 'Undef'.
            /// </summary>
            Undef, // 0
            BreakPoint, // 1
            CallPathTrigger, // 2
            Jump, // 3
            LastStatement, // 4
            SingleStepIntoBreakPoint, // 5
            SingleStepOverBreakPoint, // 6
            StatementAfterCall, // 7
            /// <summary>
            /// Key of the point that holds plain status and the call parameters built by the
            /// statement constructor.
            /// </summary>
            Status, // 8
            /// <summary>
            /// Key used by the Recalculate helpers; the statement constructor never creates it.
            /// </summary>
            Recalculate // 9
        }

        // used in RecalcInfo to rebuild the address area
        [Flags()]
        public enum StlRecalcFlag : int
        {
            /// <summary>
            /// The unset value that RecalcInfo.IsEmpty and GetXml test for.
            /// </summary>
            Undef = 0,
            HasUserLabel = 1,
        }

        /// <summary>
        /// Extra data for one point, written as a RecalcInfo child of LookAt. Every field has an
        /// unset value (-1, Undef or an empty list), and IsEmpty is true only when all are unset,
        /// in which case GetXml writes nothing.
        /// </summary>
        public class RecalcInfo
        {
            private List<LookAtKeyBase> m_UseLookAtKeys = new List<LookAtKeyBase>(0);

            /// <summary>
            /// -1 marks unset; a negative value is not written and does not make IsEmpty false.
            /// </summary>
            private long m_CompilerGenerationNumber = -1L;

            private AwlOperator m_Operator;

            private StlRecalcFlag m_RecalcFlag;

            private StatementConditionV12_0 m_StatementCondition;

            /// <summary>
            /// Maps branch conditions to statement conditions for SetStatementCondition; being
            /// static, it is shared by all instances.
            /// </summary>
            private static Dictionary<Condition, StatementConditionV12_0>
              m_StatementConditionConverter;

            public RecalcInfo()
            {
            }

            /// <summary>
            /// Copies the generation number, operator, flag, statement condition and
            /// UseLookAtKeys.
            /// </summary>
            public RecalcInfo(RecalcInfo recalcInfo)
            {
                if (null == recalcInfo)
                    throw new ArgumentNullException("recalcInfo");

                this.m_CompilerGenerationNumber = recalcInfo.m_CompilerGenerationNumber;

                this.m_Operator = recalcInfo.m_Operator;

                this.m_RecalcFlag = recalcInfo.RecalcFlag;

                this.m_StatementCondition = recalcInfo.m_StatementCondition;

                // Copies into this object's own list, so later additions to one list do not show
                // in the other; the key objects themselves are shared.
                this.m_UseLookAtKeys.AddRange(recalcInfo.m_UseLookAtKeys);
            }

            public long CompilerGenerationNumber
            {
                get { return this.m_CompilerGenerationNumber; }
                set { this.m_CompilerGenerationNumber = value; }
            }

            public AwlOperator Operator
            {
                get { return m_Operator; }
                set { this.m_Operator = value; }
            }

            public StlRecalcFlag RecalcFlag
            {
                get { return this.m_RecalcFlag; }
                set { this.m_RecalcFlag = value; }
            }

            public StatementConditionV12_0 StatementCondition
            {
                get { return this.m_StatementCondition; }
                set { this.m_StatementCondition = value; }
            }

            public List<LookAtKeyBase> UseLookAtKeys
            {
                get { return m_UseLookAtKeys; }
            }

            /// <summary>
            /// True only when every field is at its unset value; one set field or one key makes it
            /// false.
            /// </summary>
            public bool IsEmpty()
            {
                if (this.m_CompilerGenerationNumber >= 0L
                  || this.m_Operator != AwlOperator.Undef
                  || this.m_RecalcFlag != StlRecalcFlag.Undef
                  || this.m_StatementCondition != StatementConditionV12_0.Undef)
                    return false;

                if (null != this.m_UseLookAtKeys && this.m_UseLookAtKeys.Count > 0)
                    return false;

                return true;
            }

            /// <summary>
            /// Reads a RecalcInfo element whose start tag is the current node, and returns false
            /// without moving the reader otherwise. Attributes set only the fields they name. Each
            /// UseLookAtKeys child then adds its comma-separated keys, and the reader ends after
            /// the RecalcInfo end tag.
            /// </summary>
            public bool SetXml(XmlReader xmlContent)
            {
                if (null == xmlContent)
                    throw new ArgumentNullException("xmlContent");

                if (xmlContent.NodeType != XmlNodeType.Element)
                    return false;

                if (xmlContent.Name != "RecalcInfo")
                    return false;

                // Operator is stored under 'Operation' and RecalcFlag under 'Flags'; GetXml writes
                // the same attribute names.
                string operandAddressString = xmlContent.GetAttribute("CompilerGenerationNumber");
                if (!String.IsNullOrEmpty(operandAddressString))
                    this.CompilerGenerationNumber = Int64.Parse(operandAddressString);

                operandAddressString = xmlContent.GetAttribute("Operation");
                if (!String.IsNullOrEmpty(operandAddressString))
                    this.Operator = (AwlOperator)Enum.Parse(typeof(AwlOperator), operandAddressString, true);

                operandAddressString = xmlContent.GetAttribute("Flags");
                if (!String.IsNullOrEmpty(operandAddressString))
                    this.RecalcFlag = (StlRecalcFlag)Enum.Parse(typeof(StlRecalcFlag), operandAddressString, true);

                operandAddressString = xmlContent.GetAttribute("StatementCondition");
                if (!String.IsNullOrEmpty(operandAddressString))
                    this.StatementCondition = (StatementConditionV12_0)Enum.Parse(typeof(StatementConditionV12_0), operandAddressString, true);

                // An empty element has no children or end tag, so one Read moves past it.
                if (xmlContent.IsEmptyElement)
                {
                    xmlContent.Read();
                    xmlContent.MoveToContent();
                }
                else
                {
                    xmlContent.Read();
                    xmlContent.MoveToContent();

                    // Several UseLookAtKeys elements add to one list. The loop stops at the first
                    // node that is not such an element, and ReadEndElement below then expects the
                    // RecalcInfo end tag.
                    while (xmlContent.NodeType == XmlNodeType.Element
                      && xmlContent.Name == "UseLookAtKeys")
                    {
                        if (xmlContent.Name == "UseLookAtKeys")
                        {
                            xmlContent.Read();
                            xmlContent.MoveToContent();

                            // An empty UseLookAtKeys element has no text node and fails here, with
                            // the reader left inside it.
                            if (xmlContent.NodeType != XmlNodeType.Text)
                                return false;

                            operandAddressString = xmlContent.Value;
                            if (String.IsNullOrEmpty(operandAddressString))
                            {
                                this.UseLookAtKeys.Clear();
                            }
                            else
                            {
                                // Splits on commas, as in 'Jump 2, BreakPoint'; GetLookAtKey trims
                                // each part and throws for an unknown name.
                                string[] keys = operandAddressString.Split(new char[] { ',' });
                                if (null == keys || keys.Length == 0)
                                {
                                    this.UseLookAtKeys.Clear();
                                }
                                else
                                {
                                    foreach (string key in keys)
                                    {
                                        this.UseLookAtKeys.Add(DebugInformationSTLClassicV12_0.GetLookAtKey(key));
                                    }
                                }
                            }

                            // Steps from the text to the UseLookAtKeys end tag, which
                            // ReadEndElement then consumes.
                            xmlContent.Read();
                            xmlContent.MoveToContent();

                            // End element UseLookAtKeys
                            xmlContent.ReadEndElement();
                            xmlContent.MoveToContent();
                        }
                        else
                            return false;
                    }
                    // End element RecalcInfo
                    xmlContent.ReadEndElement();
                    xmlContent.MoveToContent();
                }
                return true;
            }

            /// <summary>
            /// Writes nothing and returns true for an empty object, so LookAtPoint.GetXml can call
            /// it whenever RecalcInfo is non-null. The attribute names and the ', '-joined key list
            /// match what SetXml reads.
            /// </summary>
            public bool GetXml(XmlWriter xmlContent)
            {
                if (null == xmlContent)
                    throw new ArgumentNullException("xmlContent");

                if (this.IsEmpty())
                    return true;

                xmlContent.WriteStartElement("RecalcInfo");

                if (this.CompilerGenerationNumber >= 0L)
                    xmlContent.WriteAttributeString("CompilerGenerationNumber", CompilerGenerationNumber.ToString());

                if (this.Operator != AwlOperator.Undef)
                    xmlContent.WriteAttributeString("Operation", this.Operator.ToString());

                if (this.RecalcFlag != StlRecalcFlag.Undef)
                    xmlContent.WriteAttributeString("Flags", this.RecalcFlag.ToString());

                if (this.StatementCondition != StatementConditionV12_0.Undef)
                    xmlContent.WriteAttributeString("StatementCondition", this.StatementCondition.ToString());

                if (null != this.UseLookAtKeys && this.UseLookAtKeys.Count > 0)
                {
                    StringBuilder keyListBuild = new StringBuilder();
                    foreach (LookAtKeyBase key in this.UseLookAtKeys)
                    {
                        if (keyListBuild.Length > 0)
                            keyListBuild.Append(", ");

                        keyListBuild.Append(key.GetString(false));
                    }

                    if (keyListBuild.Length > 0)
                        xmlContent.WriteElementString("UseLookAtKeys", keyListBuild.ToString());
                }
                xmlContent.WriteEndElement();

                return true;
            }

            /// <summary>
            /// A null argument counts as an empty RecalcInfo, so it matches an object with every
            /// field unset. Keys must agree in count, and each key here must be found in the other
            /// list by key equality; order does not matter.
            /// </summary>
            public bool IsContentEqual(RecalcInfo recalcInfo)
            {
                if (null == recalcInfo)
                    recalcInfo = new RecalcInfo();

                if (this.CompilerGenerationNumber != recalcInfo.CompilerGenerationNumber
                  || this.RecalcFlag != recalcInfo.RecalcFlag
                  || this.Operator != recalcInfo.Operator
                  || this.StatementCondition != recalcInfo.StatementCondition
                    )
                    return false;

                if ((this.m_UseLookAtKeys != null) ^ (recalcInfo.m_UseLookAtKeys != null))
                    return false;

                if (null != this.m_UseLookAtKeys && recalcInfo.m_UseLookAtKeys != null)
                {
                    if (m_UseLookAtKeys.Count != recalcInfo.m_UseLookAtKeys.Count)
                        return false;

                    foreach (LookAtKeyBase key in m_UseLookAtKeys)
                    {
                        if (recalcInfo.UseLookAtKeys.Contains(key) == false)
                            return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Sets the statement condition in relation to the condition of the branch instruction
            /// </summary>
            /// <param name="statementCondition"></param>
            public void SetStatementCondition(Condition statementCondition)
            {
                // The dictionary indexer throws KeyNotFoundException for a condition with no
                // entry, and the current value is then left unchanged.
                this.m_StatementCondition = m_StatementConditionConverter[statementCondition];
            }
        }

        /// <summary>
        /// Where a break point sits relative to the statement; LookAtPoint writes and reads it by
        /// name and omits it when Undef.
        /// </summary>
        public enum BreakPointLocation
        {
            /// <summary>
            /// not specified
            /// </summary>
            Undef,

            /// <summary>
            /// Alias with the same value as Undef, so both names mean not set.
            /// </summary>
            UnknownOrNotSet = Undef,

            BeforeExecution,

            AfterExecution
        }
        #endregion

    }
}
