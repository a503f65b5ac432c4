// Stand-in for the UIExtensions.ScrollToSelect plug-in namespace: src only imports it, so nothing of it is needed.
namespace UIExtensions.ScrollToSelect
{
	internal static class Unused
	{
	}
}
