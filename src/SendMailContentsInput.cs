/*
 * Shows typed text in a child TextMesh, wrapping it by inserting line breaks. OnMessageInput
 * always passes a width of 15.
 */
using UnityEngine;

public class SendMailContentsInput : MonoBehaviour
{
	public int textWidthCount = 15;
    TextMesh nicknameTextmesh;

    void Awake()
    {
        nicknameTextmesh = GetComponentInChildren<TextMesh>();
    }

    void OnMessageInput(string newNickname)
    {
		nicknameTextmesh.text = StringToMultiline(newNickname, 15);
    }

    /// <summary>
    /// Example at width 15: 20 characters give count 1, one break at index 15, and lines of 15 and
    /// 5. 30 characters give count 2, but the loop's index (15+1)*2 = 32 exceeds the new length 31,
    /// so there is still one break.
    /// </summary>
    string StringToMultiline(string originalString, int textWidthCount)
    {
        int lineBreakCount = originalString.Length / textWidthCount;
        string lineBreakCode = "\n";
        if (lineBreakCount > 0)
        {
            originalString = originalString.Insert(textWidthCount, lineBreakCode);
        }
        for (int i = 1; i < lineBreakCount; i++)
        {
            int insertIndex = (textWidthCount + lineBreakCode.Length) * (i + 1);
            if (insertIndex > originalString.Length)
            {
                break;
            }
            originalString = originalString.Insert(insertIndex, lineBreakCode);
        }
        return originalString;
    }
}
