/// <summary>
/// What a display shows: nothing, a resource or an entity.
/// </summary>
public enum EDisplayType {
	None,
	Resource,
	Entity
}
