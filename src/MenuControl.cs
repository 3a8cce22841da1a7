/*
 * Builds the level-select menu, its settings panel and its key counter. On Start it reads the
 * won-level count from PlayerPrefs, creates one prefab item per level under parentLevel, scrolls
 * the list and then wires the settings buttons. The music and sound buttons pass the choice to
 * SoundManager and move a marker image onto the pressed button. The key count lives in PlayerPrefs
 * and is shown in txtKey, and a completed rewarded ad through SDKManager adds to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it only after this object has awakened; a later
    /// instance would overwrite it.
    /// </summary>
    public static MenuControl Instance;
    public int MaxLevel;
    /// <summary>
    /// Read once in AutoAddbtLevel with a default of 0 and handed to every level item.
    /// </summary>
    int MaxLevelWin;
    public GameObject prefabLevel, parentLevel;
    public Scrollbar scrollVertical;
    public Text txtKey;

    [Header("Seting")]
    public Button btShowSetting;
    public GameObject panelSettings;
    public Button btOnMusic, btOffMusic;
    public GameObject imChoiceMusic;
    public Button btOnSound, btOffSound;
    public GameObject imChoiceSound;
    public Button btCloseSetting;
    public GameObject Bg;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        AutoAddbtLevel();
        GetKeyHelp();
        btShowSetting.onClick.AddListener(ShowSetting);
        btCloseSetting.onClick.AddListener(CloseSetting);

        btOnMusic.onClick.AddListener(OnMusic);
        btOffMusic.onClick.AddListener(OffMusic);

        btOnSound.onClick.AddListener(OnSound);
        btOffSound.onClick.AddListener(OffSound);
    }
    /// <summary>
    /// Requests a ChaPing ad with no completion callback, so nothing here depends on whether it was
    /// shown.
    /// </summary>
    public void Setbtn()
    {
        SDKManager.Instance.ShowAd(ShowAdType.ChaPing, 1, "点击设置");
    }
    public void StartGame()
    {
        Bg.SetActive(false);
    }
    void ShowPanelADS()
    {
        SoundManager.Instance.PlayClick();
    }

    void ClosePanelADS()
    {
        SoundManager.Instance.PlayClick();

    }

    void ShowADS()
    {
        SoundManager.Instance.PlayClick();

    }
    //--------SETTING-------

    void ShowSetting()
    {

        panelSettings.SetActive(true);
        SoundManager.Instance.PlayClick();
    }
    void CloseSetting()
    {

        panelSettings.SetActive(false);
        SoundManager.Instance.PlayClick();
    }

    void OnMusic()
    {
        SoundManager.Instance.ChangeIsMusic(true);
        // Nothing in this class places the marker at startup, so it only reflects the most recent
        // click.
        imChoiceMusic.transform.position = btOnMusic.transform.position;
        SoundManager.Instance.PlayClick();
    }


    void OffMusic()
    {
        SoundManager.Instance.ChangeIsMusic(false);
        imChoiceMusic.transform.position = btOffMusic.transform.position;
        SoundManager.Instance.PlayClick();
    }

    void OnSound()
    {
        SoundManager.Instance.ChangeIsSound(true);
        imChoiceSound.transform.position = btOnSound.transform.position;
        SoundManager.Instance.PlayClick();
    }


    void OffSound()
    {
        SoundManager.Instance.ChangeIsSound(false);
        imChoiceSound.transform.position = btOffSound.transform.position;
        SoundManager.Instance.PlayClick();
    }

    void AutoAddbtLevel()
    {
        MaxLevelWin = PlayerPrefs.GetInt(KeySave.levelWin, 0);
        // Creates one item per index from 0 to MaxLevel-1, and sets the scroll position only on
        // the last pass, after every item exists.
        for (int i = 0; i < MaxLevel; i++)
        {
            AddLevel(i);
            if (i == MaxLevel - 1)
            {
                // Scrolls so about six levels before the highest won one are in view. For example,
                // 16 won out of 50 gives ratio 0.2 and scroll value 0.8. Below 6 won, ratio is
                // negative and is forced to 0, giving value 1, the top of the list; above 1 it gives
                // value 0.
                // With MaxLevel 0 the loop never runs, so there is no division by zero.
                float ratio = (float)(MaxLevelWin-6) / MaxLevel;
                if (ratio < 0 || ratio > 1)
                {
                    ratio = ratio < 0 ? 0 : 1;

                }
                float scrollValue = 1-ratio;
                scrollVertical.value = scrollValue;
                Debug.Log("LevelWin:"+MaxLevelWin + "maxlevel:" + MaxLevel + "temp:" + ratio + " VL :"+ scrollValue);
            }
        }
    }

    void AddLevel(int _lv)
    {
        // Assigning transform.parent keeps the world scale, so localScale is reset to 1 afterwards
        // to match the parent's space.
        GameObject _levelItem = Instantiate(prefabLevel, new Vector3(0, 0, 0), Quaternion.identity);
        _levelItem.transform.parent = parentLevel.transform;
        _levelItem.transform.localScale = new Vector3(1, 1, 1);
        _levelItem.name = "Level" + _lv;
        // Each item gets its own index and the won count and sets up its own state from them.
        _levelItem.GetComponent<btLevel>().SetInforbtLevel(_lv, MaxLevelWin);
    }

    public void GetKeyHelp()
    {
        // Shows 3 when no key count has been saved yet.
        txtKey.text = "" + PlayerPrefs.GetInt(KeySave.KeyHelp, 3);
    }

    public void GetKey()
    {
        // Keys are added only when the callback reports IsCom as true.
        SDKManager.Instance.ShowAd(ShowAdType.Reward, 1, "获取钥匙", IsCom =>
        {
            if (IsCom)
                ToGetKey();
        });
    }
    public void ToGetKey()
    {
        // Adds three keys per rewarded ad, counting from the same default of 3 that GetKeyHelp shows.
        PlayerPrefs.SetInt(KeySave.KeyHelp, PlayerPrefs.GetInt(KeySave.KeyHelp, 3) + 3);
        txtKey.text = "" + PlayerPrefs.GetInt(KeySave.KeyHelp);
    }
}
