// Stands in for the DevExpress control library (no registry serves it): the settings of a numeric editor
// with spin buttons.
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public override string EditorTypeName
        {
            get { return "SpinEdit"; }
        }

        // The settings, as a spin editor's.
        public new RepositoryItemSpinEdit Properties
        {
            get { return this; }
        }

        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        public decimal Increment { get; set; } = 1;

        public bool IsFloatValue { get; set; } = true;

        // The value within MinValue and MaxValue; both zero means no limit.
        public decimal Clamp(decimal value)
        {
            if (MinValue == 0 && MaxValue == 0)
            {
                return value;
            }
            if (value < MinValue)
            {
                return MinValue;
            }
            return value > MaxValue ? MaxValue : value;
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemSpinEdit source = item as RepositoryItemSpinEdit;
            if (source != null)
            {
                MinValue = source.MinValue;
                MaxValue = source.MaxValue;
                Increment = source.Increment;
                IsFloatValue = source.IsFloatValue;
            }
        }
    }
}
