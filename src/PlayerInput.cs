/*
 * Turns UI button events into calls on the PlayerCrl on the same GameObject. The left and right
 * buttons set a held axis, and Update feeds it to Move every frame while the player is neither
 * dead nor winning. Fire and aim-up are kept as held flags for other code to read. Jump, grenade
 * and melee are one-shot calls guarded by the same dead and win check.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public static PlayerInput Ins;
    /// <summary>
    /// True while the fire button is held.
    /// </summary>
    public bool IsShoot;
    /// <summary>
    /// True while the aim-up button is held.
    /// </summary>
    public bool IsShootUp;
    /// <summary>
    /// -1 while left is held, 1 while right is held, 0 otherwise.
    /// </summary>
    float _axis;
    PlayerCrl _player;

    private void Awake()
    {
        Ins = this;
        _player = GetComponent<PlayerCrl>();
    }

    private void Update()
    {
        if (_axis != 0 && !_player.IsDie && !_player.IsWin)
        {
            _player.Move(_axis);
        }
    }

    public void ResetInput()
    {
        _axis = 0;
        IsShoot = false;
        IsShootUp = false;
    }

    public void BtnLeftDown()
    {
        _axis = -1;
        _player.ConfirmAnimation();
    }

    public void BtnRightDown()
    {
        _axis = 1;
        _player.ConfirmAnimation();
    }

    public void BtnMoveUp()
    {
        // One release handler serves both directions, so releasing either button stops movement
        // even while the other is still held.
        _axis = 0;
        _player.ResetMove();
        if (!_player.IsDie && !_player.IsWin && !_player.IsJump)
        {
            _player.PlayAnimation(PlayerConstant.AnimIdle, true);
        }
    }

    public void BtnJumpClick()
    {
        if (!_player.IsDie && !_player.IsWin)
        {
            _player.Jump();
        }
    }

    public void BtnFireDown()
    {
        IsShoot = true;
    }

    public void BtnFireUp()
    {
        IsShoot = false;
    }

    public void BtnAimUpDown()
    {
        IsShootUp = true;
        _player.SetTargetAnim(IsShootUp);
    }

    public void BtnAimUpUp()
    {
        IsShootUp = false;
        _player.SetTargetAnim(IsShootUp);
    }

    public void BtnGrenadeClick()
    {
        if (!_player.IsDie && !_player.IsWin)
        {
            _player.AtkBomb();
        }
    }

    public void BtnChangeGunClick()
    {
        _player.ChangeGun();
    }

    public void BtnMeleeClick()
    {
        if (!_player.IsDie && !_player.IsWin)
        {
            _player.TryMelee();
        }
    }
}
