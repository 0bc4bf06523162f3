// Stands in for the constants of the native assignment-list component (IQMInterface), outside code that is not in the
// tree: the codes the cross-reference's assignment list (034) compares its rows and cell states with.
namespace IQMInterface
{
    public static class Constants
    {
        // The target ranges of a row; the same codes as the cross-reference's AssignmentConstants.OperandArea.
        public enum OperandRange { PInput = 1, POutput = 2, PMemory = 3 }

        public enum Access { ReadOnly = 100, Writable = 200 }

        public enum BitAccessReadOnly { ReadOnlyImageLeft = 1, ReadOnlyImageMid, ReadOnlyImageRight, ReadOnlyRealLeft, ReadOnlyRealMid, ReadOnlyRealRight }

        public enum BitAccessWritable { WritableImageLeft = 1, WritableImageMid, WritableImageRight }

        public enum BitAccessStates { Left = 0, Mid = 1, Right = 2, Size = 3 }

        public enum TagStates { BitAccess = 0, Size = 1 }

        // The width codes a row's width mask holds (1 bit, 2 byte, 3 word, 4 double word).
        public enum TargetWidthMask { Bit = 1, Byte = 2, Word = 3, DoubleWord = 4 }

        public enum Byte { Modulo32 = 4 }

        public enum RealbitState
        {
            Empty = 0, BitAlterable = 300, BitAlterableEndL, BitAlterableEndR, BitReadOnly, BitReadOnlyEndL, BitReadOnlyEndR,
            BitReadOnlyRealMid, BitReadOnlyRealEndL, BitReadOnlyRealEndR, OpByte, OpWordHigh, OpWordLow, OpDWord1, OpDWord2,
            OpDWord3, OpLWord1, OpLWord8, OpLWordIn
        }
    }
}
