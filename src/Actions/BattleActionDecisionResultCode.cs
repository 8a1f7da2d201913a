namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// State of a decider's answer: still deciding, decided, or back to the action menu.
    /// </summary>
    public enum BattleActionDecisionResultCode
    {
        Deciding,
        Decided,
        CancelDecision
    }
}
