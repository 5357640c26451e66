/// <summary>
/// An interface with no members, so it declares nothing to implement.
/// </summary>
public interface IAds {
}
