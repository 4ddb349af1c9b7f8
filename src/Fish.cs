/// <summary>
/// A fish choice pairing its id with the skin it uses.
/// </summary>
public class Fish {
    public int id;
    public int skin;

    public Fish (int _id, int _skin) {
        id = _id;
        skin = _skin;
    }
}
