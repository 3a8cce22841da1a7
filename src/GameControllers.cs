using UnityEngine;

public class GameControllers : MonoBehaviour
{
    public static GameControllers Instance;
    public GameObject effectRight, effectWrong;

    private void Awake()
    {
        Instance = this;
    }

    public void EffectCheck(bool isRight, Vector3 pos, bool isShow)
    {
        GameObject effect = isRight ? effectRight : effectWrong;
        effect.transform.position = pos;
        effect.SetActive(isShow);
        if (isRight)
        {
            // The level being played is won; the highest won level is kept, so the next one opens.
            int level = PlayerPrefs.GetInt(KeySave.levelPlay, 0) + 1;
            if (level > PlayerPrefs.GetInt(KeySave.levelWin, 0))
                PlayerPrefs.SetInt(KeySave.levelWin, level);
        }
    }
}
