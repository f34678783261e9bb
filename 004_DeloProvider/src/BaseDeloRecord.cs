/*
 * Base for records identified by an integer fixed at construction.
 */
namespace DeloProvider
{
	public abstract class BaseDeloRecord
  {
		protected BaseDeloRecord(int isn)
		{
			Isn = isn;
		}

		public int Isn { get; }
	}
}
