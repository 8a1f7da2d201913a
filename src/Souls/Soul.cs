/*
 * Abstract base for soul assets; it adds no data of its own.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Souls
{
    [Config("Configs/Soul", true, false)]
    public abstract class Soul : ScriptableObject
    {
    }
}
