// Stands in for NGUI's UISprite: a widget showing a sprite of an atlas.
public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;
}
