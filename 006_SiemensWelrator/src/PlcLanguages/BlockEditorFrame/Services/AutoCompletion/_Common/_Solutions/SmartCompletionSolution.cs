/*
 * Wraps an existing completion solution so that it can be shown a second time as a recommendation.
 * The wrapped solution's display properties are read once in the constructor and stored in fields.
 * Only Name differs: it gets a star and a space in front. Value is kept, so picking the starred
 * entry produces the same text as the original.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion._Common._Solutions
{
    internal class SmartCompletionSolution : AutoCompleteSolution<ISolution>
    {
        private const string c_RecommendationSymbol = "★";

        private string m_Name;
        private string m_Value;
        private string m_Comment;
        private string m_SortName;
        private string m_Info;
        private string m_Extra;
        private System.Drawing.Image m_Icon;

        public override string Name => m_Name;

        public override string Value => m_Value;

        public override string Comment => m_Comment;

        public override string SortName => m_SortName;

        public override string Info => m_Info;

        public override string Extra => m_Extra;

        public override System.Drawing.Image Icon => m_Icon;

        public SmartCompletionSolution(ISolution data) : base(data, data.Behaviour)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The wrapped solution must derive from AutoCompleteSolutionBase, because its display
            // properties are read from that type. Any other ISolution throws InvalidCastException.
            var solution = data as AutoCompleteSolutionBase;
            if (solution == null)
            {
                throw new InvalidCastException("data");
            }
            // The star only changes what is displayed. SortName is copied unchanged, so sorting
            // uses the original key.
            m_Name = c_RecommendationSymbol + " " + solution.Name;
            m_Value = solution.Value;
            m_Comment = solution.Comment;
            m_SortName = solution.SortName;
            m_Info = solution.Info;
            m_Extra = solution.Extra;
            m_Icon = solution.Icon;
        }
    }
}
