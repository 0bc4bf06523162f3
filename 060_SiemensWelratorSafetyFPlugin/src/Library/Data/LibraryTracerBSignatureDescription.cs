/*
 * A value object pairing an IF comment name with a tracer expectation, whose BSignatureName is the
 * enum value's text. Equality accepts any ITracerBSignatureDescription and compares BSignatureName
 * and IfCommentName with ordinal string equality; TracerExpectationType is not compared. The hash
 * uses only BSignatureName, so objects that are equal always share a hash.
 */
#region

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    /// <summary>
    /// Implements the library tracer bsignature description according to the ITracerBSignatureDescription
    /// </summary>
    internal class LibraryTracerBSignatureDescription : ILibraryTracerBSignatureDescription
    {
        public LibraryTracerBSignatureDescription(string ifCommentName, TracerExpectationType tracerExpectationType)
        {
            IfCommentName = ifCommentName;
            BSignatureName = tracerExpectationType.ToString();
            TracerExpectationType = tracerExpectationType;
        }

        public override bool Equals(object obj)
        {
            ITracerBSignatureDescription tracerBSignatureDescription = obj as ITracerBSignatureDescription;

            return tracerBSignatureDescription != null &&
                   BSignatureName == tracerBSignatureDescription.BSignatureName &&
                   IfCommentName == tracerBSignatureDescription.IfCommentName;
        }

        public override int GetHashCode()
        {
            return BSignatureName.GetHashCode();
        }

        public override string ToString()
        {
            return BSignatureName;
        }

        #region ITracerBSignatureDescription Members

        public string IfCommentName { get; private set; }
        public string BSignatureName { get; private set; }
        public TracerExpectationType TracerExpectationType { get; private set; }

        #endregion
    }
}
