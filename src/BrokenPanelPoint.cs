/*
 * Inspector-set slot on the broken-parts panel; IsEmployed is set by BrokenPartsPanel once a part
 * occupies the slot.
 */
using System;
using UnityEngine;

[Serializable]
public class BrokenPanelPoint
{
	[SerializeField]
	private Transform _transform;

	public Transform PointTransform {
		get { return _transform; }
	}

	public bool IsEmployed {
		get;
		set;
	}
}
