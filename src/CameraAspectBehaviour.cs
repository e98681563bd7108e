/*
 * Sorts the camera aspect into buckets and applies per-bucket offsets, plus a 0.9 scale on 4:3, to
 * registered GR_Alignment napkins kept in left and right lists. Awake sets the static Instance and
 * creates the lists, so AddNapkin works only after Awake. AspectReposition updates every
 * registered napkin, AspectRepositionOne updates a single item, and GetAspect only classifies. All
 * three store the result in the static Aspect.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.UI;

public class CameraAspectBehaviour : MonoBehaviour
{
	private List<GR_Alignment> LeftNapkins;
	private List<GR_Alignment> RightNapkins;

	[Header("for 16:10")]
	public Vector2 rightOffsets16t10;
	public Vector2 leftOffsets16t10;
	[Header("for 16:9")]
	public Vector2 rightOffsets16t9;
	public Vector2 leftOffsets16t9;
	[Header("for 4:3")]
	public Vector2 rightOffsets4t3;
	public Vector2 leftOffsets4t3;

	public static CameraAspectBehaviour Instance;

	/// <summary>
	/// Stays wide until one of the classifying methods runs.
	/// </summary>
	public static Aspects Aspect = Aspects.wide;

	void Awake ()
	{
		Instance = this;
		LeftNapkins = new List<GR_Alignment>();
		RightNapkins = new List<GR_Alignment>();
	}

	public void AddNapkin(GR_Alignment napkin, bool isRight)
	{
		if (isRight) {
			RightNapkins.Add(napkin);
		} else {
			LeftNapkins.Add(napkin);
		}
	}

	public Aspects GetAspect()
	{
		// The aspect is multiplied by 100 and truncated: 16:9 gives 177, 16:10 gives 160 and 4:3
		// gives 133. Values 171–179 are wide, 130–140 iPad and 159–170 t1610, and anything else,
		// e.g. 2:1 giving 200, is other.
		int aspect = (int)(Camera.main.aspect * 100f);
		if (aspect == 177 || (aspect < 180 && aspect > 170)) {
			Aspect = Aspects.wide;
		} else if (aspect == 133 || (aspect <= 140 && aspect >= 130)) {
			Aspect = Aspects.iPad;
		} else if (aspect == 160 || (aspect <= 170 && aspect >= 159)) {
			Aspect = Aspects.t1610;
		} else {
			Aspect = Aspects.other;
		}
		return Aspect;
	}

	public void AspectReposition()
	{
		int aspect = (int)(Camera.main.aspect * 100f);
		if (aspect == 177 || (aspect < 180 && aspect > 170)) {
			Aspect = Aspects.wide;
			// Each bucket uses its own left and right offset pair from the inspector fields.
			Reposition(LeftNapkins, leftOffsets16t9);
			Reposition(RightNapkins, rightOffsets16t9);
		} else if (aspect == 133 || (aspect <= 140 && aspect >= 130)) {
			Aspect = Aspects.iPad;
			// Only the iPad bucket sets scale, and no other bucket resets it, so 0.9 stays if the
			// aspect later changes.
			Rescaling(LeftNapkins, 0.9f);
			Rescaling(RightNapkins, 0.9f);
			Reposition(LeftNapkins, leftOffsets4t3);
			Reposition(RightNapkins, rightOffsets4t3);
		} else if (aspect == 160 || (aspect <= 170 && aspect >= 159)) {
			Aspect = Aspects.t1610;
			Reposition(LeftNapkins, leftOffsets16t10);
			Reposition(RightNapkins, rightOffsets16t10);
		} else {
			Aspect = Aspects.other;
			// The other bucket applies zero offsets on both sides.
			Reposition(LeftNapkins, new Vector2());
			Reposition(RightNapkins, new Vector2());
		}
	}

	public void AspectRepositionOne(GR_Alignment item, bool isRight)
	{
		

		int aspect = (int)(Camera.main.aspect * 100f);
		if (aspect == 177 || (aspect < 180 && aspect > 170)) {
			Aspect = Aspects.wide;
			if (isRight) {
				RepositionOne(item, rightOffsets16t9);
			} else {
				RepositionOne(item, leftOffsets16t9);
			}
		} else if (aspect == 133 || (aspect <= 140 && aspect >= 130)) {
			Aspect = Aspects.iPad;
			if (isRight) {
				RepositionOne(item, rightOffsets4t3);
				// The single-item path applies the same 0.9 scale as AspectReposition, after the
				// offset instead of before.
				RescalingOne(item, 0.9f);
			} else {
				RepositionOne(item, leftOffsets4t3);
				RescalingOne(item, 0.9f);
			}
		} else if (aspect == 160 || (aspect <= 170 && aspect >= 159)) {
			Aspect = Aspects.t1610;
			if (isRight) {
				RepositionOne(item, rightOffsets16t10);
			} else {
				RepositionOne(item, leftOffsets16t10);
			}
		} else {
			Aspect = Aspects.other;
			if (isRight) {
				RepositionOne(item, new Vector2());
			} else {
				RepositionOne(item, new Vector2());
			}
		}
	}

	private void Reposition(List<GR_Alignment> items, Vector2 offset)
	{
		foreach(var item in items)	{
			item.SetOffsets(offset.x, offset.y);
		}
	}

	private void Rescaling(List<GR_Alignment> items, float value)
	{
		var temp = new Vector3();
		foreach(var item in items)	{
			temp.Set(value, value, value);
			item.transform.localScale = temp;
		}
	}

	private void RepositionOne(GR_Alignment item, Vector2 offset)
	{
		item.SetOffsets(offset.x, offset.y);
	}

	private void RescalingOne(GR_Alignment item, float value)
	{
		var temp = new Vector3();
		temp.Set(value, value, value);
		item.transform.localScale = temp;

	}
}
