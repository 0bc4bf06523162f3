/*
 * Finds lines of a stored variable table that have a checked user value, share a trigger name and
 * address overlapping data, and marks them in repair mode. PerformCheck first groups candidate
 * lines by trigger name through AddCollisionCandiate, keeping only lines with a valid operand and
 * a user value constant that passes the syntax and range checks. It then opens a debug device for
 * the table's controller target and, for each trigger with more than one candidate, compares the
 * candidates' data addresses. The nested MessageLogger collects the findings, which are returned
 * through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Displaying;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer.CheckedCollisions
{
    internal class DetectCheckedCollisions : IVatRepairer
    {
        private IVarTableStorage ObjectToRepair { get; }
        private MessageLogger Logger { get; }
        private IDebugService DebugService { get; }
        
        public DetectCheckedCollisions(
            IVarTableStorage objectToRepair, 
            IDebugService debugService)
        {
            this.ObjectToRepair = objectToRepair;
            this.Logger = new MessageLogger(ObjectToRepair.Name);
            this.DebugService = debugService;
        }
        
        #region IRepairer

        /// <summary>
        /// Returns false if any trigger has colliding lines or no debug service is set; the check
        /// changes nothing in the storage.
        /// </summary>
        public bool Check(out string message)
        {
            return this.PerformCheck(andRepair: false, out message);
        }

        public bool Repair()
        {
            return Repair(out var _);
        }

        /// <summary>
        /// In repair mode the result is true unless no debug service is set, because isCheckOk is
        /// cleared only when not repairing; the message still names each trigger that has
        /// collisions.
        /// </summary>
        public bool Repair(out string message)
        {
            return PerformCheck(andRepair: true, out message);
        }

        #endregion

        /// <summary>
        /// A missing debug service ends the check with false before any storage is read.
        /// </summary>
        private bool PerformCheck(bool andRepair, out string message)
        {
            if (DebugService == null)
            {
                Logger.LogMessage("No DebugService available.");

                message = Logger.GetMessageAndClear();
                return false;
            }
            
            var isCheckOk = true;
            // The ident access stays open through both the grouping and the collision detection,
            // because Detect resolves operands through it.
            using (var identAccess = ObjectToRepair.CreateIdentAccess(false))
            {
                var lineStorageCollection = ObjectToRepair.GetVarLineCollectionStorage().GetAllLineStorages();

                var checkForCollisions = new Dictionary<string, IList<IVarLineStorage>>();
                foreach (var lineStorage in lineStorageCollection)
                {
                    AddCollisionCandiate(lineStorage, checkForCollisions, identAccess); 
                }

                // The device stays open until the collisions are marked, while each data address
                // created from it in Detect is disposed after its own comparison.
                using (var debugDevice = DebugService.GetDevice(ObjectToRepair.ControllerTarget))
                {
                    var collisionDetected = DetectCollisions(checkForCollisions, identAccess, debugDevice);
                    foreach (var collisionList in collisionDetected)
                    {
                        // Only triggers with two or more candidates appear in collisionDetected,
                        // and a trigger's list can still be empty when no addresses overlap.
                        if (collisionList.Value.Count > 0)
                        {
                            Logger.LogMessage($"Checked collisions detected for trigger {collisionList.Key}.{Environment.NewLine}");
                            if (!andRepair)
                            {
                                isCheckOk = false;
                            }
                        }
                    }
                    // Setting HasCheckedCollision makes AddCollisionCandiate skip these lines on
                    // later runs.
                    if (andRepair)
                    {
                        foreach (var collisionList in collisionDetected)
                        {
                            foreach (var collisionVariable in collisionList.Value)
                            {
                                collisionVariable.UserValueStorage.HasCheckedCollision = true;
                            }
                        }
                        ObjectToRepair.Flush();
                    }
                }
            }

            message = Logger.GetMessageAndClear();
            if (andRepair)
            {
                ObjectToRepair.Flush();
            }
            
            return isCheckOk;
        }

        /// <summary>
        /// Each early return drops the line from collision checking. This happens for a missing or
        /// zero ID, no checked intention, a line already marked, or no trigger name. It also
        /// happens for an operand that is invalid, has a syntax or data type error or cannot get a
        /// debug address, and for a user value that is not a valid constant or does not fit the
        /// operand's range.
        /// </summary>
        private void AddCollisionCandiate(IVarLineStorage lineStorage, IDictionary<string, IList<IVarLineStorage>> checkForCollisions, IIdentAccess identAccess)
        {
            if (lineStorage == null)
            {
                return;
            }

            if (lineStorage.RefId == 0)
            {
                return;
            }

            if (lineStorage.UserValueStorage == null)
            {
                return;
            }
            if (lineStorage.UserValueStorage.RefId == 0)
            {
                return;
            }
            
            if (lineStorage.UserValueStorage.CheckedIntention == false)
            {
                return;
            }
            
            if (lineStorage.UserValueStorage.HasCheckedCollision == true)
            {
                return;                
            }
            
            var triggerName = lineStorage.UserValueStorage.TriggerName;
            if (string.IsNullOrEmpty(triggerName))
            {
                return;
            }
            
            if (!(identAccess.Get(lineStorage.RefId) is ISimaticStorage valueStorageOperand))
            {
                return;
            }
            if (!valueStorageOperand.IsValid())
            {
                return;
            }
            
            // The address text is validated when present and the tag text otherwise; for example,
            // a line with an empty address string is checked by its tag string.
            var stringToValidate = (!string.IsNullOrEmpty(lineStorage.DisplayAddressString))
                ? lineStorage.DisplayAddressString
                : lineStorage.DisplayTagString;
            if (VatValidator.IsSyntaxErrorOperand(stringToValidate, valueStorageOperand))
            {
                return;
            }

            if (VatValidator.IsDataTypeErrorOperand(valueStorageOperand))
            {
                return;
            }

            if (!VatValidator.CanCreateDebugDataAddressFor(valueStorageOperand))
            {
                return;
            }
            
            if (!(identAccess.Get(lineStorage.UserValueStorage.RefId) is IConstant userValueConstant))
            {
                return;
            }

            if (VatValidator.IsSyntaxErrorConstant(lineStorage.UserValueStorage.InputString,
                userValueConstant))
            {
                return;
            }

            var target = ObjectToRepair.ControllerTarget;
            if (!VatValidator.ConstantFitsOperandRange(target, DebugService, valueStorageOperand, userValueConstant, lineStorage.Format))
            {
                return;
            }
            
            // Lines are grouped by exact trigger name; a null entry for a name is replaced by a
            // new list, and the same line is never added twice to one group.
            if (checkForCollisions.ContainsKey(triggerName) && checkForCollisions[triggerName] != null)
            {
                if (!checkForCollisions[triggerName].Contains(lineStorage))
                {
                    checkForCollisions[triggerName].Add(lineStorage);
                }
            }
            else
            {
                var lines = new List<IVarLineStorage>() { lineStorage };
                checkForCollisions[triggerName] = lines;
            }
        }
        
        /// <summary>
        /// Only groups with two or more lines are examined, since a single line cannot collide, and
        /// each examined group gets an entry even when that entry is empty.
        /// </summary>
        private IDictionary<string, IList<IVarLineStorage>> DetectCollisions(IDictionary<string, IList<IVarLineStorage>> checkForCollisions, IIdentAccess identAccess, IDebugDevice debugDevice)
        {
            var collisionDetected = new Dictionary<string, IList<IVarLineStorage>>();

            foreach (var lineStorages in checkForCollisions)
            {
                if (lineStorages.Value.Count > 1)
                {
                    var collidingLineStorage = new List<IVarLineStorage>(); 
                    DetectCollisions(startIndex:0, lineStorages.Value,identAccess, collidingLineStorage, debugDevice);
                    collisionDetected.Add(lineStorages.Key, collidingLineStorage);
                }
            }
            return collisionDetected;
        }

        /// <summary>
        /// Takes each line in turn as the reference and skips lines already found to collide. For
        /// example, with lines A, B and C where only B overlaps A, A is compared with B and C and B
        /// is recorded. The next start skips B and lands on C, which has no later lines, so the
        /// list holds only B.
        /// </summary>
        private void DetectCollisions(
            int startIndex, 
            IList<IVarLineStorage> checkForCollisions, 
            IIdentAccess identAccess, 
            IList<IVarLineStorage> collisionDetected, 
            IDebugDevice debugDevice)
        {
            while (startIndex < checkForCollisions.Count)
            {
                Detect(startIndex, checkForCollisions, identAccess, collisionDetected, debugDevice);
                startIndex = FindStartIndex(startIndex + 1, checkForCollisions, collisionDetected);
            }
        }

        private void Detect(int startIndex, 
            IList<IVarLineStorage> checkForCollisions, 
            IIdentAccess identAccess, 
            IList<IVarLineStorage> collisionDetected, 
            IDebugDevice device)
        {
            var lineStorageInProcess = checkForCollisions[startIndex];
            // Operands are resolved again by RefId for each comparison, and each data address is
            // disposed at the end of its using block.
            var operand = (IOperand)identAccess.Get(lineStorageInProcess.RefId);
            using (var thisDataAddress = device.CreateDataAddress(operand))
            {
                for (var index = startIndex + 1; index < checkForCollisions.Count; index++)
                {
                    var lineStorageToCheck = checkForCollisions[index];
                    if (collisionDetected.Contains(lineStorageToCheck))
                    {
                        continue;
                    }
                
                    var compareToOperand = (IOperand)identAccess.Get(lineStorageToCheck.RefId);
                    using (var compareToDataAddress = device.CreateDataAddress(compareToOperand))
                    {
                        var hasCollisions = thisDataAddress.Overlap(compareToDataAddress);
                        // Any result other than NoCollision counts as a collision, whatever the
                        // kind of overlap.
                        if (hasCollisions != AddressCollision.NoCollision)
                        {
                            collisionDetected.Add(lineStorageToCheck);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first index at or after lastStartIndex whose line is not yet in
        /// collisionDetected, or Count when no such line is left, which ends the loop in
        /// DetectCollisions.
        /// </summary>
        private int FindStartIndex(int lastStartIndex, IList<IVarLineStorage> checkForCollisions, IList<IVarLineStorage> collisionDetected)
        {
            for (var index = lastStartIndex; index < checkForCollisions.Count; index++)
            {
                if (!collisionDetected.Contains(checkForCollisions[index]))
                {
                    return index;
                }
            }
            return checkForCollisions.Count;
        }

        /// <summary>
        /// Builds the message text, writing the header that names the table once, before the first
        /// message after each clear.
        /// </summary>
        private class MessageLogger
        {
            private string Name { get; }
            
            private readonly StringBuilder m_Builder = new StringBuilder();
            
            public MessageLogger(string name)
            {
                this.Name = name;  
            }

            private void LogHeader()
            {
                m_Builder.Append("Detect and store checked collisions in ");
                m_Builder.Append(Name);
                m_Builder.AppendLine(":");
            }
            
            internal void LogMessage(string reason)
            {
                if (m_Builder.Length == 0)
                {
                    LogHeader();
                }
                m_Builder.Append(reason);
            }
            
            public override string ToString()
            {
                return m_Builder.ToString();
            }
            
            /// <summary>
            /// Returns null when nothing was logged, so a check with no findings gives a null
            /// message; otherwise it returns the text and empties the buffer.
            /// </summary>
            public string GetMessageAndClear()
            {
                if (m_Builder.Length == 0)
                {
                    return null;
                }
                
                var message = m_Builder.ToString();
                m_Builder.Clear();
                return message;
            }
        }
    }
}
