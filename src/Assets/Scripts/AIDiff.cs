/// <summary>
/// AI difficulty levels, valued 0 to 2; unset fields hold Easy.
/// </summary>
public enum AIDiff {
    Easy,
    Normal,
    Hard
}
