/// <summary>
/// Sound effects; the scene builds one clip per name, in value order.
/// </summary>
public enum SoundFX {
    ButtonClick,
    ButtonBackClick,
    LevelUp,
    CameraShutter,
    NewHighscore,
    PowerupRoulette,
    PowerupSelected
}
