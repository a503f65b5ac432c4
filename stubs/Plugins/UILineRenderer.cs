// Stand-in for the Unity UI Extensions UILineRenderer (a UI graphic drawing a polyline; nothing is drawn here): keeps its points and thickness.
namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MaskableGraphic
	{
		public Vector2[] Points { get; set; }
		public float LineThickness { get; set; } = 2;
	}
}
