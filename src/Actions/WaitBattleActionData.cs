/*
 * Countdown state for the wait action; each Tick subtracts one.
 */
namespace Code.OfficeGame.BattleMode.Actions
{
    public class WaitBattleActionData : BattleActionData
    {
        public int WaitFrames;
    }
}
