// Stands in for the LightningBolt effect (DigitalRuby.LightningBolt): records each bolt asked for and draws nothing.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
	/// <summary>
	/// A bolt runs from StartObject (plus StartPosition as offset; StartPosition alone without it)
	/// to EndObject/EndPosition likewise. Instance is the last one woken in a scene.
	/// </summary>
	public class LightningBoltScript : MonoBehaviour
	{
		public static LightningBoltScript Instance { get; private set; }

		public GameObject StartObject;
		public Vector3 StartPosition;
		public GameObject EndObject;
		public Vector3 EndPosition;

		public int TriggerCount { get; private set; }
		public Vector3 LastStart { get; private set; }
		public Vector3 LastEnd { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>Strikes a bolt from the start point to the world point endPosition.</summary>
		public void LightStart(Vector3 endPosition)
		{
			EndObject = null;
			EndPosition = endPosition;
			Trigger();
		}

		public void Trigger()
		{
			LastStart = StartObject == null ? StartPosition : StartObject.transform.position + StartPosition;
			LastEnd = EndObject == null ? EndPosition : EndObject.transform.position + EndPosition;
			TriggerCount++;
		}
	}
}
