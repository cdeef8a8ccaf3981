// An item known by its ID, e.g. in an ST_IdentifiableMap.
public interface ST_IIdentifiable<T> {
	T GetID();
}
