using UnityEngine;
using UnityEngine.UI;

namespace Code.OfficeGame.BattleMode.UI
{
    /// <summary>
    /// Shows the current battle frame.
    /// </summary>
    public class BattleTimelinePanel : MonoBehaviour
    {
        [SerializeField] private Text frameText;

        public void OnFrameTick(int frame) => frameText.text = frame.ToString();
    }
}
