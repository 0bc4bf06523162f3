using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    /// <summary>
    /// Description of a conventional tracer that is based on a set of signed tracer values !0, 0, !DEADD
    /// which describe the tracer execution for a given remark.
    /// </summary>
    internal interface ITracerDescription
    {
        /// <summary>
        /// Adds a tracer value to the tracer description. 
        /// </summary>
        /// <param name="tracerExpectationType">The expectation type of the tracer to add.</param>
        /// <param name="tracerId">The id of the tracer to add.</param>
        /// <param name="tracerBSignature">The B-Signature of the tracer to add.</param>
        void AddTracerValue(TracerExpectationType tracerExpectationType, long tracerId, IBSignature tracerBSignature);

        /// <summary>
        /// Adds the B-Signature for the coded VKE to the tracer description.
        /// </summary>
        /// <param name="vkeSignature">The B-signature of the coded VKE in the preceding instruction.</param>
        void AddVkeBSignature(IBSignature vkeSignature);

        /// <summary>
        /// The B-Signature of the VKE in the segment of the tracer description. Used to modify the B-signature 
        /// of uncoded tracers.
        /// </summary>
        IBSignature VkeBSignature { get; }

        /// <summary>
        /// Returns the constant representation of the coded tracer id for a certain expectation kind.
        /// The valueto be returned is calculated from tracer value and B-Signature.
        /// </summary>
        /// <param name="tracerExpectationType">The type of tracer expectation to retrieve.</param>
        long GetCodedTracerValue(TracerExpectationType tracerExpectationType);

        /// <summary>
        /// Returns the uncoded representation of the tracer id for a certain expectation kind.
        /// This represents the cache single-instruction tracer id.
        /// </summary>
        /// <param name="tracerExpectationType">The type of tracer expectation to retrieve.</param>
        long GetUncodedTracerId(TracerExpectationType tracerExpectationType);

        /// <summary>
        /// Returns the respective B-Signature of a tracer kind.
        /// </summary>
        /// <param name="tracerExpectationType">The type of tracer expectation to retrieve.</param>
        IBSignature GetTracerBSignature(TracerExpectationType tracerExpectationType);
    }
}
