/// <summary>
/// Music tracks, whose values index AudioManager.musicClips in this order.
/// </summary>
public enum Music {
    MainMenu,
    Ingame
}
