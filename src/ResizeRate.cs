/// <summary>
/// Fabric size steps of a layer; the values are the indices of ResizePanelController's toggles,
/// so original (1) is the default.
/// </summary>
public enum ResizeRate
{
	small,
	original,
	large
}
