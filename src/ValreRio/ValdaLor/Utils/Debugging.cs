/*
 * Offers a static Assert taking a condition and an error message.
 */
namespace ValreRio.ValdaLor.Utils
{
	public class Debugging
	{
		public Debugging ()
		{
		}

		public static void Assert(bool condition, string errMsg)
		{
		}
	}
}
