/*
 * Creates and destroys the player's decision marker from the configured prefab. Each instance
 * starts hidden and survives scene loads until ReleaseMarkerInstance destroys it.
 */
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode.Actions.Player;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Marker
{
    public class MarkerManager
    {
        private PlayerDecisionMarkerConfig _playerDecisionMarkerConfig;

        public MarkerManager(SingleConfig<PlayerDecisionMarkerConfig> config)
        {
            _playerDecisionMarkerConfig = config.Config;
        }

        public PlayerDecisionMarker GetMarkerInstance()
        {
            // Each call creates a separate instance from the prefab.
            PlayerDecisionMarker playerDecisionMarker = Object.Instantiate(_playerDecisionMarkerConfig.PlayerDecisionMarkerPrefab);
            playerDecisionMarker.Toggle(false);
            Object.DontDestroyOnLoad(playerDecisionMarker);
            return playerDecisionMarker;
        }

        public void ReleaseMarkerInstance(PlayerDecisionMarker marker)
        {
            // Destroys the whole game object, not just the marker component.
            Object.Destroy(marker.gameObject);
        }
    }
}
