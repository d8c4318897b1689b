/// <summary>
/// Two kinds an edible can be: Herb or Arborial.
/// </summary>
public enum EdibleType {
	Herb,
	Arborial
}
