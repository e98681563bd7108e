/*
 * Computes a world position that pins this object to an edge or the center of the main camera's
 * orthographic view, and can move the object there. GetAlignedPosition reads the camera on each
 * call. It takes the half-height from orthographicSize and the half-width from orthographicSize
 * times aspect. When a SpriteRenderer is present and WithSprite is set, it pulls the point inward
 * by the sprite's bounds extents, keeping the whole sprite inside the view. SetAlignment writes
 * that result to the transform.
 */
using UnityEngine;

public class GR_Alignment : MonoBehaviour
{
    public hAlignment hAlign;
    public vAlignment vAlign;
    public float xOffset;
    public float yOffset;
    public bool WithSprite = true;
    /// <summary>
    /// Captured in Awake and again in ResetStartPos; SetAlignment does not update it.
    /// </summary>
    public Vector3 StartPosition;

    private bool rendererIncluded;
    private Vector2 camPosition;
    private SpriteRenderer renderer;
    private float rendererX;
    private float rendererY;

    public enum vAlignment
    {
        none,
        top,
        center,
        bottom
    }

    public enum hAlignment
    {
        none,
        left,
        center,
        right
    }

    void Awake()
    {
        StartPosition = transform.position;
    }

    public void ResetStartPos()
    {
        StartPosition = transform.position;
    }

    void Start()
    {
    }

    /// <summary>
    /// Reads the renderer field, which GetAlignedPosition assigns just before calling this.
    /// </summary>
    void GetRenderBounds()
    {
        rendererX = renderer.bounds.extents.x;
        rendererY = renderer.bounds.extents.y;
    }


    public Vector3 GetAlignedPosition()
    {
        // Looked up on every call, so adding or removing the SpriteRenderer at runtime changes the
        // next result.
        renderer = GetComponent<SpriteRenderer>();


        if (renderer && WithSprite)
        {
            rendererIncluded = true;
        }
        else
        {
            rendererIncluded = false;
        }

        camPosition = Camera.main.transform.position;
        // Starts from the current position, so an axis set to none keeps its coordinate and z is
        // never changed.
        Vector3 result = transform.position;

        if (rendererIncluded)
        {
            GetRenderBounds();

            switch (hAlign)
            {
                case hAlignment.left:
                    // Example: orthographicSize 5, aspect 1.6, camera x 0 and sprite extent 0.5
                    // give 0 - 8 + 0.5 = -7.5, so the sprite's left edge touches the view's left
                    // edge.
                    result.x = camPosition.x - Camera.main.orthographicSize * Camera.main.aspect +
                               rendererX;
                    break;
                case hAlignment.center:

                    result.x = camPosition.x;
                    break;
                case hAlignment.right:

                    result.x = Camera.main.orthographicSize * Camera.main.aspect + camPosition.x -
                               rendererX;
                    break;
                default:
                    break;
            }

            switch (vAlign)
            {
                case vAlignment.top:
                    result.y = Camera.main.orthographicSize + camPosition.y - rendererY;
                    break;
                case vAlignment.center:
                    result.y = camPosition.y;
                    break;
                case vAlignment.bottom:

                    result.y = camPosition.y - Camera.main.orthographicSize + rendererY;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (hAlign)
            {
                case hAlignment.left:
                    result.x = camPosition.x - Camera.main.orthographicSize * Camera.main.aspect;
                    break;
                case hAlignment.center:
                    result.x = camPosition.x;
                    break;
                case hAlignment.right:
                    result.x = Camera.main.orthographicSize * Camera.main.aspect + camPosition.x;
                    break;
                default:
                    break;
            }

            switch (vAlign)
            {
                case vAlignment.top:
                    result.y = Camera.main.orthographicSize + camPosition.y;
                    break;
                case vAlignment.center:
                    result.y = camPosition.y;
                    break;
                case vAlignment.bottom:

                    result.y = camPosition.y - Camera.main.orthographicSize;
                    break;
                default:
                    break;
            }
        }
        // Offsets are added after alignment in world units on both axes, even when an axis is
        // none.
        result += new Vector3(xOffset, yOffset);
        return result;
    }

    public void SetAlignment()
    {
        this.transform.position = GetAlignedPosition();
    }

    public void SetOffsets(float x, float y)
    {
        xOffset = x;
        yOffset = y;
    }

}
