/*
 * Fills a notice entry's title and body, then lays out the title, the optional banner and the body
 * from top to bottom in a coroutine. Init returns a height estimate at once from the text renderer
 * bounds. InitUI later computes contentsHeight after any banner download, sizes the drag area,
 * places the end line and asks NoticeUI to refresh banner positions.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PopupNoticeItem : MonoBehaviour
{
    public TextMesh titleText;
    public TextMesh contentsText;
    public UITexture contentsPicture;

    public Transform dragArea;
    public GameObject endLine;
    public float contentsHeight;

    public float fontHeight = 388;
    public float Init(Client.NoticeInfo noticeInfo)
    {
        titleText.text = noticeInfo.title;
        contentsText.text = noticeInfo.contents.Replace("<br>", "\n");

        StagePropertie.RegisteUnload(this, false, null);
       StartCoroutine(InitUI(noticeInfo));

       float height = 0;
        // Renderer bounds height times fontHeight gives layout units: 0.1 becomes 38.8 with the
        // default 388, and a fixed 100 is added below.
        height = titleText.gameObject.GetComponent<Renderer>().bounds.size.y * fontHeight;
        height += contentsText.gameObject.GetComponent<Renderer>().bounds.size.y * fontHeight;
        height += 100;

        return height;
    }

    IEnumerator InitUI(Client.NoticeInfo noticeInfo)
    {
        StagePropertie.RegisteUnload(this, false, null);

        var texture = contentsPicture.GetComponent<UITexture>();
        if (!string.IsNullOrEmpty(noticeInfo.bannerURL))
        {
            GHGlobal.DownLoadTexture(noticeInfo.bannerURL, texture);
            // Polls each frame until a texture is assigned whose width is not 2.
            while (texture.mainTexture == null || texture.mainTexture.width == 2)
            {
                yield return null;
            }
        }
        else
        {
            contentsPicture.enabled = false;
            yield return null;
        }

        // Each element is placed at the running height, and then the height grows by its size.
        // Starting at 40, a 0.1-tall title adds 38.8 and a 200-pixel-high banner adds 210.
        contentsHeight = 40;

        //Title Transform 위치 및 사이즈 조절하기
        titleText.transform.localPosition = new Vector3(0, -contentsHeight, 0);
        if (!string.IsNullOrEmpty(noticeInfo.title))
            contentsHeight += titleText.gameObject.GetComponent<Renderer>().bounds.size.y * fontHeight;

        //이미지 Transform 위치 및 사이즈 조절하기
        contentsPicture.transform.localPosition = new Vector3(0, -contentsHeight, 0);
        if (!string.IsNullOrEmpty(noticeInfo.bannerURL))
        {
            contentsHeight += texture.mainTexture.height + 10;

            contentsPicture.transform.localScale = new Vector3(texture.mainTexture.width, texture.mainTexture.height, 1);
		}

        //Content Transform 위치 및 사이즈 조절하기
        contentsText.transform.localPosition = new Vector3(0, -contentsHeight, 0);
        if (!string.IsNullOrEmpty(noticeInfo.contents))
            contentsHeight += contentsText.gameObject.GetComponent<Renderer>().bounds.size.y * fontHeight + 100;

        dragArea.transform.localScale = new Vector3(684, contentsHeight, 1);
        endLine.transform.localPosition = new Vector3(0, -contentsHeight, 0);

        NoticeUI.instance.RefreshBannerPosition();
    }
}
