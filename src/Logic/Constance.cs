/*
 * Holds a shared read-only server host string for the Logic namespace.
 */
namespace Logic {
	public class Constance
	{
		public static readonly string HOST_URL="http://game-server.example";

		public Constance ()
		{
		}
	}
}
