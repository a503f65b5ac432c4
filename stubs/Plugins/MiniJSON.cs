// Stand-in for the MiniJSON plug-in namespace: src only imports it (its JSON goes through MyJson/JsonFx), so nothing of it is needed.
namespace MiniJSON
{
	internal static class Unused
	{
	}
}
