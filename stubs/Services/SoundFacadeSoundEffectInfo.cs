// Stand-in for the maker's SoundFacadeSoundEffectInfo: handed to a sound effect's finished callback (the game reads nothing from it).
public class SoundFacadeSoundEffectInfo
{
}
