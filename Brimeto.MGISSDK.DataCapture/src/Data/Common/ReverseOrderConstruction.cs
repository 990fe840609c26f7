namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// The output of its parts in reverse order.
    /// </summary>
    public class ReverseOrderConstruction : CompoundConstruction
    {
        public ReverseOrderConstruction()
        {
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.ReverseOrder; }
        }

        public override void Recalculate()
        {
            base.Recalculate();
            OutputPositions.Reverse();
        }
    }
}
