/*
 * Plays a sprite-sheet animation by moving the main texture's offset and scale to one grid cell
 * per frame. The cell index comes from the time elapsed since Start, multiplied by fps and wrapped
 * by totalCells. When loop is off, the object destroys itself after the cell has changed
 * totalCells times.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour
{
    // Sprite
    public int colCount = 4;
    public int rowCount = 4;
    public int totalCells = 4;
    /// <summary>
    /// rowNumber and colNumber shift the animated block inside a larger sheet, in whole cells.
    /// </summary>
    public int fps = 10;

    public int rowNumber;
    public int colNumber;

    private Vector2 offset;

    private int indexCount;
    private int lastUIndex = -1;
    private int lastVIndex = -1;

    private float startTime;
    public bool loop;
    // Update is called once per frame
    void Update()
    {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    void Start()
    {
        Debug.Log("**Warning!!Depredecate, using ManualAnimatedUV.cs\n" + name);
        
        startTime = Time.time;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, 0));
        // Scale starts at zero, and the first Update replaces it with the size of one cell.
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(0, 0));
    }
    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        // For example, 0.55 s at 10 fps gives index 5, which wraps to 1 with totalCells 4. With
        // colCount 4 that is u = 1, v = 0.
        int index = (int)((Time.time - startTime) * fps);
        index %= totalCells;

        Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);
        int uIndex = index % colCount;
        int vIndex = index / colCount;
        if(!loop)
        {
            // Counts cell changes, not elapsed cells, and the first frame counts because the
            // stored indexes start at -1.
            if (lastUIndex != uIndex || lastVIndex != vIndex)
            {
                lastUIndex = uIndex;
                lastVIndex = vIndex;
                indexCount++;
                if(indexCount == totalCells)
                {
                    Destroy(gameObject);
                }
            }
        }

        // Rows count down from the top of the texture, so cell v sits at 1 - size.y - v × size.y:
        // with 4 rows, v = 0 gives y = 0.75.
        offset = new Vector2((float)((uIndex + colNumber) * size.x), (float)(1.0f - size.y - (vIndex + rowNumber) * size.y));

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);

    }
}
