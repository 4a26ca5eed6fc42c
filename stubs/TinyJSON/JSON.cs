// Stand-in for the TinyJSON library: WinLoseNotification names its namespace and calls nothing in it.
namespace TinyJSON
{
	public static class JSON
	{
	}
}
