/*
 * Drives the level-select map. Awake marks levels from the saved unlock index up to the sixth as
 * locked; Init sets backgrounds, highlights the current level and consumes a pending "UnlockedMap"
 * entry. ShowUI tweens the buttons in and then reveals that level with particles. OnClickLevel
 * zooms the map and gotoLevel saves the choice and loads LoadingPage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;
    public RectTransform container;

    public Image[] lv;

    public Image[] label;

    public SpriteRenderer bg;

    public Image photoFrame;

    private int m_CurrentUnlockMap;
    private bool m_HaveUnlockMap;

    void Awake()
    {
        btnSound.onValueChanged.AddListener(OnAudioChange);
        int unlockMapLevel = UnlockManager.instance.GetUnlockMapLevel();

        // lv and label need at least six entries. unlockMapLevel works as a zero-based index, so 3
        // locks indices 3 to 5. An opaque lv image with its button disabled is the locked look,
        // and alpha 0 with the button enabled is unlocked.
        for (int j = unlockMapLevel; j < 6; j++)
        {
            lv[j].color = new Color(1, 1, 1, 1);
            lv[j].GetComponent<Button>().enabled = false;

            label[j].color = new Color(0.32f, 0.4f, 0.5f, 1f);
        }
    }

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["bg/mapbg.png"];
        photoFrame.sprite = BasePageManager.loadedSprite["bg/photoframe.png"];

        // currentLv is one-based, hence the minus one.
        label[UnlockManager.currentLv - 1].color = new Color(0f, 1f, 0f, 1f);

        AudioManager.Instance.PlaySoundEffect("Map/flower", 1, 0);

        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            // This value is one-based. Removing the key makes the reveal play only once, and the
            // level stays locked-looking until ShowUI reveals it.
            m_CurrentUnlockMap = (int)(BasePageManager.sharedData["UnlockedMap"]);
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
            
            lv[m_CurrentUnlockMap - 1].color = new Color(1, 1, 1, 1);
            lv[m_CurrentUnlockMap - 1].GetComponent<Button>().enabled = false;
            label[m_CurrentUnlockMap - 1].color = new Color(0.32f, 0.4f, 0.5f, 1f);
        }
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);

        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        (btnSound.transform as RectTransform).DOAnchorPosY(-50, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);

        btnStore.DOAnchorPosX(80, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);

        // One second lets the button tweens finish, the last ending at 0.4 + 0.3 = 0.7s, before
        // the unlock reveal.
        yield return new WaitForSeconds(1f);

        if (m_HaveUnlockMap)
        {
            MapPageManager.Instance.togetherParticle.transform.position = lv[m_CurrentUnlockMap - 1].transform.position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            lv[m_CurrentUnlockMap - 1].color = new Color(1, 1, 1, 0);
            lv[m_CurrentUnlockMap - 1].GetComponent<Button>().enabled = true;
            label[m_CurrentUnlockMap - 1].color = new Color(0f, 1f, 0f, 1f);
        } 
    }

    void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        btnSound.isOn = flag;
        // A toggle that is on means muted: it stores 0 and sets the listener volume to 0, while
        // off stores 1.
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }

    /// <summary>
    /// level is zero-based. For example, button 2 passes 3 to gotoLevel, which loads "level3". The
    /// previous current label goes back to white.
    /// </summary>
    public void OnClickLevel(int level)
    {
        BlockLayer.Show("BlockLayer2");

        AudioManager.Instance.PlaySoundEffect("Map/selectlevel");

        label[UnlockManager.currentLv - 1].color = Color.white;
        label[level].color = new Color(0f, 1f, 0f, 1f);

        container.DOLocalMoveY(-150, 1f);
        container.DOScale(Vector3.one * 1.5f, 1f);

        StartCoroutine(gotoLevel(level + 1));
    }

    /// <summary>
    /// Two seconds of zoom and particles pass before the block is removed and the new one-based
    /// level is saved.
    /// </summary>
    public IEnumerator gotoLevel(int level)
    {
        yield return new WaitForSeconds(1f);

        MapPageManager.Instance.togetherParticle.transform.position = lv[level - 1].transform.position;
        MapPageManager.Instance.togetherParticle.Play();
        yield return new WaitForSeconds(1f);

        BlockLayer.Remove();

        UnlockManager.currentLv = level;
        UnlockManager.instance.SaveCurrentlv();

        UnlockManager.loadingScenes = "level" + level;
        SceneManager.LoadScene("LoadingPage");
    }
}
