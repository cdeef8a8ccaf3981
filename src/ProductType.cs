// What a store product gives; a succeeded Gem purchase adds its Count to the user's coins.
public enum ProductType {
	Gem,
	NoAds,
}
