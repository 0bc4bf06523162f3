/*
 * Holds the index, call-number and additional-signature values of one GCTX entry, plus optional
 * member info, all as settable properties. Clone builds a new entry from the five constructor
 * values and then copies MemberInfo. The copy therefore refers to the same IMemberInfo object,
 * while later changes to its integer properties leave the original untouched.
 */
using System;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class GctxEntry : IGctxEntry, ICloneable
    {
        #region Constructors

        public GctxEntry(int gCTX_MemoryArrayIndex, int gCTX_BlockMemoryArrayIndex, GCTX_AdditionalSignature gctxAdditionalSignature, int gCTX_CallNumber, int gCTX_LocalCallNumberOfCallable)
        {
            GCTX_MemoryArrayIndex = gCTX_MemoryArrayIndex;
            GCTX_BlockMemoryArrayIndex = gCTX_BlockMemoryArrayIndex;
            GCTX_AdditionalSignature = gctxAdditionalSignature;
            GCTX_CallNumber = gCTX_CallNumber;
            GCTX_LocalCallNumberOfCallable = gCTX_LocalCallNumberOfCallable;
        }

        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // MemberInfo is not a constructor argument, so the object initializer copies it;
            // without that the clone's MemberInfo would be null.
            var gctxEntry=new GctxEntry(
                GCTX_MemoryArrayIndex,
                GCTX_BlockMemoryArrayIndex,
                GCTX_AdditionalSignature,
                GCTX_CallNumber, GCTX_LocalCallNumberOfCallable)
            { MemberInfo = MemberInfo };

            return gctxEntry;
        }


        #endregion

        public int GCTX_MemoryArrayIndex { get; set; }
        public int GCTX_BlockMemoryArrayIndex { get; set; }
        public GCTX_AdditionalSignature GCTX_AdditionalSignature { get; set; }
        public int GCTX_CallNumber { get; set; }
        public int GCTX_LocalCallNumberOfCallable { get; set; }
        public IMemberInfo MemberInfo { get; set; }
    }
}
