/*
 * Exposes mterminate, which does nothing and always returns zero.
 */
namespace SSOInterop 
{
	public class ManagedWrapper 
        {
		public static int mterminate() 
		{
			return 0;
		}
	}
}
