/*
 * One panel slot: its inspector-set transform and whether an implant occupies it.
 */
using UnityEngine;

[System.Serializable]
public class ImplantPanelPoint
{
	public Transform PointTransform => _transform;
	[SerializeField] private Transform _transform = null;

	public bool IsEmployed { get; set; }
}
