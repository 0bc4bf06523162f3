/*
 * Stores a byte array in, and reads it from, a Value handed in at construction, which every call
 * reuses.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using ValueType = Siemens.Automation.OMSPlus.Managed.ValueType;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    internal class PlcContentStore : VelvoTroContentStore
    {
        private Value Persistence { get; set; }

        public PlcContentStore(Value persistence)
        {
            Persistence = persistence;
        }

        public bool WritePlcContentInfo(byte[] symbolics)
        {
            if (symbolics == null)
                throw new ArgumentNullException("symbolics");

            Error error = default(Error);
            // An empty array is written with SetEmptyArrayValue and an explicit scalar element
            // type rather than with SetValue.
            if (symbolics.Length != 0)
                error = Persistence.SetValue(symbolics);
            else
            {
                ValueType type = new ValueType((ScalarValueType)20);
                error = Persistence.SetEmptyArrayValue(type, 0U);
            }
            return error.Succeeded;
        }

        public byte[] ReadPlcContentInfo()
        {
            byte[] symbolics = new byte[0];
            // A failed read and a stored empty array both yield null, so writing an empty array
            // and reading it back gives null, not an empty array.
            if (Persistence.GetValue(ref symbolics).Failed || symbolics.Length == 0)
                return null;

            return symbolics;
        }
    }
}
