/// <summary>
/// Rate-us vote status; the names match the profile vote.status and are sent back to the server.
/// The 1 variants mark the answer to the second prompt.
/// </summary>
public enum VotedType
{
    Other,
    YES,
    YES1,
    NO,
    NO1,
    LATER,
    LATER1
}
