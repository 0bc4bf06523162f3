/*
 * Exposes a failsafe module's I/O data structure and derives channel totals from it. The
 * underlying structure is fetched from the model on first access and kept in a field that nothing
 * in this class clears, so later reads use that same instance. Most counts pass straight through.
 * The U8U8 and composite byte counts are turned into channel counts by halving them. Each bool
 * byte counts as one channel. InChannelCount and OutChannelCount add up the per-type channels for
 * each direction, and ChannelCount is their sum.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Model;

    internal class FModuleDataStructure : IFModuleDataStructureExtension
    {
        private readonly IFModuleModel m_FModuleModel;

        private IFIODataStructure m_DataStructure;

        public FModuleDataStructure(IFModuleModel fModuleModel)
        {
            m_FModuleModel = fModuleModel ?? throw new ArgumentNullException(nameof(fModuleModel));
        }

        /// <summary>
        /// Fetched from the model only once; a null result is not stored, so the model is asked
        /// again on the next access.
        /// </summary>
        private IFIODataStructure FioData => m_DataStructure ?? (m_DataStructure = m_FModuleModel.DataStructure);

        public int CountByteBoolIn1v1 => FioData.CountByteBoolIn1v1;

        public int CountByteBoolOut => FioData.CountByteBoolOut;

        public int CountByteCompositeIn => FioData.CountByteCompositeIn;

        public int CountByteCompositeOut => FioData.CountByteCompositeOut;

        public int CountByteU8U8In => FioData.CountByteU8U8In;

        public int CountByteU8U8Out => FioData.CountByteU8U8Out;

        public int CountChannelBoolIn1v1 => FioData.CountChannelBoolIn1v1;

        public int CountChannelBoolOut => FioData.CountChannelBoolOut;

        public int CountChannelDIntIn => FioData.CountChannelDIntIn;

        public int CountChannelDIntOut => FioData.CountChannelDIntOut;

        public int CountChannelIntIn => FioData.CountChannelIntIn;

        public int CountChannelIntOut => FioData.CountChannelIntOut;

        public int CountChannelRealIn => FioData.CountChannelRealIn;

        public int CountChannelRealOut => FioData.CountChannelRealOut;

        /// <summary>
        /// Narrowed to uint for the interface.
        /// </summary>
        public uint DataStructureVersion => (uint)FioData.DataStructureVersion;

        public long FIOStructureDescCRC => FioData.FIOStructureDescCRC;

        public int LengthByteInWithFailsafe => FioData.LengthByteInWithFailsafe;

        public int LengthByteOutWithFailsafe => FioData.LengthByteOutWithFailsafe;

        /// <summary>
        /// This is a uint addition of two totals that were already range-checked when they were
        /// converted.
        /// </summary>
        public uint ChannelCount => InChannelCount + OutChannelCount;

        /// <summary>
        /// Two bytes make one U8U8 channel, and integer division drops an odd byte: 5 bytes give 2
        /// channels.
        /// </summary>
        public int CountOverAllChannelU8U8In => (int)(CountByteU8U8In / 2);

        /// <summary>
        /// Composite inputs also take two bytes per channel, so 4 bytes give 2 channels.
        /// </summary>
        public int CountOverAllChannelCompositeIn => (int)(CountByteCompositeIn / 2);

        public int CountOverAllChannelU8U8Out => (int)(CountByteU8U8Out / 2);

        public int CountOverAllChannelCompositeOut => (int)(CountByteCompositeOut / 2);

        /// <summary>
        /// Bool channels are counted one per byte, so the byte count is used unchanged.
        /// </summary>
        public int CountOverAllChannelBoolIn => CountByteBoolIn1v1;

        public int CountOverAllChannelBoolOut => CountByteBoolOut;

        /// <summary>
        /// Example: 4 composite bytes give 2, 2 U8U8 bytes give 1, 3 bool bytes give 3, and 1 Int
        /// channel gives 1, for a total of 7. Convert.ToUInt32 throws OverflowException if the int
        /// sum is negative.
        /// </summary>
        public uint InChannelCount => Convert.ToUInt32(CountOverAllChannelCompositeIn +
                                                       CountOverAllChannelU8U8In +
                                                       CountOverAllChannelBoolIn +
                                                       CountChannelIntIn +
                                                       CountChannelDIntIn +
                                                       CountChannelRealIn);

        /// <summary>
        /// This uses the same summing rule as InChannelCount, applied to the output-side counts.
        /// </summary>
        public uint OutChannelCount => Convert.ToUInt32(CountOverAllChannelCompositeOut +
                                                        CountOverAllChannelU8U8Out +
                                                        CountOverAllChannelBoolOut +
                                                        CountChannelIntOut +
                                                        CountChannelDIntOut +
                                                        CountChannelRealOut);
    }
}
