/// <summary>
/// Two ad kinds; an unset AdType field holds Normal, value 0.
/// </summary>
public enum AdType {
    Normal,
    Special
}
