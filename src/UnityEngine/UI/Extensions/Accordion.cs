/*
 * Stores an accordion's transition mode and duration. Its RequireComponent attributes make Unity
 * add a vertical layout group, content size fitter and toggle group when this component is
 * attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter))]
    [RequireComponent(typeof(ToggleGroup))]
    public class Accordion : MonoBehaviour
    {
        /// <summary>
        /// Instant or Tween, chosen by m_Transition.
        /// </summary>
        public enum Transition
        {
            Instant,
            Tween,
        }

        [SerializeField] private Transition m_Transition = Transition.Instant;
        /// <summary>
        /// The default is 0.3.
        /// </summary>
        [SerializeField] private float m_TransitionDuration = 0.3f;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
    }
}
