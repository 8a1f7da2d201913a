/*
 * Asset holding the marker prefab that MarkerManager instantiates when a player decision needs a
 * visible marker.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Player
{
    [CreateAssetMenu(fileName = "PlayerDecisionMarkerConfig", menuName = "Configs/PlayerDecisionMarker")]
    [Config("Configs/PlayerDecisionMarker", false, false)]
    public class PlayerDecisionMarkerConfig : ScriptableObject
    {
        public PlayerDecisionMarker PlayerDecisionMarkerPrefab;
    }
}
