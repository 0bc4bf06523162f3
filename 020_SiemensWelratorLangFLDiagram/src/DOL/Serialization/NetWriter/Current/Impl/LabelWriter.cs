using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;

    /// <summary>
    /// Exchange format writer class
    /// for LADDER wire endings i.e. Labels (jump targets)
    /// </summary>
    internal class LabelWriter : ReferenceWriter
    {
        /// <summary>
        /// Constructor for LabelWriter
        /// </summary>
        public LabelWriter(IDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Labels are created as label elements in the builder, with the rest of the handling
        /// shared with ReferenceWriter.
        /// </summary>
        protected override IFLDReference CreateNewReference()
        {
            // ReferenceData.UId.Value throws if the label has no UId.
            return this.Net.NetBuilder.CreateLabel(ReferenceData.UId.Value, Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper.ElementAddMode.Append);
        }
    }
}
