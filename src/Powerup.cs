//Powerup values start at 1; None is what dying eaten carries
public enum Powerup {
    None,
    Boost,
    Invincible,
    Wave,
    Laser,
    Aquarium
}
