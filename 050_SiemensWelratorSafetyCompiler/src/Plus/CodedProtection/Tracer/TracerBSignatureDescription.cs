/*
 * Names a tracer b-signature and its interface comment for one basic block id; for example, id 7
 * gives IfCommentName BasicBlockId_7 and BSignatureName TracerBSignature_7. It counts as equal to
 * any ITracerBSignatureDescription whose two names both match.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    internal sealed class TracerBSignatureDescription : ITracerBSignatureDescription
    {
        public TracerBSignatureDescription(long basicBlockId)
        {
            IfCommentName = string.Format("BasicBlockId_{0}", basicBlockId);
            BSignatureName = GetTracerBSignatureName(basicBlockId);
        }

        public string IfCommentName { get; }
        public string BSignatureName { get; }

        internal static string GetTracerBSignatureName(long basicBlockId)
        {
            return string.Format("TracerBSignature_{0}", basicBlockId);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ITracerBSignatureDescription tracerBSignatureDescription))
            {
                return false;
            }

            return tracerBSignatureDescription.BSignatureName == BSignatureName
                   && tracerBSignatureDescription.IfCommentName == IfCommentName;
        }

        /// <summary>
        /// Hashing uses only BSignatureName via ToString, so equal descriptions of this type always
        /// share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return "BSignatureName:" + BSignatureName;
        }
    }
}
