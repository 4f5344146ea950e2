/*
 * Plays an owners-cup result sequence in which each result has a deck name, a rank, a group, a
 * cleared flag and a block type: 1 or 2 for the preliminary round (2 also shows rePreObject), 3
 * for the semifinal and 4 for the final. AddResult plays the first result at once and queues every
 * later one in five parallel lists. When MaskClear runs with results still queued, WaitContinue
 * plays the oldest one; otherwise the MaskClear trigger fires. The remaining public methods fire
 * Animator triggers and start tap coroutines that share useSkip, enableSkip, animator.speed and
 * audioSource, and End runs the callback before destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class OwnersCupResultAnimation : MonoBehaviour
{
    public Animator animator;
    public Action callback;
    [SerializeField]
    private GameObject preObjects;
    [SerializeField]
    private SpriteText preRankText;
    [SerializeField]
    private SpriteText preDeckText;
    [SerializeField]
    private GameObject rePreObject;
    [SerializeField]
    private GameObject[] preClearObject = new GameObject[8];
    [SerializeField]
    private GameObject[] preRankObject = new GameObject[2];
    [SerializeField]
    private GameObject semiFinalObjects;
    [SerializeField]
    private SpriteText semiFinalRankText;
    [SerializeField]
    private SpriteText semiFinalDeckText;
    [SerializeField]
    private GameObject[] semiFinalClearObject = new GameObject[9];
    [SerializeField]
    private GameObject[] semiFinalRankObject = new GameObject[2];
    [SerializeField]
    private GameObject finalObjects;
    [SerializeField]
    private GameObject preUmao;
    [SerializeField]
    private GameObject semiFinalUmao;
    [SerializeField]
    private GameObject umako;
    [SerializeField]
    private GameObject preLoseFukidashi;
    [SerializeField]
    private GameObject preWinFukidashi;
    [SerializeField]
    private GameObject semiFinalLoseFukidashi;
    [SerializeField]
    private GameObject semiFinalWinFukidashi;
    [SerializeField]
    private GameObject finalRankMask;
    [SerializeField]
    private Image finalRankLogo;
    [SerializeField]
    private SpriteText finalDeckText;
    [SerializeField]
    private Image[] finalRankText = new Image[4];
    [SerializeField]
    private Image finalRankImage;

    /// <summary>
    /// Indexed by one decimal digit of the rank, so the ten entries cover digits 0 to 9.
    /// </summary>
    [SerializeField]
    private Sprite[] finalRankSprite = new Sprite[10];
    /// <summary>
    /// Indexed by rank - 1, so it only applies to ranks 1 to 3.
    /// </summary>
    [SerializeField]
    private Sprite[] finalRankLogoSprite = new Sprite[3];
    [SerializeField]
    private AutoSprite preGroup;
    [SerializeField]
    private AutoSprite semiFinalGroup;
    [SerializeField]
    private AutoSprite finalGroup;
    /// <summary>
    /// Every round picks its material with group - 1, so groups 1 to 5 fit these five entries and
    /// any other group throws IndexOutOfRangeException.
    /// </summary>
    [SerializeField]
    private Material[] groupMaterial = new Material[5];

    private CustomInput customInput;
    /// <summary>
    /// These five lists form one first-in, first-out queue: index i of each list belongs to the
    /// same result, so they are always added to and removed from together.
    /// </summary>
    private List<string> deckNames = new List<string>();
    private List<int> ranks = new List<int>();
    private List<int> groups = new List<int>();
    private List<bool> clears = new List<bool>();
    private List<byte> blockTypes = new List<byte>();
    /// <summary>
    /// Stored here because WhiteOutProccess runs later and needs the final rank.
    /// </summary>
    private int dispRank;
    /// <summary>
    /// Set after the first result and never cleared in this class, so every later AddResult call
    /// goes to the queue.
    /// </summary>
    private bool animPlayed = false;
    private bool useSkip = false;
    private bool enableSkip = true;
    private AudioSource audioSource;

    void Start()
    {
        if (Application.isEditor || (Application.platform == RuntimePlatform.WindowsPlayer))
        {
            //エディタかWindows実機ならマウスを使う
            customInput = new CustomInputMouse();
        }
        else
        {
            // Platforms other than the editor and the Windows player use plain CustomInput;
            // isScreenTouch reads either one through the same getTouchCount and getTouchPhase
            // calls.
            customInput = new CustomInput();
        }
    }

    public void AddResult(string deckName, int rank, int group, bool clear, byte blockType)
    {
        if (!animPlayed)
        {
            //アニメーション再生中でなければ再生
            if (blockType == 1 || blockType == 2)
            {
                PlayPreAnimation(deckName, rank, group, clear, blockType == 2);
            }
            if (blockType == 3)
            {
                PlaySemiFinalAnimation(deckName, rank, group, clear);
            }
            if (blockType == 4)
            {
                PlayFinalAnimation(deckName, rank, group);
            }
            // This is set even when the block type is not 1 to 4, in which case nothing plays but
            // later results are still queued.
            animPlayed = true;
        }
        else
        {
            //再生中は待ち行列に追加
            deckNames.Add(deckName);
            ranks.Add(rank);
            groups.Add(group);
            clears.Add(clear);
            blockTypes.Add(blockType);
        }
    }

    public void PlayPreAnimation(string deckName, int rank, int group, bool clear, bool isRePre)
    {
        preDeckText.Text = deckName;
        // For example, rank 5 is shown as "5位".
        preRankText.Text = rank + "位";
        preGroup.SetMaterial(groupMaterial[group - 1]);
        rePreObject.SetActive(isRePre);

        // Each branch also hides the objects of the other rounds, so nothing from an earlier
        // result stays visible.
        if (!clear)
        {
            //敗北
            foreach(GameObject rankObject in preRankObject)
            {
                rankObject.SetActive(true);
            }
            preUmao.SetActive(true);
            preLoseFukidashi.SetActive(true);
            foreach (GameObject clearObject in preClearObject)
            {
                clearObject.SetActive(false);
            }
            umako.SetActive(false);
            semiFinalUmao.SetActive(false);
            preWinFukidashi.SetActive(false);
            semiFinalWinFukidashi.SetActive(false);
            semiFinalLoseFukidashi.SetActive(false);
            
        }
        else
        {
            //勝利
            foreach (GameObject clearObject in preClearObject)
            {
                clearObject.SetActive(true);
            }
            umako.SetActive(true);
            preWinFukidashi.SetActive(true);
            foreach (GameObject rankObject in preRankObject)
            {
                rankObject.SetActive(false);
            }
            preUmao.SetActive(false);
            semiFinalUmao.SetActive(false);
            preLoseFukidashi.SetActive(false);
            semiFinalWinFukidashi.SetActive(false);
            semiFinalLoseFukidashi.SetActive(false);

            // Only a cleared preliminary plays a sound; the source is kept so WaitTap can stop it
            // when the player taps.
            audioSource = GameContext.instance.mAudioDB.get(AudioDB.Category.vsData, (int)AudioDB.VsData.win001);
            if (audioSource != null) audioSource.Play();
        }

        animator.SetTrigger("PreAnim");
        // False here and true in PlaySemiFinalAnimation; the Animator reads this to tell which
        // round is showing.
        animator.SetBool("SemiFinalReplay", false);
        preObjects.SetActive(true);
    }

    public void PlaySemiFinalAnimation(string deckName, int rank, int group, bool clear)
    {
        semiFinalDeckText.Text = deckName;
        semiFinalRankText.Text = rank + "位";
        semiFinalGroup.SetMaterial(groupMaterial[group - 1]);

        if (!clear)
        {
            //敗北
            foreach (GameObject rankObject in semiFinalRankObject)
            {
                rankObject.SetActive(true);
            }
            semiFinalUmao.SetActive(true);
            semiFinalLoseFukidashi.SetActive(true);
            foreach (GameObject clearObject in semiFinalClearObject)
            {
                clearObject.SetActive(false);
            }
            preUmao.SetActive(false);
            umako.SetActive(false);
            preWinFukidashi.SetActive(false);
            preLoseFukidashi.SetActive(false);
            semiFinalWinFukidashi.SetActive(false);
        }
        else
        {
            //勝利
            foreach (GameObject clearObject in semiFinalClearObject)
            {
                clearObject.SetActive(true);
            }
            umako.SetActive(true);
            semiFinalWinFukidashi.SetActive(true);
            foreach (GameObject rankObject in semiFinalRankObject)
            {
                rankObject.SetActive(false);
            }
            preUmao.SetActive(false);
            semiFinalUmao.SetActive(false);
            preWinFukidashi.SetActive(false);
            preLoseFukidashi.SetActive(false);
            semiFinalLoseFukidashi.SetActive(false);
        }
        

        animator.SetTrigger("SemiFinalAnim");
        animator.SetBool("SemiFinalReplay", true);
        semiFinalObjects.SetActive(true);

        // Unlike the preliminary, the semifinal plays its sound whether it was cleared or not.
        audioSource = GameContext.instance.mAudioDB.get(AudioDB.Category.vsData, (int)AudioDB.VsData.winABC);
        if (audioSource != null) audioSource.Play();
    }

    public void PlayFinalAnimation(string deckName, int rank, int group)
    {
        dispRank = rank;
        finalDeckText.Text = deckName;
        finalGroup.SetMaterial(groupMaterial[group - 1]);
        // Two images per digit hold the tens and the units digit. Rank 12 picks sprites 1 and 2,
        // and rank 7 picks 0 and 7. A rank of 100 or more gives index 10 and throws.
        finalRankText[0].sprite = finalRankSprite[rank / 10];
        finalRankText[1].sprite = finalRankSprite[rank / 10];
        finalRankText[2].sprite = finalRankSprite[rank % 10];
        finalRankText[3].sprite = finalRankSprite[rank % 10];
        // Resets the display state that WhiteOutProccess may have changed for an earlier final.
        finalRankMask.SetActive(true);
        finalRankLogo.gameObject.SetActive(false);
        finalRankText[0].enabled = true;
        finalRankImage.enabled = true;
        if(rank <= 3)
        {
            finalRankLogo.sprite = finalRankLogoSprite[rank-1];
            // Needs the logo's first child to carry an Image, which gets the same sprite.
            finalRankLogo.transform.GetChild(0).GetComponent<Image>().sprite = finalRankLogoSprite[rank - 1];
        }

        animator.SetTrigger("FinalAnim");
        finalObjects.SetActive(true);

        audioSource = GameContext.instance.mAudioDB.get(AudioDB.Category.vsData, (int)AudioDB.VsData.winOPEN);
        if (audioSource != null) audioSource.Play();
    }

    public void DispPanel()
    {
        animator.SetTrigger("DispPanel");
        // TapSkip keeps polling until the player taps or until WaitTap clears enableSkip.
        StartCoroutine(TapSkip());
    }

    public void StartAnimation()
    {
        animator.SetTrigger("StartAnimation");
    }

    public void DispMascotAndWait()
    {
        animator.SetTrigger("DispMascot");
        StartCoroutine(WaitTap());
    }

    public void WhiteOutProccess()
    {
        // Ranks 1 to 3 swap the mask and image for the logo. Ranks 4 to 9 hide finalRankText[0],
        // the tens digit, which for a one-digit rank would show a 0 sprite. Ranks of 10 and above
        // keep both digits.
        if (dispRank <= 3)
        {
            finalRankMask.SetActive(false);
            finalRankLogo.gameObject.SetActive(true);
            finalRankImage.enabled = false;
        }
        else if(dispRank <= 9)
        {
            finalRankText[0].enabled = false;
        }
        animator.SetTrigger("BlinkLogo");
        StartCoroutine(WaitTap());
    }

    public void MaskClear()
    {
        finalObjects.SetActive(false);
        semiFinalObjects.SetActive(false);
        preObjects.SetActive(false);
        // The length of ranks stands for the queue length, because all five lists always have the
        // same count.
        if(ranks.Count > 0)
        {
            StartCoroutine(WaitContinue());
        }
        else
        {
            animator.SetTrigger("MaskClear");
        }
    }

    private IEnumerator WaitContinue()
    {
        animator.SetTrigger("ContinueAnimation");
        // Waits 0.3 seconds after ContinueAnimation before the next result's objects and triggers
        // are set.
        yield return new WaitForSeconds(0.3f);

        // Only the head of the queue is read; a block type outside 1 to 4 plays nothing but is
        // still removed below.
        if(blockTypes[0] == 1 || blockTypes[0] == 2)
        {
            PlayPreAnimation(deckNames[0], ranks[0], groups[0], clears[0], blockTypes[0] == 2);
        }
        else if (blockTypes[0] == 3)
        {
            PlaySemiFinalAnimation(deckNames[0], ranks[0], groups[0], clears[0]);
        }
        else if (blockTypes[0] == 4)
        {
            PlayFinalAnimation(deckNames[0], ranks[0], groups[0]);
        }
        // The entry is removed only after it has played, and index 0 of every list is removed
        // together so the lists stay aligned.
        deckNames.RemoveAt(0);
        ranks.RemoveAt(0);
        groups.RemoveAt(0);
        clears.RemoveAt(0);
        blockTypes.RemoveAt(0);
    }

    public void End()
    {
        if (callback != null)
        {
            callback();
        }
        // The callback runs before Destroy, while this object and its fields are still usable.
        Destroy(gameObject);
    }

    private IEnumerator TapSkip()
    {
        enableSkip = true;
        useSkip = false;
        // Checks once per frame; the loop ends when the player taps or when WaitTap sets
        // enableSkip to false.
        while (true)
        {
            if (isScreenTouch())
            {
                //タップ検出
                useSkip = true;
                // Fast-forwards the Animator instead of jumping, so its later triggers still run
                // in order; WaitTap sets the speed back to 1.
                animator.speed = 100;
                break;
            }
            else if (!enableSkip)
            {
                //タップ検出期間終了
                break;
            }
            yield return null;
        }
    }

    private IEnumerator WaitTap()
    {
        animator.speed = 1;
        // Ends any TapSkip loop that is still running, so a tap from here on only counts for this
        // wait.
        enableSkip = false;
        if (useSkip)
        {
            //タップスキップした場合にボタンの反応が重なるのを防ぐためにウェイト
            yield return new WaitForSeconds(0.1f);
        }

        while (true)
        {
            if (isScreenTouch())
            {
                // Stopping the sound keeps a long win sound from playing on after the panel is
                // closed.
                animator.SetTrigger("DispEnd");
                if (audioSource != null) audioSource.Stop();
                break;
            }
            yield return null;
        }
    }

    private bool isScreenTouch()
    {
        // Only the first touch counts, and only in its Began phase, so a finger held down is not
        // counted again on later frames.
        return customInput.getTouchCount() > 0 && customInput.getTouchPhase(0) == TouchPhase.Began;
    }
}
