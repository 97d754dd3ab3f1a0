/// <summary>
/// String constants that name the player's animations. PlayerInput passes AnimIdle to
/// PlayerCrl.PlayAnimation when movement stops, so each value must match a name those animation
/// calls accept.
/// </summary>
public class PlayerConstant
{
    public const string AnimIdle = "idle";
    public const string AnimMove = "run";
    public const string AnimJump1 = "jump1";
    public const string AnimJump2 = "jump2";
    public const string AnimJump3 = "jump3";
    public const string AnimDie = "die";
    public const string AnimAim = "aim";
    public const string AnimBomb = "bomb";
    public const string AnimHit = "hit";
    public const string AnimHit1 = "hit1";
    public const string AnimShootShort = "shoot_short";
    public const string AnimCanchien = "canchien";
}
