/// <summary>
/// Anything an arrow's linecast can hit and react to.
/// </summary>
public interface IArrowHittable
{
    void Hit(Arrow arrow);
}
