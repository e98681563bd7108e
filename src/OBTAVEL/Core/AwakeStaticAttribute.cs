using System;

namespace OBTAVEL
{
	/// <summary>
	/// Marks a static StaticAwake method that the AwakeStatic component calls at the start of the game.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class AwakeStaticAttribute : Attribute
	{
		/// <summary>
		/// true: the class counts as done when StaticAwake returns; false: it reports AwakeStatic.Done itself.
		/// </summary>
		public readonly bool done_on_return;

		public AwakeStaticAttribute(bool done_on_return)
		{
			this.done_on_return = done_on_return;
		}
	}
}
