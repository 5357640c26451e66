/// <summary>
/// Names four hero kinds, valued 0 to 3 in the order declared.
/// </summary>
public enum heroType {
    Fighter,
    Dancer,
    Cowboy,
    Robot
}
