using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// The lowercase transform matches the public property that MonoBehaviour already has, so an
	/// implementing MonoBehaviour satisfies it without extra code. Only selected and preSelected
	/// still need implementing.
	/// </summary>
	public interface IBoxSelectable
	{
		/// <summary>
		/// MonoBehaviours need to implement this property. They can return
		/// a serialized field or field or they could return an actual
		/// field that gets set or cleared from the other interface methods.
		/// </summary>
		bool selected { get; set; }

		/// <summary>
		/// MonoBehaviours need to implement this property. They can return
		/// a serialized field or field or they could return an actual
		/// field that gets set or cleared from the other interface methods.
		/// This is only a temp-state
		/// </summary>
		bool preSelected { get; set; }

		/// <summary>
		/// To be able to get the position in the scene you need the transform, duh!
		/// </summary>
		Transform transform { get; }
	}
}
