// Stand-in for Unity UI Extensions (HorizontalScrollSnap, ScrollSnapBase, ScrollRectTweener, TextPic): keeps pages, children and scroll positions; no drag, snapping animation or drawing. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int>
        {
        }

        [SerializeField] private SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        private int _currentPage;
        private bool _pageChangePending;
        private Transform _screensContainer;

        // Raised (on the snap's next Update, once the page has settled) after GoToScreen with the
        // page it went to. The scene wires it to the page handler.
        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get { return m_OnSelectionPageChangedEvent ?? (m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent()); }
            set { m_OnSelectionPageChangedEvent = value; }
        }

        // The object whose children are the pages: the snap's own transform unless set.
        public Transform ScreensContainer
        {
            get { return _screensContainer != null ? _screensContainer : transform; }
            set { _screensContainer = value; }
        }

        // Number of pages: the container's children.
        public int ChildObjectCount
        {
            get { return Children().Count; }
        }

        // Moves to the page if it exists; an index outside the pages is ignored.
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= ChildObjectCount)
                return;
            _currentPage = screenIndex;
            _pageChangePending = true;
        }

        protected List<Transform> Children()
        {
            var list = new List<Transform>();
            foreach (Transform child in ScreensContainer)
                list.Add(child);
            return list;
        }

        protected void SetCurrentPage(int page)
        {
            _currentPage = page;
        }

        // Protected, so the engine finds it on the subclasses too.
        protected void Update()
        {
            if (!_pageChangePending)
                return;
            _pageChangePending = false;
            OnSelectionPageChangedEvent.Invoke(_currentPage);
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        // Makes the object the last page.
        public void AddChild(GameObject GO)
        {
            if (GO == null)
                return;
            GO.transform.SetParent(ScreensContainer, false);
        }

        // Takes every page out of the snap (they become root objects) and returns them; the
        // current page goes back to 0.
        public void RemoveAllChildren(out GameObject[] ChildrenRemoved)
        {
            var children = Children();
            ChildrenRemoved = new GameObject[children.Count];
            for (int i = 0; i < children.Count; i++)
            {
                ChildrenRemoved[i] = children[i].gameObject;
                children[i].SetParent(null);
            }
            SetCurrentPage(0);
        }
    }

    // Moves the ScrollRect on its object to a normalized position over a time (scaled), one step
    // per frame.
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectTweener : MonoBehaviour
    {
        private ScrollRect scrollRect;
        private float startX;
        private float targetX;
        private float duration;
        private float elapsed;
        private bool tweening;

        public void ScrollHorizontal(float normalizedX, float duration)
        {
            if (scrollRect == null)
                scrollRect = GetComponent<ScrollRect>();
            if (scrollRect == null)
                return;
            startX = scrollRect.horizontalNormalizedPosition;
            targetX = normalizedX;
            this.duration = duration;
            elapsed = 0f;
            tweening = true;
            if (duration <= 0f)
                Step(0f);
        }

        private void Update()
        {
            if (tweening)
                Step(Time.deltaTime);
        }

        private void Step(float dt)
        {
            if (scrollRect == null)
            {
                tweening = false;
                return;
            }
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            scrollRect.horizontalNormalizedPosition = startX + (targetX - startX) * t;
            if (t >= 1f)
                tweening = false;
        }
    }

    // A Text that can show inline icons and links; a link tap raises onHrefClick with its name.
    public class TextPic : Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string>
        {
        }

        [SerializeField] private HrefClickEvent m_OnHrefClick = new HrefClickEvent();

        public HrefClickEvent onHrefClick
        {
            get { return m_OnHrefClick ?? (m_OnHrefClick = new HrefClickEvent()); }
            set { m_OnHrefClick = value; }
        }
    }
}
