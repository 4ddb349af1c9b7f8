/// <summary>
/// The phases a game can be in, kept in GameManager.gameState.
/// </summary>
public enum GameState {
    MainMenu,
    Playing,
    Respawning,
    GameOver
}
