// Stands in for NJG MiniMap's MapOrientation: the plane the map is drawn on.
public enum MapOrientation { XZ, XY }
