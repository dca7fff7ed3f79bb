/// <summary>
/// An actor steered by a person.
/// </summary>
public class Player : Actor
{
    public enum DisguiseType { None }
}
