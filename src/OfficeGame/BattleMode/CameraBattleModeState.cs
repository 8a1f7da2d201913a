using Code.Infrastructure.Camera;

namespace Code.Game.OfficeGame.BattleMode
{
    /// <summary>
    /// Camera state of the battle mode; battleDeciding is set while the action menu is open.
    /// </summary>
    public class CameraBattleModeState : CameraBaseState
    {
        public bool battleDeciding;
    }
}
