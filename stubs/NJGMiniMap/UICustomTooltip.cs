// Stands in for NJG MiniMap's UICustomTooltip: the one tooltip, showing a text or hidden.
public static class UICustomTooltip {
	public static string text;
	public static bool isVisible;

	public static void Show(string tooltipText) {
		text = tooltipText;
		isVisible = true;
	}

	public static void Hide() {
		isVisible = false;
	}
}
