/*
 * Pairs a solution with an accuracy that the setter clamps into 0.0 to 1.0. The constructor
 * assigns through the setter, so an input of 1.3 is stored as 1.0 and an input of -0.2 as 0.0.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal class Recommendation
    {
        private const double c_MinimumAccuracy = 0.0;
        private const double c_MaximumAccuracy = 1.0;
        private double m_Accuracy;
        private ISolution m_Solution;

        public double Accuracy
        {
            get => m_Accuracy;
            set
            {
                m_Accuracy = value < c_MinimumAccuracy ? c_MinimumAccuracy : value > c_MaximumAccuracy ? c_MaximumAccuracy : value;
            }
        }

        public ISolution Solution => m_Solution;

        public Recommendation(ISolution recommendedSolution, double accuracy)
        {
            m_Solution = recommendedSolution;
            Accuracy = accuracy;
        }
    }
}
