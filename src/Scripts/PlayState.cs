/// <summary>
/// Has no members; a value comes only from a cast or a default.
/// </summary>
public enum PlayState
{
}
