/*
 * Serializable anchor description set in the inspector: transform, screen side and type.
 * AlignmentController fills StartPos/EndPos, and UpdateAnchor raises OnUpdateAnchor so the
 * subscribed controller rewrites them in place. IsEmployed records whether an instrument currently
 * holds the anchor.
 */
using System;
using UnityEngine;

[Serializable]
public class AlignmentPoint
{
	[SerializeField]
	private Transform _anchorTransform;
	[SerializeField]
	private AlingnmentSide _alingmentSide;
	[SerializeField]
	private AlignmentType _alingnmentOrientation;

	public System.Action<AlignmentPoint> OnUpdateAnchor;

	public bool IsEmployed {
		get;
		set;
	}

	public Transform AnchorTransform {
		get { return _anchorTransform; }
	}

	public AlingnmentSide AlingmentSide {
		get { return _alingmentSide; }
	}

	public AlignmentType AlingnmentOrientation {
		get { return _alingnmentOrientation; }
	}

	public Vector3 StartPos {
		get;
		set;
	}

	public Vector3 EndPos {
		get;
		set;
	}

	public void InitAlignmentPoint(Vector3 startPos, Vector3 endPos)
	{
		StartPos = startPos;
		EndPos = endPos;
		// Initialising also marks the anchor free.
		IsEmployed = false;
	}

	public void UpdateAnchor()
	{
		if (OnUpdateAnchor != null) {
			OnUpdateAnchor(this);
		}
	}
}
