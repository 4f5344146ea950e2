/*
 * Shows the cached yell history thirteen rows per page, with back and next buttons. Initialized
 * opens page 1, and each click shifts page_ by one and calls page. page clamps the value and
 * recomputes the page count from vsDataParam.result_GetYellHistoryRepPacket, which
 * Ouenpaket.GetYellHistory fills. It then updates the "■"/"▲" markers and the "n/max" label and
 * refills the rows. Row objects are created the first time they are needed and reused on later
 * pages.
 */
using UnityEngine;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using _NetTask;

public class OuenbaseDancingTable : MonoBehaviour
{

    [SerializeField]
    UIButton backbutton;
    [SerializeField]
    UIButton nextbutton;
    [SerializeField]
    private SpriteText text_backbutton;
    [SerializeField]
    private SpriteText text_nextbutton;
    [SerializeField]
    private SpriteText page_number;
    [SerializeField]
    private GameObject passbookcontentPrefab;
    [SerializeField]
    private GameObject passbook;
    [SerializeField]
    private passbookcontentPrefab passbookcontentPrefab_;
    private const int BACKNEXTBUTTON = 1;
    private const int NUMBEROFLINES = 13;

    [SerializeField]
    private int page_ = 1;
    private int page_max = 1;



    private GameObject[] prefabarray_ = new GameObject[13];

    public void Initialized()
    {
        page(1);
    }


    private void page(int page_)
    {

        if (page_ <= 0)
            page_ = 1;
        this.page_ = page_;
        if (page_ == 1)
        {
            text_backbutton.Text = "■";
        }
        else
        {
            text_backbutton.Text = "▲";
        }



        _NetTask.GetYellHistoryRepPacket data = GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket;

        // The page count is the history length divided by 13, rounded up: 27 entries give
        // ceil(2.08) = 3 pages, and 0 entries give 0.
        page_max = page_max = System.Convert.ToInt32(Math.Ceiling(data.mUserYell.Length / (1.0 * NUMBEROFLINES)));


        // The next marker is chosen before the upper clamp below, so a page_ past the end shows
        // "■" and is then pulled back to page_max.
        if (page_max > this.page_)
        {
            text_nextbutton.Text = "▲";
        }
        else
        {
            text_nextbutton.Text = "■";
        }

        if ((page_max < this.page_) && (page_max != 0))
        {
            this.page_ = page_max;
        }

        if (page_max == 1)
        {
            text_backbutton.Text = "■";
        }


        page_number.Text = this.page_ + "/" + page_max;



        for (int i = 0; i < OuenbaseDancingTable.NUMBEROFLINES; i++)
        {
            if (prefabarray_[i] == null)
            {
                // Rows are parented to passbook and stacked 25.5 units apart, downward from its
                // position, at a fixed z of -3.1.
                prefabarray_[i] = Instantiate(this.passbookcontentPrefab, new Vector3(passbook.transform.position.x, passbook.transform.position.y + i * (-25.5f), -3.1f), Quaternion.identity, passbook.transform) as GameObject;
            }
            passbookcontentPrefab_ = prefabarray_[i].GetComponent<passbookcontentPrefab>();
            if (passbookcontentPrefab_ != null)
            {
                int temp_way = 0;

                // Both branches give the same index, i + (page_ - 1) * 13; for example, page 2,
                // row 5 reads entry 18.
                if (i == 0 && this.page_ > 1)
                {
                    temp_way = OuenbaseDancingTable.NUMBEROFLINES * (this.page_ - 1);
                }
                else
                {
                    temp_way = i + (this.page_ - 1) * OuenbaseDancingTable.NUMBEROFLINES;
                }
                // Rows past the end of the history, on the last page or an empty one, get the
                // no-argument Initialized.
                if (data.mUserYell.Length > temp_way)
                {
                    passbookcontentPrefab_.Initialized(data.mUserYell[temp_way]);
                }
                else
                {
                    passbookcontentPrefab_.Initialized();
                }
            }
        }


        // With no history the label reads "0/0" and both markers show "■".
        if (page_max == 0)
        {
            page_number.Text = page_max + "/" + page_max;
            text_backbutton.Text = "■";
            text_nextbutton.Text = "■";


        }
    }

    void Start()
    {

        buttonset();
    }

    private void buttonset()
    {

        if (backbutton != null)
        {
            backbutton.SetValueChangedDelegate(OnClickbackbutton);
        }
        if (nextbutton != null)
        {
            nextbutton.SetValueChangedDelegate(OnClicknextbutton);
        }


        AudioDB mAudioDB = GameContext.instance.mAudioDB;
        AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        if (backbutton != null)
        {
            backbutton.soundOnClick = audioSource;
        }
        if (nextbutton != null)
        {
            nextbutton.soundOnClick = audioSource;
        }
    }



    private void OnClicknextbutton(IUIObject obj)
    {
        // page clamps the stepped value, so stepping past either end is undone there, except at
        // the upper end when page_max is 0.
        page_++;
        page(page_);
    }

    private void OnClickbackbutton(IUIObject obj)
    {
        page_--;
        page(page_);
    }



    // Update is called once per frame
    void Update()
    {
    }
}
