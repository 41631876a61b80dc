/// <summary>
/// Holds shared compile-time values: a wheel radius, integer layer IDs for kinds of game object, an
/// endless-level index, a hat count and a four-way side enum.
/// </summary>
public class Constants {

    public const float WheelRadius = 0.19f;
    /// <summary>
    /// Layer IDs are distinct integers from 8 to 29, with gaps at 10, 12 to 14 and 17.
    /// </summary>
    public const int LayerLevel = 8;
    public const int LayerTyre = 9;
    public const int LayerChar = 11;
    public const int LayerSlab = 15;
    public const int LayerSlabDynamic = 16;
    public const int LayerStar = 18;
    public const int LayerJewel = 19;
    public const int LayerRotator = 20;
    public const int LayerShocker = 21;
    public const int LayerPortal = 22;
    public const int LayerPortalExit = 23;
    public const int LayerMatchVelocity = 24;
    public const int LayerStopper = 25;
    public const int LayerPendulam = 26;
    public const int LayerSeesaw = 27;
    public const int LayerCoin = 28;
    public const int LayerLeanForward = 29;
    public const int EndlessLevelIndex = 99999;

    public const int HatCount = 17;


    /// <summary>
    /// Members take the implicit values LEFT 0, RIGHT 1, UP 2 and DOWN 3, so reordering them
    /// changes any stored or cast numbers.
    /// </summary>
    public enum eSide
    {
        LEFT, RIGHT, UP, DOWN
    }
}
