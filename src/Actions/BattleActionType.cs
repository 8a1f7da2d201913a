namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// The actions an entity can take; None is no choice yet.
    /// </summary>
    public enum BattleActionType
    {
        None,
        Wait,
        Move
    }
}
