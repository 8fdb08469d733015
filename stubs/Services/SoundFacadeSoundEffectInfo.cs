// Stand-in for the maker's SoundFacadeSoundEffectInfo: what a sound effect played, handed to its finished callback.
public class SoundFacadeSoundEffectInfo
{
    readonly string _soundGroup;
    readonly float _length;

    public string _pSoundGroup { get { return _soundGroup; } }
    public float _pLength { get { return _length; } }

    public SoundFacadeSoundEffectInfo(string soundGroup, float length)
    {
        _soundGroup = soundGroup;
        _length = length;
    }
}
