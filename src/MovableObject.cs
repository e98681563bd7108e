/*
 * Makes a part that follows the pointer while dragged and then tweens back to its rest position.
 * InitPart must run first: it caches the shadow child, the collider and the rest position that the
 * handlers use. AllowDrag then turns dragging on or off. A press hides the shadow and records the
 * offset between pointer and object, and a drag moves the object by that offset. A release locks
 * input during the one-second return tween, and the lock lifts and the shadow reappears when the
 * tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class MovableObject : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    [SerializeField] private int _partIndex;
    private Vector3 _startScale;
    public int PartIndex { get { return _partIndex; } }
    private static bool canSound;
    private bool canMove;
    private GameObject shadow;
    private Vector3 screenPoint;
    private Vector3 offset;
    private Vector3 cursorPoint;
    private Vector3 cursorPosition;
    private Collider2D _collider;
    private Quaternion startParentRotation;
    public Vector3 startPosition;
    [HideInInspector] public bool OnRoad;
    
    public void InitPart()
    {
        OnRoad = true;
        // The first child is taken as the shadow, so the object needs at least one child before
        // InitPart runs.
        shadow = transform.GetChild(0).gameObject;
        startPosition = transform.localPosition;
        _collider = GetComponent<Collider2D>();
    }

    public void AllowDrag(bool allow)
    {
        _collider.enabled = allow;
        canMove = allow;
    }

    /// <summary>
    /// Reparents while keeping the world pose, snaps to the point and records the new local rest
    /// position. It then shrinks the part to 0.6 of its current scale, and the return tween
    /// restores that smaller scale.
    /// </summary>
    public void AttachImplantToPoint(Transform pointToAttach)
    {
        transform.SetParent(pointToAttach, true);
        transform.position = pointToAttach.position;
        startPosition = transform.localPosition;
        transform.localScale *=0.6f;
        _startScale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press during the return tween is ignored, as its release is.
        if (!canMove) return;
        _startScale = transform.localScale;
        OnRoad = false;
        shadow.SetActive(false);
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // The offset keeps the grab point under the cursor: it is the object's world position
        // minus the pointer, projected at the object's own screen depth.
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (!canMove) return;
        cursorPoint.Set(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset; 
        // After the offset is added, x is moved a further 0.5 world units left.
        transform.position = new Vector3(cursorPosition.x - 0.5f, cursorPosition.y, cursorPosition.z); 
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!canMove) return;
        canMove = false;
        OnRoad = true;
        // canMove stays false until the return tween completes, so presses, drags and releases
        // during the tween are ignored.
        transform.DOLocalMove(startPosition, 1).OnComplete(() => { shadow.SetActive(true); canMove = true;});
        transform.DOScale(_startScale, 1);
    }
}
