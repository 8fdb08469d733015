// Stand-in for the Yodo1 ads SDK's Yodo1AdvertState: how an advert ended.
public enum Yodo1AdvertState
{
    SUCCESSFUL
}
