/// <summary>
/// Holds one int score and one string name, both public.
/// </summary>
public class PlayerScore {
    public int score;
    public string name;

    public PlayerScore (int _score, string _name) {
        score = _score;
        name = _name;
    }
}
