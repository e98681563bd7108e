/*
 * Lets an implant be dragged with the mouse and slide back to its parent point when released.
 * While resting it is shown at 0.65 of its scale; a press divides by that factor and a release
 * multiplies by it again. InitImplant fetches the shadow (first child) and the collider that the
 * other methods use, so it runs before any drag. AllowDrag controls both the mouse handlers and
 * the collider, and OnRoad stays true while the return tween runs.
 */
using DG.Tweening;
using UnityEngine;

public class ImplantMovable : MonoBehaviour
{
    [SerializeField]
    private int _implantIndex;
    public int ImplantIndex { get { return _implantIndex; } }

    public bool OnRoad;

    GameObject shadow;
    private Vector3 screenPoint;
    private Vector3 offset;    
    private Vector3 cursorPoint;
	private Vector3 cursorPosition;

    private bool canMove = false;
    private Collider2D _collider;
	private Quaternion startRotation;
    private string collName;

    public void InitImplant()
    {
        shadow = transform.GetChild(0).gameObject;
        startRotation = transform.rotation;

        _collider = GetComponent<Collider2D>();

        // Example: a scale of 1 becomes 0.65 here, goes back to 1 on press and to 0.65 on release.
        transform.localScale *= .65f;
    }

	public void ResetRotation()
	{
		transform.rotation = startRotation;
	}

	public void AttachImplantToPoint(Transform pointToAttach)
	{
		gameObject.SetActive(true);

		transform.position = pointToAttach.position;
		// Parenting to the point is what makes the return tween on release come back here.
		transform.SetParent(pointToAttach);

		ResetRotation();
	}

    public void ResetTagOfImplant()
    {
        gameObject.tag = "Untagged";
    }

	public void AllowDrag(bool allow)
	{
		canMove = allow;
		_collider.enabled = allow;
	}

    public void OnMouseDown()
    {
        if (!canMove)
            return;
        
        shadow.SetActive(false);
		transform.localScale /= .65f;

		screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Keeps the grab point fixed under the cursor, using the object's screen depth.
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }

    public void OnMouseDrag()
    {
        if (!canMove)
            return;

		cursorPoint.Set(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
		// Keeps the implant half a unit left of the cursor.
		transform.position = new Vector3(cursorPosition.x - 0.5f, cursorPosition.y, cursorPosition.z);
    }

    public void OnMouseUp()
    {
        if (!canMove)
            return;

        // canMove stays false during the tween, so no new drag can start until it completes.
        OnRoad = true;

        canMove = false;
        transform.localScale *= .65f;

        // Goes back to the parent's position, which is the panel point after AttachImplantToPoint.
        transform.DOMove(transform.parent.position, 1).OnComplete(() =>
                                                                  {
                                                                      shadow.SetActive(true);
                                                                      OnRoad = false;
                                                                      canMove = true;
                                                                  });
    }
}
