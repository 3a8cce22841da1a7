using UnityEngine;
using UnityEngine.UI;

public class btLevel : MonoBehaviour
{
    public Button bt;
    public Text txtLevel;
    int level;

    public void SetInforbtLevel(int _lv, int _maxLevelWin)
    {
        level = _lv;
        txtLevel.text = "" + (_lv + 1);
        // A locked button is not interactable, so pressing it does nothing.
        bt.interactable = _lv <= _maxLevelWin;
        bt.onClick.AddListener(PlayLevel);
    }

    void PlayLevel()
    {
        PlayerPrefs.SetInt(KeySave.levelPlay, level);
        MenuControl.Instance.StartGame();
    }
}
