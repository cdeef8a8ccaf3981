// Stands in for the Native ads plugin: the banner, which can be taken down.
public class Native {
	public bool bannerVisible = true;

	public void TerminateBanner() {
		bannerVisible = false;
	}
}
