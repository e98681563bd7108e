/*
 * Computes where each alignment anchor starts (outside a screen edge) and ends (inside it) from a
 * sprite's half-size, a gap and the screen bounds from OBTAVEL.GetScreen, all scaled by how far
 * the camera has zoomed since start-up. InitAligmentController must run first. It caches the
 * half-extents, the bounds and the starting orthographic size, sets every anchor's positions, and
 * subscribes UpdateAnchor to each anchor's OnUpdateAnchor. After that, any anchor can have its
 * positions recomputed for the current zoom. GetAlingmentAnchor hands out free anchors by type and
 * marks them taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AlignmentController : MonoBehaviour 
{
	[SerializeField]
	private float _gapOffset;
	[SerializeField]
	private Sprite _offsetSprite;
	[SerializeField]
	private List<AlignmentPoint> _alignmentAnchores;

	private float _horizontalOffset;
	private float _verticalOffset;

	private float _leftCamBound;
	private float _rightCamBound;
	private float _topCamBound;
	private float _startCameraSize;

	/// <summary>
	/// Ratio of current to starting orthographic size: a camera that went from size 5 to 4 gives
	/// 0.8, so every offset shrinks by 20%.
	/// </summary>
	private float _zoomCoeficient;

	public void InitAligmentController()
	{
		_horizontalOffset = _offsetSprite.bounds.size.x / 2f; 
		_verticalOffset = _offsetSprite.bounds.size.y / 2f; 
		_leftCamBound = OBTAVEL.GetScreen.left; 
		_rightCamBound = OBTAVEL.GetScreen.right;
		_topCamBound = OBTAVEL.GetScreen.top;
		var tempStart = Vector3.zero;
		var tempEnd = Vector3.zero; 
		_startCameraSize = Camera.main.orthographicSize;
		// Taken just after _startCameraSize is stored, this is 1, so the first positions use
		// unscaled offsets.
		_zoomCoeficient = GetZoomCoeficient();
		for (int i = _alignmentAnchores.Count, j = 0; j < i; j++) {
			var anchor = _alignmentAnchores[j];
			switch (anchor.AlingmentSide) {
			case AlingnmentSide.Left:
				// Start lies outside the left edge by half the sprite width plus three gaps, and
				// end lies inside it by half the width plus one gap. With left -8, half width 1,
				// gap 0.5 and zoom 1: start -10.5, end -6.5.
				tempStart.Set(_leftCamBound - (_horizontalOffset + (_gapOffset * 3f)) * _zoomCoeficient, anchor.AnchorTransform.position.y, 0f); 
				tempEnd.Set(_leftCamBound + (_horizontalOffset + _gapOffset) * _zoomCoeficient, anchor.AnchorTransform.position.y, 0f); 
				break;
			case AlingnmentSide.Right:
				tempStart.Set(_rightCamBound + (_horizontalOffset + (_gapOffset * 3f)) * _zoomCoeficient, anchor.AnchorTransform.position.y, 0f); 
				tempEnd.Set(_rightCamBound - (_horizontalOffset + _gapOffset) * _zoomCoeficient, anchor.AnchorTransform.position.y, 0f); 
				break;
			case AlingnmentSide.Top:
				tempStart.Set(anchor.AnchorTransform.position.x, _topCamBound + (_verticalOffset + (_gapOffset * 3f)) * _zoomCoeficient, 0f); 
				tempEnd.Set(anchor.AnchorTransform.position.x, _topCamBound - (_verticalOffset + _gapOffset) * _zoomCoeficient, 0f); 
				break;
			}

			// Vector3 is a struct, so the point receives copies and reusing tempStart/tempEnd for
			// the next anchor does not change it.
			anchor.InitAlignmentPoint(tempStart, tempEnd);
			// Lets AlignmentPoint.UpdateAnchor call back here to recompute this anchor's
			// positions.
			anchor.OnUpdateAnchor += UpdateAnchor;
		}
	}

	private float GetZoomCoeficient()
	{
		// Depends on _startCameraSize, which is set only in InitAligmentController.
		return Camera.main.orthographicSize / _startCameraSize;
	}

	/// <summary>
	/// Reads the screen bounds fresh from OBTAVEL.GetScreen instead of the cached fields, so
	/// changes to both edges and zoom since init are reflected. The other axis comes from the
	/// anchor transform's current position.
	/// </summary>
	public void UpdateAnchor(AlignmentPoint zoomedPoint)
	{
		_zoomCoeficient = GetZoomCoeficient();

		var tempStart = Vector3.zero;
		var tempEnd = Vector3.zero; 
		// A side with no case here leaves both positions at Vector3.zero.
		switch (zoomedPoint.AlingmentSide) {
		case AlingnmentSide.Left:
			tempStart = new Vector3(OBTAVEL.GetScreen.left - (_horizontalOffset + (_gapOffset * 3f)) * _zoomCoeficient, zoomedPoint.AnchorTransform.position.y, 0f); 
			tempEnd = new Vector3(OBTAVEL.GetScreen.left + (_horizontalOffset + _gapOffset) * _zoomCoeficient, zoomedPoint.AnchorTransform.position.y, 0f); 
			break;
		case AlingnmentSide.Right:
			tempStart = new Vector3(OBTAVEL.GetScreen.right + (_horizontalOffset + (_gapOffset * 3f)) * _zoomCoeficient, zoomedPoint.AnchorTransform.position.y, 0f); 
			tempEnd = new Vector3(OBTAVEL.GetScreen.right - (_horizontalOffset + _gapOffset) * _zoomCoeficient, zoomedPoint.AnchorTransform.position.y, 0f); 
			break;
		case AlingnmentSide.Top:
			tempStart = new Vector3(zoomedPoint.AnchorTransform.position.x, OBTAVEL.GetScreen.top + (_verticalOffset + (_gapOffset * 3f)) * _zoomCoeficient, 0f); 
			tempEnd = new Vector3(zoomedPoint.AnchorTransform.position.x, OBTAVEL.GetScreen.top - (_verticalOffset + _gapOffset) * _zoomCoeficient, 0f); 
			break;
		}
		zoomedPoint.StartPos = tempStart;
		zoomedPoint.EndPos = tempEnd;
	}

	/// <summary>
	/// Returns the first free anchor of that type in list order and marks it taken. It stays taken
	/// until a caller sets IsEmployed back to false. Null when no anchor of that type is free.
	/// </summary>
	public AlignmentPoint GetAlingmentAnchor(AlignmentType orientationOfAnchor)
	{
		var anchorPoint = _alignmentAnchores.FirstOrDefault(
			anchor => anchor.AlingnmentOrientation == orientationOfAnchor && !anchor.IsEmployed);

		if (anchorPoint != null)
			anchorPoint.IsEmployed = true;
		return anchorPoint;
	}
}
