/// <summary>
/// The profile's rate-us vote: a VotedType name, and the victory count when it was given.
/// </summary>
public class VotedStatus
{
    public string status;
    public int count;
}
