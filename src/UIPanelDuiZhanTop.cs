using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The duel's top bar in the game window: both players' names, scores and progress, the clock,
/// and the start countdown (back_timer, with a Text below it).
/// </summary>
public class UIPanelDuiZhanTop : MonoBehaviour
{
    public Text text_selfName;
    public Text text_selfScore;
    public Text text_outherName;
    public Text text_outherScore;
    public Text text_selfprogress;
    public Text text_outherProgress;
    public Text text_time;
    public GameObject back_timer;

    /// <summary>
    /// Before the start: the countdown shows over the board.
    /// </summary>
    public void InitStatus()
    {
        back_timer.SetActive(true);
    }

    /// <summary>
    /// Playing: the countdown is hidden.
    /// </summary>
    public void PlayStatus()
    {
        back_timer.SetActive(false);
    }
}
