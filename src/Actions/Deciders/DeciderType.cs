namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    /// <summary>
    /// Kind of input an action needs: none, or a position.
    /// </summary>
    public enum DeciderType
    {
        AsIs,
        Position
    }
}
