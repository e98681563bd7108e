/// <summary>
/// The kind of anchor a tray slides to; zoomed anchors are recomputed for the camera zoom before use.
/// </summary>
public enum AlignmentType
{
	Horizontal,
	Vertical,
	ZoomedHorizontal,
	ZoommedVertical
}
