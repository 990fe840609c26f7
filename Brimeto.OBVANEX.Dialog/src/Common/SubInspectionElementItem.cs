/*
 * Pairs a step with a relationship object, both set by the constructor and read-only outside it.
 */
namespace Brimeto.OBVANEX.Dialog.Common
{
	public class SubInspectionElementItem
	{
		public object Step { get; private set; }
		public object Relationship { get; private set; }

		public SubInspectionElementItem(object step, object relationship)
		{
			Step = step;
			Relationship = relationship;
		}
	}
}
