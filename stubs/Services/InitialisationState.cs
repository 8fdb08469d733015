// Stand-in for the maker's InitialisationState: the states of an InitialisationObject step.
public enum InitialisationState
{
    NOT_STARTED,
    INITIALISING,
    FINISHED
}
