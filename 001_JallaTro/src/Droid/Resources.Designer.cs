#pragma warning disable 1591

namespace JallaTro.Droid
{
	public partial class Resource
	{
		public partial class Dimension
		{
			static Dimension()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension()
			{
			}
		}

	}
}

#pragma warning restore 1591
