namespace Code.OfficeGame.BattleMode.HitBoxes
{
    /// <summary>
    /// Body parts that carry a hit box.
    /// </summary>
    public enum HitBoxPartType
    {
        Body,
        Head,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot
    }
}
